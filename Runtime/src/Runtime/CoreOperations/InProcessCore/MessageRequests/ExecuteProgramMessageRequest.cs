namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// SessionID selects the session the program is started in.
/// </summary>
public class ExecuteProgramMessageRequest (string programPath, string arguments, int sessionID) : MessageRequest
{
    public string ProgramPath { get; init; } = programPath;
    public string Arguments { get; init; } = arguments;
    public int SessionID { get; init; } = sessionID;
}
