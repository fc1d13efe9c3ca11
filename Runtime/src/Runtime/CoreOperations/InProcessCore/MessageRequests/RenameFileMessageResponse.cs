using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the outcome of a rename, success or error.
/// </summary>
public class RenameFileMessageResponse (RenameFileResult renameFileResult) : MessageResponse
{
    public RenameFileResult RenameFileResult { get; init; } = renameFileResult;
}
