/*
 * Windows-only USB device sharing built on the UecInstallation native wrapper. Each public lookup
 * walks the USB tree again. EnumerateDevices gets a root handle, EnumerateHub follows hubs
 * recursively, and AddUsbDevice records each kept device as a NativeHandleSet holding its base
 * entry plus hub and device handles. ShareDevice and UnshareUsbDev match the caller's ServerEntry
 * against a fresh enumeration and pass the matched handles to the native share call. ServiceCheck
 * and StartService check for the forwarding Windows service and start it through
 * ServiceController.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Runtime.Versioning;

[SupportedOSPlatform("windows")]
internal sealed class UsbDeviceManager2 : DeviceManagerBase
{
    #region DeviceManagerBase Members

    /// <summary>
    /// Usb device forwarding service is installed.
    /// </summary>
    public bool IsInstalled
    {
        get { return (UecInstallation.IsInstalled); }
    }

    /// <summary>
    /// Cancel all shared Usb devices.
    /// </summary>
    public void UnshareAllDevices()
    {
        UecInstallation.ServerUnshareAllUsbDev();
    }

    /// <summary>
    /// Get USB devices.
    /// </summary>
    public List<ServerEntry> GetDevices()
    {
        List<ServerEntry> usbDevs = new List<ServerEntry>();

        // Each call enumerates again, so the entries reflect the tree at the moment of the call.
        var dev = EnumerateDevices();
        foreach(var d in dev)
        {
            usbDevs.Add(d.GetBaseHandle());
        }

        return usbDevs;
    }

    /// <summary>
    /// Share a USB device.
    /// </summary>
    public bool ShareDevice(ServerEntry usbDev, int port)
    {
        List<NativeHandleSet> devices = EnumerateDevices();
        // Devices are matched by IsSameDevice on their base entries, against handles from this
        // enumeration only. When nothing matches, no native call is made and false is returned.
        NativeHandleSet dev = devices.Find(x => UsbDeviceExtensions.IsSameDevice(x.GetBaseHandle(), usbDev));
        if (dev == null)
        {
            return false;
        }

        // The port is passed as its decimal string, for example 5000 becomes "5000"; the other
        // arguments are fixed empty strings and false flags.
        return UecInstallation.ServerShareUsbDev(dev.GetLeftHandle(), dev.GetRightHandle(), port.ToString(), String.Empty, false, string.Empty, false, false);
    }

    /// <summary>
    /// Cancel the sharing of USB devices.
    /// </summary>
    public bool UnshareUsbDev(ServerEntry usbDev)
    {
        List<NativeHandleSet> devices = EnumerateDevices();
        // Same lookup as in ShareDevice; when nothing matches, false is returned without calling
        // the native unshare.
        NativeHandleSet dev = devices.Find(x => UsbDeviceExtensions.IsSameDevice(x.GetBaseHandle(), usbDev));
        if (dev == null)
        {
            return false;
        }

        return UecInstallation.ServerUnshareUsbDev(dev.GetLeftHandle(), dev.GetRightHandle());
    }
    #endregion

    #region USB device paths enumeration

    /// <summary>
    /// Enumerate all USB devices structured information.
    /// </summary>
    private List<NativeHandleSet> EnumerateDevices()
    {
        // If the native call cannot create the enumeration, the error is logged and the handle
        // stays IntPtr.Zero, which is still passed to the walk.
        IntPtr hubHandle = GetHubHandle();
        List<NativeHandleSet> devices = new List<NativeHandleSet>();

        // The root handle is passed both as the root and as the current hub, so devices on the
        // first level get an empty hub name.
        EnumerateHub(hubHandle, hubHandle, devices);

        return devices;
    }

    /// <summary>
    /// Get the handle of the root hub.
    /// </summary>
    private IntPtr GetHubHandle()
    {
        IntPtr hubHandle = IntPtr.Zero;
        if (false == UecInstallation.ServerCreateEnumUsbDev(out hubHandle))
        {
            Log.Logger.Error("Failed to obtain USB topology structure. Please check if the service is running properly.");
        }

        return hubHandle;
    }

    /// <summary>
    /// Enumerate all devices and hubs of a specified hub, recursively.
    /// </summary>
    private static void EnumerateHub(IntPtr rootHubHandle, IntPtr hubHandle, List<NativeHandleSet> devices)
    {
        // Get USB hub description.
        string hubName = string.Empty;
        // Only nested hubs are looked up by name; on the root level the hub name stays empty.
        if (rootHubHandle != hubHandle)
        {
            hubName = GetUsbDevName(rootHubHandle, hubHandle);
        }

        IntPtr devHandle = IntPtr.Zero;
        // Indexes run from 0 until the native call returns false. A hub found at an index is
        // walked recursively with the same root handle and its own handle as the hub.
        for (int i = 0; UecInstallation.ServerGetUsbDevFromHub(rootHubHandle, hubHandle, i, out devHandle); i++)
        {
            // Enumerate USB device handle.
            if (UecInstallation.ServerUsbDevIsHub(rootHubHandle, devHandle))
            {
                EnumerateHub(rootHubHandle, devHandle, devices);
            }
            else
            {
                // Port numbers are 1-based, so index 0 becomes "1".
                string port = (i + 1).ToString() ?? string.Empty;
                AddUsbDevice(rootHubHandle, devHandle, hubName, port, devices);
            }
        }
    }

    /// <summary>
    /// Add a USB device.
    /// </summary>
    private static void AddUsbDevice(IntPtr HubHandle, IntPtr DevHandle, string hubName, string port, List<NativeHandleSet> devices)
    {
        string devName = GetUsbDevName(HubHandle, DevHandle);

        // Get class code.
        byte classCode;
        byte SubClassCode;
        byte ProtocolCode;
        // The subclass and protocol codes are read, but only the class code is kept, stored in the
        // entry's Port field.
        UecInstallation.ServerGetUsbDevClassCode(HubHandle, DevHandle, out classCode, out SubClassCode, out ProtocolCode);

        // Skip the HUB device.
        bool isHub = devName.EndsWith("HUB");
        // A device whose name ends in "HUB" is kept only while it is shared; every other device is
        // kept.
        if (!isHub || UecInstallation.ServerUsbDevIsShared(HubHandle, DevHandle))
        {
            // Get USB device node structure.
            NativeHandleSet usbDev = devices.Find(x => x.GetBaseHandle().Port == classCode && x.GetBaseHandle().Key.LocalName == hubName && x.GetBaseHandle().Key.RemoteName == port);
            if (usbDev == null)
            {
                NameMapping id = new()
                {
                    LocalName = hubName,
                    RemoteName = port,
                };
                // The key pairs the hub name with the 1-based port. For example, a device at index
                // 2 on the root level gets an empty LocalName and RemoteName "3".
                ServerEntry info = new()
                {
                    Key = id,
                    Host = devName,
                    Port = classCode
                };
                usbDev = new NativeHandleSet(info, HubHandle, DevHandle);
            }
            else
            {
                // Updates USB device share status.
                usbDev.SetHandles(HubHandle, DevHandle);
            }

            // Add USB device.
            devices.Add(usbDev);
        }
    }

    /// <summary>
    /// Get the name of the USB device.
    /// </summary>
    private static string GetUsbDevName(nint HubHandle, nint DevHandle)
    {
        // A null name gives an empty string, and an empty name fails the "HUB" suffix check in
        // AddUsbDevice.
        UecInstallation.ServerGetUsbDevName(HubHandle, DevHandle, out object name);
        if (name != null)
        {
            return name.ToString();
        }
        return string.Empty;
    }
    #endregion

    #region USB device Forwarding service

    private static void ServiceCheck()
    {
        // When the check fails, the error and an install hint are logged, and then a start of the
        // service is attempted.
        if (!CheckService())
        {
            Log.Logger.Error("USB forwarding service is not installed");
            Log.Logger.Information("Please install MireTraUSBService.msi to use this application.");

            // Start service
            StartService();
        }
    }

    /// <summary>
    ///  Check USB device forwarding service.
    /// </summary>
    /// <returns>True if forwarding service is available; otherwise false.</returns>
    private static bool CheckService()
    {
        return UecInstallation.CheckUsbService();
    }

    /// <summary>
    /// Start USB device forwarding service.
    /// </summary>
    private static bool StartService()
    {
        ServiceController service = null;
        // Each wait for a status is bounded by 20 seconds.
        int awaitMilliSec = 20000;
        string srvName = "USB Forwarding Service";
        try
        {
            service = new ServiceController(srvName);

            // Stopped starts directly, StopPending waits for Stopped and then starts, and
            // PausePending waits for Paused and then continues. Running returns true at once, and
            // any other status falls through to the wait for Running.
            switch (service.Status)
            {
                case System.ServiceProcess.ServiceControllerStatus.Running:
                    Log.Logger.Information(srvName + " is running.");
                    return true;
                case System.ServiceProcess.ServiceControllerStatus.Stopped:
                    service.Start();
                    break;
                case System.ServiceProcess.ServiceControllerStatus.StopPending:
                    service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(awaitMilliSec));
                    service.Start();
                    break;
                case System.ServiceProcess.ServiceControllerStatus.PausePending:
                    service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Paused, TimeSpan.FromMilliseconds(awaitMilliSec));
                    service.Continue();
                    break;
            }

            // Wait for start request to complete
            service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(awaitMilliSec));

            // Reaching this point means the wait for Running ended without throwing; a timeout
            // throws instead and lands in the catch block.
            Log.Logger.Information(srvName + " has been started.");
            return true;
        }
        catch
        {
            // Any exception, whether from a missing service, a failed start or a wait timeout, is
            // logged and reported as false.
            Log.Logger.Error("Failed to start " + srvName + ". Please start from Windows services control panel.");
            return false;
        }
    }
    #endregion
}
