using System.Net;
using System.Net.Sockets;

/// <summary>
/// IPv4 helpers; numeric values are in network order read as a big-endian number, so
/// 10.0.0.1 is 0x0A000001 and ranges can be walked with ++.
/// </summary>
internal static class IpAddressUtils
{
    public static bool IsValidIPv4(string? address) =>
        IPAddress.TryParse(address, out IPAddress? ip) && ip.AddressFamily == AddressFamily.InterNetwork;

    /// <summary>
    /// Returns 0 for a text that is not an IPv4 address.
    /// </summary>
    public static uint ToIPv4Value(string? address) =>
        IsValidIPv4(address) ? System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(IPAddress.Parse(address!).GetAddressBytes()) : 0;

    public static byte[] ToBytes(uint value)
    {
        byte[] bytes = new byte[4];
        System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(bytes, value);
        return bytes;
    }

    public static string ToDottedString(uint value) => new IPAddress(ToBytes(value)).ToString();

    /// <summary>
    /// True when both addresses are valid and equal under their masks.
    /// </summary>
    public static bool IsSameNetwork(string address1, string mask1, string address2, string mask2)
    {
        if (!IsValidIPv4(address1) || !IsValidIPv4(mask1) || !IsValidIPv4(address2) || !IsValidIPv4(mask2))
        {
            return false;
        }
        return (ToIPv4Value(address1) & ToIPv4Value(mask1)) == (ToIPv4Value(address2) & ToIPv4Value(mask2));
    }
}
