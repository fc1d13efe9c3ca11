namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Asks for the items directly listed under this folder path.
/// </summary>
public class GetFolderContentMessageRequest (string folderPath) : MessageRequest
{
    public string FolderPath { get; init; } = folderPath;
}
