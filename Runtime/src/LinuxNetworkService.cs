using System.Collections.Generic;
using Runtime;

/// <summary>
/// The SEC network service on Linux: the SecureRuntime program shipped beside the service, and the
/// serial ports it can serve.
/// </summary>
internal static class LinuxNetworkService
{
    public static class Paths
    {
        public static readonly string DataDirectory = AppContext.BaseDirectory;
        public static readonly string ExecutablePath = Path.Combine(DataDirectory, "SecureRuntime");
    }

    public static bool IsInstalled2() => File.Exists(Paths.ExecutablePath);

    public static List<string> GetSerialPortNames() => SerialPortMapping.GetSerialPortUserFriendlyNames();
}
