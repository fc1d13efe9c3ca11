namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Asks for the details of the single file at this path.
/// </summary>
public class GetFileInformationMessageRequest (string filePath) : MessageRequest
{
    public string FilePath { get; init; } = filePath;
}
