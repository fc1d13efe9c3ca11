namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Asks for the details of the single folder at this path.
/// </summary>
public class GetFolderInformationMessageRequest (string folderPath) : MessageRequest
{
    public string FolderPath { get; init; } = folderPath;
}
