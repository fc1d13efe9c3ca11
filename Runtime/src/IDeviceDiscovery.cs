/*
 * Declares how device discovery registers a port from options and unregisters one by name. It
 * exposes a static installed flag and a serial-port list through read-only properties.
 */
using System.Collections.Generic;

internal interface IDeviceDiscovery
{
    private static readonly bool installed;
    private static readonly List<string> serialPorts;

    void RegisterPort(ConnectionOptions2 options);

    void UnregisterPort(string portName);

    public static bool IsInstalled
    {
        get
        {
            return installed;
        }
    }

    public static List<string> SerialPorts
    {
        get
        {
            return serialPorts;
        }
    }
}
