/*
 * Serves delete requests by handing the path and the is-folder flag to the delete performer and
 * wrapping whatever result it returns. Exceptions from the performer are logged with the path and
 * reported as a GenericError result instead of propagating to the caller.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.DeleteFile;
using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class DeleteFileProcessor : InProcessCoreRequestProcessor<DeleteFileMessageRequest, DeleteFileRequestMessage, DeleteFileMessageResponse>
{
    private readonly IDeleteFilePerformer _deleteFilePerformer;
    private readonly ILogger<DeleteFileProcessor> _logger;

    public DeleteFileProcessor(IDeleteFilePerformer deleteFilePerformer, ILogger<DeleteFileProcessor> logger) : base(logger)
    {
        _deleteFilePerformer = deleteFilePerformer;
        _logger = logger;
    }
    
    protected override Task<DeleteFileMessageResponse> ProcessMessageAsync(DeleteFileMessageRequest request)
    {
        try
        {
            // IsFolder tells the performer whether to treat the path as a directory; this
            // processor does no checking of the path itself.
            DeleteFileResult result = _deleteFilePerformer.DeleteFile(request.Path, request.IsFolder);
            return Task.FromResult(new DeleteFileMessageResponse(result));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while attempting to delete file at path {FilePath}.", request.Path);
            return Task.FromResult(new DeleteFileMessageResponse(new DeleteFileError(DeleteFileErrorCode.GenericError)));
        }
    }
}
