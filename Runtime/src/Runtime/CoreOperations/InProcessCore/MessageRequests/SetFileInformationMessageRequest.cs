using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Carries the full file details to apply to the file.
/// </summary>
public class SetFileInformationMessageRequest (FileInformation fileInformation) : MessageRequest
{
    public FileInformation FileInformation { get; init; } = fileInformation;
}
