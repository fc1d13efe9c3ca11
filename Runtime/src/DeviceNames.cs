/// <summary>
/// Names of the VPN TAP devices TunDevice creates and the address they get.
/// </summary>
internal static class DeviceNames
{
    public const string Primary = "vpntap0";
    public const string Secondary = "vpntap1";

    public static string GetDisplayName(string deviceName) => deviceName switch
    {
        Primary => "VPN",
        Secondary => "VPN (secondary)",
        _ => deviceName,
    };
}

internal sealed class InterfaceAddresses
{
    public string Address { get; init; } = string.Empty;
    public string Netmask { get; init; } = string.Empty;
}

/// <summary>
/// A frame read from the TAP device: the shared read buffer and the frame length in it.
/// </summary>
internal sealed class TunDataEventArgs : EventArgs
{
    public byte[] Data { get; init; } = Array.Empty<byte>();
    public uint Length { get; init; }
}
