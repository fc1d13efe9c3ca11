using System;
using System.IO;

namespace Runtime.Internal.Helpers;

/// <summary>
/// What the OS service manager allows. On Linux the service is controlled by systemd (a restart is
/// an exit with code 1 under Restart=on-failure); on Windows by the service control manager.
/// </summary>
internal static class RuntimeService
{
    /// <summary>True when the host has a service manager that controls this service.</summary>
    public static bool IsControlAvailable(string serviceName)
    {
        if (OperatingSystem.IsLinux())
            return Directory.Exists("/run/systemd/system");
        return OperatingSystem.IsWindows() && !Environment.UserInteractive;
    }

    /// <summary>True when this process runs as the service, so the manager starts it again after it exits.</summary>
    public static bool CanRestartService(string serviceName)
    {
        if (OperatingSystem.IsLinux())
            return IsControlAvailable(serviceName) && Environment.GetEnvironmentVariable("INVOCATION_ID") != null;
        return OperatingSystem.IsWindows() && !Environment.UserInteractive;
    }
}

internal static class OSVersionInfo
{
    public static int GetMajorVersion() => Environment.OSVersion.Version.Major;
}
