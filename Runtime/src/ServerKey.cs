/*
 * Holds a host and path pair with value equality, a brace-wrapped ToString and a copy method, so
 * two keys with equal host and path compare equal and hash alike. Equals, ==, != and GetHashCode
 * all rest on the same two fields, which setters can change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class ServerKey : IEquatable<ServerKey>
{
    private string _host;
    private string _path;

    public ServerKey(string host, string path)
    {
        _host = host;
        _path = path;
    }

    private ServerKey(ServerKey original)
    {
        _host = original._host;
        _path = original._path;
    }

    private Type ObjectType => typeof(ServerKey);

    public string GetHost() => _host;

    public void SetHost(string host) => _host = host;

    public string GetPath() => _path;

    public void SetPath(string path) => _path = path;

    public override string ToString()
    {
        var builder = new StringBuilder(ObfuscatedStrings.GetString(1865639224));
        builder.Append(ObfuscatedStrings.GetString(1865655883));
        // PrintMembers always returns true, so a space is always written before the closing brace.
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ObfuscatedStrings.GetString(1865639175));
        builder.Append(GetHost());
        builder.Append(ObfuscatedStrings.GetString(1865639185));
        builder.Append(GetPath());
        return true;
    }

    public static bool operator !=(ServerKey left, ServerKey right) => !(left == right);

    public static bool operator ==(ServerKey left, ServerKey right)
    {
        // Two nulls are equal through the reference check, and a null left with a non-null right
        // is unequal; otherwise Equals decides.
        if ((object)left == right) return true;
        if (left is null) return false;
        return left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Mixes the type, host and path with a fixed multiplier; because the hash depends on the
        // mutable fields, changing host or path while the key sits in a hash-based collection
        // leaves it under the old hash.
        return (EqualityComparer<Type>.Default.GetHashCode(ObjectType) * -1521134295
                + EqualityComparer<string>.Default.GetHashCode(_host)) * -1521134295
            + EqualityComparer<string>.Default.GetHashCode(_path);
    }

    public override bool Equals(object obj) => Equals(obj as ServerKey);

    public bool Equals(ServerKey other)
    {
        if ((object)this == other) return true;
        if (other is null) return false;
        // ObjectType is always typeof(ServerKey) and the class is sealed, so this comparison holds
        // for any non-null ServerKey.
        return ObjectType == other.ObjectType
            && EqualityComparer<string>.Default.Equals(_host, other._host)
            && EqualityComparer<string>.Default.Equals(_path, other._path);
    }

    /// <summary>
    /// The copy takes the same host and path references, and later setter calls on either key do
    /// not affect the other.
    /// </summary>
    public ServerKey Clone() => new ServerKey(this);

    public void Deconstruct(out string host, out string path)
    {
        host = GetHost();
        path = GetPath();
    }
}
