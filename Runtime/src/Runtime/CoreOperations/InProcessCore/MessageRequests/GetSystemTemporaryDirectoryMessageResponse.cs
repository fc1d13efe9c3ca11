namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Returns the system temporary directory path as a plain string.
/// </summary>
public class GetSystemTemporaryDirectoryMessageResponse (string systemTemporaryDirectory) : MessageResponse
{
    public string SystemTemporaryDirectory { get; init; } = systemTemporaryDirectory;
}
