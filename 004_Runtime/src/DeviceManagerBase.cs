using System;
using System.Collections.Generic;

/// <summary>
/// Shares local USB devices with a peer through a forwarding service.
/// </summary>
internal interface DeviceManagerBase
{
    bool IsInstalled { get; }

    void UnshareAllDevices();

    List<ServerEntry> GetDevices();

    bool ShareDevice(ServerEntry usbDev, int port);

    bool UnshareUsbDev(ServerEntry usbDev);
}

/// <summary>
/// Where a USB device sits: the name of its hub (empty under the root hub) and its port number.
/// </summary>
[MessageContract]
internal struct NameMapping
{
    [Order(0)]
    public string LocalName;
    [Order(1)]
    public string RemoteName;
}

/// <summary>
/// A USB device found in one enumeration: its description and the hub and device handles of the
/// forwarding driver.
/// </summary>
internal sealed class NativeHandleSet
{
    private readonly ServerEntry _info;
    private IntPtr _hubHandle;
    private IntPtr _devHandle;

    public NativeHandleSet(ServerEntry info, IntPtr hubHandle, IntPtr devHandle)
    {
        _info = info;
        _hubHandle = hubHandle;
        _devHandle = devHandle;
    }

    public ServerEntry GetBaseHandle() => _info;

    public IntPtr GetLeftHandle() => _hubHandle;

    public IntPtr GetRightHandle() => _devHandle;

    public void SetHandles(IntPtr hubHandle, IntPtr devHandle)
    {
        _hubHandle = hubHandle;
        _devHandle = devHandle;
    }
}

internal static class UsbDeviceExtensions
{
    /// <summary>
    /// Same device: same hub, same port, same class code and same name.
    /// </summary>
    public static bool IsSameDevice(ServerEntry a, ServerEntry b)
    {
        return a.Key.LocalName == b.Key.LocalName && a.Key.RemoteName == b.Key.RemoteName
            && a.Port == b.Port && a.Host == b.Host;
    }
}
