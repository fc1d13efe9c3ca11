using System.Collections.Concurrent;
using System.Reflection;

/// <summary>
/// Product information of a device as the protocol carries it.
/// </summary>
internal sealed class Record
{
    public long Size { get; set; }
    public bool IsLocked { get; set; }
    public int Rank { get; set; }
    public string Summary { get; set; }
    public string Title { get; set; }
    public byte[] Payload { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
    public LicenseKind Flags { get; set; }
    public ConnectionFlags2 Reference { get; set; }
    public string Group { get; set; }
    public string Owner { get; set; }
    public string Mode { get; set; }
    public uint Modified { get; set; }
    public uint Created { get; set; }
    public string Path { get; set; }
    public DeviceRef Kind { get; set; }
    public int Version { get; set; }
    public bool IsHidden { get; set; }
}

/// <summary>
/// The public instance fields of a type in declaration order, looked up once per type; the
/// protocol serializers walk them in this order.
/// </summary>
internal static class FieldCache
{
    private static readonly ConcurrentDictionary<Type, FieldInfo[]> fields = new();

    public static FieldInfo[] GetFields(Type type) =>
        fields.GetOrAdd(type, t => t.GetFields(BindingFlags.Public | BindingFlags.Instance));
}

namespace ZENSATIA.Common
{
    /// <summary>
    /// A version packed in one integer: major in the top byte, minor in the next, build in the low
    /// 16 bits.
    /// </summary>
    internal readonly struct VersionNumber(int value)
    {
        public int GetMajor() => (value >> 24) & 0xFF;
        public int GetMinor() => (value >> 16) & 0xFF;
        public int GetBuild() => value & 0xFFFF;
    }
}
