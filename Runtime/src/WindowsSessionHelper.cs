/// <summary>
/// Windows session constants.
/// </summary>
internal static class WindowsSessionHelper
{
    /// <summary>
    /// The broadcast window handle (HWND_BROADCAST): a message sent to it reaches every top-level
    /// window.
    /// </summary>
    public static readonly nint MaxBufferLength = 0xFFFF;
}
