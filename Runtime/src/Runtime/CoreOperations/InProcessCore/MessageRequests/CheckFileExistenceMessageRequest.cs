namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Asks whether a file with this name already exists in the given folder.
/// </summary>
public class CheckFileExistenceMessageRequest (string path, string name) : MessageRequest
{
    public string Path { get; init; } = path;
    public string Name { get; init; } = name;
}
