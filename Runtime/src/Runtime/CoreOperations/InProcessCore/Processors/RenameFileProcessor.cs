/*
 * Renames a file or folder by passing the old path, new path and is-folder flag to the rename
 * performer and wrapping its result. An exception from the performer is logged with the old path
 * and returned as a RenameFileError with GenericError.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.Model;
using Runtime.FileExplorer.RenameFile;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class RenameFileProcessor : InProcessCoreRequestProcessor<RenameFileMessageRequest, RenameFileRequestMessage, RenameFileMessageResponse>
{
    private readonly IRenameFilePerformer _renameFilePerformer;
    private readonly ILogger<RenameFileProcessor> _logger;

    public RenameFileProcessor(IRenameFilePerformer renameFilePerformer, ILogger<RenameFileProcessor> logger) : base(logger)
    {
        _renameFilePerformer = renameFilePerformer;
        _logger = logger;
    }
    
    protected override Task<RenameFileMessageResponse> ProcessMessageAsync(RenameFileMessageRequest request)
    {
        try
        {
            // The performer decides how the two paths are interpreted; this processor forwards
            // both unchanged and does not compare them.
            RenameFileResult result = _renameFilePerformer.RenameFile(request.OldPath, request.NewPath, request.IsFolder);
            return Task.FromResult(new RenameFileMessageResponse(result));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while renaming file at path {FilePath}.", request.OldPath);
            return Task.FromResult(new RenameFileMessageResponse(new RenameFileError(RenameFileErrorCode.GenericError)));
        }
    }
}
