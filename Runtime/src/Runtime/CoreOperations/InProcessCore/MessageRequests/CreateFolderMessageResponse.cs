using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the outcome of a folder creation, success or error.
/// </summary>
public class CreateFolderMessageResponse (CreateFolderResult createFolderResult) : MessageResponse
{
    public CreateFolderResult CreateFolderResult { get; init; } = createFolderResult;
}
