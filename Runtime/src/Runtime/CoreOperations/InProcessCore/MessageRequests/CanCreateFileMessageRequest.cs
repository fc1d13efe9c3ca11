namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Carries the target folder, file name and the overwrite and resume choices for a can-create
/// check.
/// </summary>
public class CanCreateFileMessageRequest (string path, string name, bool overwrite, bool resume) : MessageRequest
{
    public string Path { get; init; } = path;
    public string Name { get; init; } = name;
    public bool Overwrite { get; init; } = overwrite;
    public bool Resume { get; init; } = resume;
}
