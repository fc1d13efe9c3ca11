namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// False when the process was not ended by this request.
/// </summary>
public class KillProcessMessageResponse (bool isTerminated) : MessageResponse
{
    public bool IsTerminated { get; init; } = isTerminated;
}
