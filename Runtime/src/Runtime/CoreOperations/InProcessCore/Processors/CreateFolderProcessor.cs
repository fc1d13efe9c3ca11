/*
 * Serves create-folder requests by passing the target path, folder name and overwrite-or-resume
 * flag to the receive-files performer and wrapping its result in a response. Any exception is
 * logged with the folder name and path and turned into a GenericError response, so the caller gets
 * a result object instead of an exception.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.Model;
using Runtime.FileExplorer.ReceiveFiles;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class CreateFolderProcessor : InProcessCoreRequestProcessor<CreateFolderMessageRequest, CreateFolderRequestMessage, CreateFolderMessageResponse>
{
    private readonly IReceiveFilesPerformer _receiveFilesPerformer;
    private readonly ILogger<CreateFolderProcessor>_logger;

    public CreateFolderProcessor(IReceiveFilesPerformer receiveFilesPerformer, ILogger<CreateFolderProcessor> logger) : base(logger)
    {
        _receiveFilesPerformer = receiveFilesPerformer;
        _logger = logger;
    }
    
    /// <summary>
    /// Runs synchronously and returns a completed task; the performer's result, success or error,
    /// is passed through unchanged.
    /// </summary>
    protected override Task<CreateFolderMessageResponse> ProcessMessageAsync(CreateFolderMessageRequest request)
    {
        try
        {
            CreateFolderResult result = _receiveFilesPerformer.CreateFolder(request.Path, request.Name, request.OverwriteOrResume);
            return Task.FromResult(new CreateFolderMessageResponse(result));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while creating new folder {Folder} at path {Path}.", request.Name, request.Path);
            return Task.FromResult(new CreateFolderMessageResponse(new CreateFolderError(CreateFolderErrorCode.GenericError)));
        }
    }
}
