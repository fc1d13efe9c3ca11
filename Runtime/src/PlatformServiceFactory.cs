/*
 * Picks the IPC session for the running OS: IpcServerBase on Linux, NamedPipeIpcListener on
 * Windows, and PlatformNotSupportedException anywhere else.
 */
using System;

internal sealed class PlatformServiceFactory
{
    public static IAgentSession CreatePlatformService()
    {
        if (OperatingSystem.IsLinux())
        {
            return new IpcServerBase();
        }

        if (!OperatingSystem.IsWindows())
        {
            throw new PlatformNotSupportedException();
        }

        return new NamedPipeIpcListener();
    }
}
