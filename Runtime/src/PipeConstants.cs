/// <summary>
/// Callback of PosixMessageBus.Listen: message type (byte 0), first parameter (byte 1) and the
/// Int32 parameter at bytes 2..5.
/// </summary>
internal delegate void NativeCallback(uint type, nint param1, nint param2);

internal static class PipeConstants
{
    /// <summary>
    /// Queue this service reads; the HMI runtime's own queue is ".runtimecore" (IpcMessageHub).
    /// </summary>
    public const string PIPE_MQ_1 = "/com.zallanex-electric.elbevia.ubiquity.runtime";
}
