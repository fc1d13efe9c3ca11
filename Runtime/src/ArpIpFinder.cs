using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

/// <summary>
/// Windows IFindIPStrategy: an ARP request through iphlpapi SendARP; the exit code is its result.
/// </summary>
[SupportedOSPlatform("windows")]
internal sealed class ArpIpFinder : IFindIPStrategy
{
    private const int ERROR_BAD_NET_NAME = 67;
    private const int ERROR_GEN_FAILURE = 31;

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    private static extern int SendARP(uint destIp, uint srcIp, byte[] macAddress, ref int length);

    public FindIPResultCode FindIP(IPAddress ip, out int processExitCode, out byte[] macAddress) =>
        FindIP(ip, null!, out processExitCode, out macAddress);

    public FindIPResultCode FindIP(IPAddress ip, IPAddress gateway, out int processExitCode, out byte[] macAddress)
    {
        macAddress = new byte[8];
        int length = macAddress.Length;
        uint source = gateway == null ? 0 : BitConverter.ToUInt32(gateway.GetAddressBytes(), 0);
        processExitCode = SendARP(BitConverter.ToUInt32(ip.GetAddressBytes(), 0), source, macAddress, ref length);
        return processExitCode switch
        {
            0 => FindIPResultCode.IPFound,
            ERROR_BAD_NET_NAME or ERROR_GEN_FAILURE => FindIPResultCode.IPNotFound,
            _ => FindIPResultCode.Error,
        };
    }
}
