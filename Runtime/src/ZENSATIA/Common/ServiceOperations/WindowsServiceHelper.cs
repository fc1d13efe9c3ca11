using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace ZENSATIA.Common.ServiceOperations;

/// <summary>
/// Starts a program from the service into a user's desktop session.
/// </summary>
[SupportedOSPlatform("windows")]
public static class WindowsServiceHelper
{
    [DllImport("kernel32.dll")]
    private static extern uint WTSGetActiveConsoleSessionId();

    /// <summary>
    /// The session of the console user; 0xFFFFFFFF when nobody is attached.
    /// </summary>
    public static uint GetActiveSession() => WTSGetActiveConsoleSessionId();

    public static bool StartProcessInUserSession(string path, bool isMinimize, int sessionId)
    {
        return StartProcessInUserSession(path, string.Empty, isMinimize, sessionId);
    }

    public static bool StartProcessInUserSession(string path, string arguments, bool isMinimize, int sessionId)
    {
        return SystemNativeMethods.ProcessStartInSession(path, arguments, isMinimize, sessionId);
    }
}
