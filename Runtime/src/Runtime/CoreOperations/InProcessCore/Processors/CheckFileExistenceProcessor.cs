using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.Model;
using Runtime.FileExplorer.ReceiveFiles;

namespace Runtime.CoreOperations.InProcessCore.Processors;

/// <summary>
/// Answers whether a file already exists in a folder, turning any thrown exception into an error
/// result instead of a fault.
/// </summary>
public class CheckFileExistenceProcessor(IReceiveFilesPerformer receiveFilesPerformer, ILogger<CheckFileExistenceProcessor> logger)
    : InProcessCoreRequestProcessor<CheckFileExistenceMessageRequest,
        CheckFileExistenceRequestMessage,
        CheckFileExistenceMessageResponse>(logger)
{
    /// <summary>
    /// The check runs synchronously, so the result is wrapped in a completed task.
    /// </summary>
    protected override Task<CheckFileExistenceMessageResponse> ProcessMessageAsync(
        CheckFileExistenceMessageRequest request)
    {
        try
        {
            var canCreateFileResult = receiveFilesPerformer.CheckFileExistence(request.Path, request.Name);

            return Task.FromResult(new CheckFileExistenceMessageResponse(canCreateFileResult));
        }
        catch (Exception ex)
        {
            // Name and path are logged so a failed check can be traced to its target.
            logger.LogError(ex, "Error while checking if file {fileName} exists at {filePath}", request.Name, request.Path);
            
            // Every exception maps to GenericError, so the caller sees one error kind whatever the
            // cause.
            return Task.FromResult(
                new CheckFileExistenceMessageResponse(
                    new CheckFileExistenceError(CheckFileExistenceErrorCode.GenericError)));
        }
    }
}
