using System.Net;

internal enum FindIPResultCode
{
    IPFound,
    IPNotFound,
    EthernetDeviceDown,
    Error,
}

/// <summary>
/// Finds whether a host answers on the local network (ARP), returning its hardware address.
/// </summary>
internal interface IFindIPStrategy
{
    FindIPResultCode FindIP(IPAddress ip, out int processExitCode, out byte[] macAddress);

    FindIPResultCode FindIP(IPAddress ip, IPAddress gateway, out int processExitCode, out byte[] macAddress);
}

internal interface IFreeIPChecker
{
    /// <summary>
    /// True when a host already answers on startIP.
    /// </summary>
    bool ExistsIP(IPAddress startIP, string token, IPAddress subnetMask, IFindIPStrategy strategy);
}

namespace Runtime
{
    /// <summary>
    /// Tells whether a virtual IP is already handed to a supervisor session.
    /// </summary>
    internal interface ISupervisorsIP
    {
        bool IsIPInUse(uint address, byte[] mac = null);
    }
}

internal delegate void Callback();

internal enum ValidationResult2
{
    Valid,
    Invalid,
    Bypassed,
}
