using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the outcome of a delete, success or error.
/// </summary>
public class DeleteFileMessageResponse (DeleteFileResult deleteFileResult) : MessageResponse
{
    public DeleteFileResult DeleteFileResult { get; init; } = deleteFileResult;
}
