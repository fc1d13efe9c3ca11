using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the outcome of starting a program, success or error.
/// </summary>
public class ExecuteProgramMessageResponse (ExecuteProgramResult executeProgramResult) : MessageResponse
{
    public ExecuteProgramResult ExecuteProgramResult { get; init; } = executeProgramResult;
}
