namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// A single flag covers both overwrite and resume when creating a folder.
/// </summary>
public class CreateFolderMessageRequest (string path, string name, bool overwriteOrResume) : MessageRequest
{
    public string Path { get; init; } = path;
    public string Name { get; init; } = name;
    public bool OverwriteOrResume { get; init; } = overwriteOrResume;
}
