namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Both paths are full paths; IsFolder picks folder or file rename.
/// </summary>
public class RenameFileMessageRequest (string oldPath, string newPath, bool isFolder) : MessageRequest
{
    public string OldPath { get; init; } = oldPath;
    public string NewPath { get; init; } = newPath;
    public bool IsFolder { get; init; } = isFolder;
}
