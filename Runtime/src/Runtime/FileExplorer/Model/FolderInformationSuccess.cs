namespace Runtime.FileExplorer.Model;

/// <summary>
/// Successful folder lookup; wraps the folder details.
/// </summary>
public class FolderInformationSuccess : FolderInformationResult
{
    public FolderInformationSuccess(FolderInformation folderInfo)
    {
        FolderInfo = folderInfo;
    }

    public FolderInformation FolderInfo { get; init; }
}
