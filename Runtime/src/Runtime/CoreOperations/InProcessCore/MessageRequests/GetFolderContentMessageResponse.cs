using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// The list may be empty when the folder holds no items.
/// </summary>
public class GetFolderContentMessageResponse (IReadOnlyList<FolderContentItem> folderContentItem) : MessageResponse
{
    public IReadOnlyList<FolderContentItem> FolderContentItems { get; init; } = folderContentItem;
}
