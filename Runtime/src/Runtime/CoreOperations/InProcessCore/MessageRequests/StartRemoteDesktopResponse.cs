namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// True when the remote desktop session was started.
/// </summary>
public class StartRemoteDesktopResponse (bool isStarted) : MessageResponse
{
    public bool IsStarted { get; init; } = isStarted;
}
