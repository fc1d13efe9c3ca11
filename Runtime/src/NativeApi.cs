using System.Runtime.InteropServices;
using System.Runtime.Versioning;

/// <summary>
/// user32 window-message calls used by UbiquityIpcDispatcher.
/// </summary>
[SupportedOSPlatform("windows")]
internal static class NativeApi
{
    private const uint SMTO_ABORTIFHUNG = 0x2;
    private const uint SendTimeoutMs = 1000;

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern uint RegisterWindowMessage(string message);

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern nint FindWindow(string className, string windowName);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern nint SendMessage(nint hWnd, uint msg, nint wParam, nint lParam);

    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SendMessageTimeoutW", SetLastError = true)]
    private static extern nint SendMessageTimeout(nint hWnd, uint msg, nint wParam, nint lParam, uint flags, uint timeout, out nint result);

    public static nint SendMessageTimeout(nint hWnd, uint msg, nint wParam, nint lParam)
    {
        return SendMessageTimeout(hWnd, msg, wParam, lParam, SMTO_ABORTIFHUNG, SendTimeoutMs, out nint result) == 0 ? 0 : result;
    }
}
