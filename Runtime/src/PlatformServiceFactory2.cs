using System;

internal static class PlatformServiceFactory2
{
    /// <summary>
    /// Client of the running service's local IPC endpoint: a Unix socket on Linux, a named pipe on
    /// Windows; other platforms throw.
    /// </summary>
    public static ConnectionClientBase CreateConnectionClient()
    {
        if (OperatingSystem.IsLinux())
        {
            return new UnixSocketConnection();
        }

        if (!OperatingSystem.IsWindows())
        {
            throw new PlatformNotSupportedException();
        }

        return new PipeConnectionClient();
    }
}
