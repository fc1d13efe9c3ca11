namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// SessionID selects the session the remote desktop attaches to.
/// </summary>
public class StartRemoteDesktopRequest (int sessionID) : MessageRequest
{
    public int SessionID { get; init; } = sessionID;
}
