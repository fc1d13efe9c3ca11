namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// True when the remote desktop session was stopped.
/// </summary>
public class StopRemoteDesktopResponse (bool isStopped) : MessageResponse
{
    public bool IsStopped { get; init; } = isStopped;
}
