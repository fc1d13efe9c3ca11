using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.Model;
using Runtime.FileExplorer.ReceiveFiles;

namespace Runtime.CoreOperations.InProcessCore.Processors;

/// <summary>
/// Answers whether a file can be created in a folder, turning any thrown exception into an error
/// result instead of a fault.
/// </summary>
public class CanCreateFileProcessor(IReceiveFilesPerformer receiveFilesPerformer, ILogger<CanCreateFileProcessor> logger)
    : InProcessCoreRequestProcessor<CanCreateFileMessageRequest,
        CanCreateFileRequestMessage,
        CanCreateFileMessageResponse>(logger)
{
    /// <summary>
    /// The check runs synchronously, so the result is wrapped in a completed task.
    /// </summary>
    protected override Task<CanCreateFileMessageResponse> ProcessMessageAsync(CanCreateFileMessageRequest request)
    {
        try
        {
            var canCreateFileResult = receiveFilesPerformer.CanCreateFile(request.Path, request.Name, request.Overwrite, request.Resume);

            return Task.FromResult(new CanCreateFileMessageResponse(canCreateFileResult));
        }
        catch (Exception ex)
        {
            // Name and path are logged so a failed check can be traced to its target.
            logger.LogError(ex, "Error while checking if file {fileName} can be created at {filePath}", request.Name, request.Path);

            // Every exception, whatever its cause, reaches the caller as the CannotOverwrite error
            // code, so the caller cannot tell the failure kinds apart.
            return Task.FromResult(new CanCreateFileMessageResponse(new CanCreateFileError(CanCreateFileErrorCode.CannotOverwrite)));
        }
    }
}
