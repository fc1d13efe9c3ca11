using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the file details or an error result for one file.
/// </summary>
public class GetFileInformationMessageResponse (FileInformationResult fileInformationResult) : MessageResponse
{
    public FileInformationResult FileInformationResult { get; init; } = fileInformationResult;
}
