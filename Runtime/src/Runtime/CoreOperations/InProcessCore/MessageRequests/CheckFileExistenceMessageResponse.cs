using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.MessageRequests;

/// <summary>
/// Wraps the existence check result, which may be an error result.
/// </summary>
public class CheckFileExistenceMessageResponse (CheckFileExistenceResult checkFileExistenceResult) : MessageResponse
{
    public CheckFileExistenceResult CheckFileExistenceResult { get; init; } = checkFileExistenceResult;
}
