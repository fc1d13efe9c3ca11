namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// IsFolder tells the handler whether the path is a folder or a file.
/// </summary>
public class DeleteFileMessageRequest (string path, bool isFolder) : MessageRequest
{
    public string Path { get; init; } = path;
    public bool IsFolder { get; init; } = isFolder;
}
