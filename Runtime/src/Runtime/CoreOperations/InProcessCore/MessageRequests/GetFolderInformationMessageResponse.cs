using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the folder details or an error result for one folder.
/// </summary>
public class GetFolderInformationMessageResponse (FolderInformationResult folderInformationResult) : MessageResponse
{
    public FolderInformationResult FolderInformationResult { get; init; } = folderInformationResult;
}
