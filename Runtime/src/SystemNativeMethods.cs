using System.Runtime.InteropServices;
using System.Runtime.Versioning;

/// <summary>
/// Windows native calls: starting a program in a user session and reading the memory figures.
/// </summary>
[SupportedOSPlatform("windows")]
internal static class SystemNativeMethods
{
    [StructLayout(LayoutKind.Sequential)]
    private struct MemoryStatusEx
    {
        public uint Length, MemoryLoad;
        public ulong TotalPhys, AvailPhys, TotalPageFile, AvailPageFile, TotalVirtual, AvailVirtual, AvailExtendedVirtual;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct StartupInfo
    {
        public int cb;
        public string lpReserved, lpDesktop, lpTitle;
        public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
        public short wShowWindow, cbReserved2;
        public nint lpReserved2, hStdInput, hStdOutput, hStdError;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct ProcessInformation
    {
        public nint hProcess, hThread;
        public int dwProcessId, dwThreadId;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);

    [DllImport("wtsapi32.dll", SetLastError = true)]
    private static extern bool WTSQueryUserToken(int sessionId, out nint token);

    [DllImport("userenv.dll", SetLastError = true)]
    private static extern bool CreateEnvironmentBlock(out nint environment, nint token, bool inherit);

    [DllImport("userenv.dll", SetLastError = true)]
    private static extern bool DestroyEnvironmentBlock(nint environment);

    [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
    private static extern bool CreateProcessAsUser(nint token, string applicationName, string commandLine, nint processAttributes,
        nint threadAttributes, bool inheritHandles, uint creationFlags, nint environment, string currentDirectory,
        ref StartupInfo startupInfo, out ProcessInformation processInformation);

    [DllImport("kernel32.dll")]
    private static extern bool CloseHandle(nint handle);

    /// <summary>
    /// Total and available physical memory in bytes.
    /// </summary>
    public static void GetRange(out ulong total, out ulong available)
    {
        var status = new MemoryStatusEx { Length = (uint)Marshal.SizeOf<MemoryStatusEx>() };
        GlobalMemoryStatusEx(ref status);
        total = status.TotalPhys;
        available = status.AvailPhys;
    }

    /// <summary>
    /// Starts a program as the user logged on to the session, on that user's desktop.
    /// </summary>
    public static bool ProcessStartInSession(string programPath, string arguments, bool hidden, int sessionID)
    {
        const uint CreateUnicodeEnvironment = 0x400, CreateNoWindow = 0x08000000;
        if (!WTSQueryUserToken(sessionID, out nint token))
            return false;
        CreateEnvironmentBlock(out nint environment, token, false);
        try
        {
            var startupInfo = new StartupInfo { cb = Marshal.SizeOf<StartupInfo>(), lpDesktop = @"winsta0\default" };
            bool started = CreateProcessAsUser(token, null, $"\"{programPath}\" {arguments}", 0, 0, false,
                CreateUnicodeEnvironment | (hidden ? CreateNoWindow : 0), environment, Path.GetDirectoryName(programPath),
                ref startupInfo, out ProcessInformation info);
            if (started)
            {
                CloseHandle(info.hThread);
                CloseHandle(info.hProcess);
            }
            return started;
        }
        finally
        {
            if (environment != 0) DestroyEnvironmentBlock(environment);
            CloseHandle(token);
        }
    }
}
