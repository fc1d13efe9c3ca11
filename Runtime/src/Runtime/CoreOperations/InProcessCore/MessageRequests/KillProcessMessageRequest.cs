namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Asks to terminate the process with the given ID.
/// </summary>
public class KillProcessMessageRequest (int pid) : MessageRequest
{
    public int ProcessID { get; init; } = pid;
}
