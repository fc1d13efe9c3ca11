using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the result of a can-create check, which may be an error result.
/// </summary>
public class CanCreateFileMessageResponse (CanCreateFileResult canCreateFileResult) : MessageResponse
{
    public CanCreateFileResult CanCreateFileResult { get; init; } = canCreateFileResult;
}
