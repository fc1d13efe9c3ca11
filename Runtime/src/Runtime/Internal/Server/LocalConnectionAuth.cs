using System;
using System.Security.Cryptography;
using System.Text;

namespace Runtime.Internal.Server;

internal interface ILocalConnectionAuth
{
    bool HasPassword { get; }
    void UpdatePassword(string password);
    void ClearPassword();
    bool Verify(string password);
}

/// <summary>
/// Password of the local connection. Only its SHA-256 hash is kept, in memory.
/// </summary>
internal sealed class LocalConnectionAuth : ILocalConnectionAuth
{
    private readonly object _lock = new object();
    private byte[] _hash;

    public LocalConnectionAuth(AppConfiguration settings)
    {
    }

    public bool HasPassword
    {
        get { lock (_lock) return _hash != null; }
    }

    public void UpdatePassword(string password)
    {
        lock (_lock)
            _hash = string.IsNullOrEmpty(password) ? null : Hash(password);
    }

    public void ClearPassword()
    {
        lock (_lock)
            _hash = null;
    }

    public bool Verify(string password)
    {
        lock (_lock)
            return _hash != null && password != null && CryptographicOperations.FixedTimeEquals(_hash, Hash(password));
    }

    private static byte[] Hash(string password) => SHA256.HashData(Encoding.UTF8.GetBytes(password));
}

/// <summary>Settings of the local connection listener.</summary>
internal sealed class ServerSettings
{
    public ServerSettings(int port)
    {
        Port = port;
    }

    public int Port { get; }
}
