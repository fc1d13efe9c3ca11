/*
 * Mirrors the file-information processor for folders: it asks the same provider interface for
 * information about the requested folder path and wraps the result in a response. Exceptions are
 * logged with the folder path and replaced by a FolderInformationError carrying GenericError, so
 * provider failures do not surface as a faulted task.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.Model;
using Runtime.FileExplorer.SendFiles;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class GetFolderInformationProcessor : InProcessCoreRequestProcessor<GetFolderInformationMessageRequest, GetFolderInformationRequestMessage, GetFolderInformationMessageResponse>
{
    private readonly ISendFilesInformationProvider _sendFilesInformationProvider;
    private readonly ILogger<GetFolderInformationProcessor> _logger;

    public GetFolderInformationProcessor(ISendFilesInformationProvider sendFilesInformationProvider, ILogger<GetFolderInformationProcessor> logger) : base(logger)
    {
        _sendFilesInformationProvider = sendFilesInformationProvider;
        _logger = logger;
    }
    
    protected override Task<GetFolderInformationMessageResponse> ProcessMessageAsync(GetFolderInformationMessageRequest request)
    {
        try
        {
            // The result type lets the provider report its own errors; those reach the caller
            // unchanged, while GenericError marks an unexpected exception caught here.
            FolderInformationResult result = _sendFilesInformationProvider.GetFolderInformation(request.FolderPath);
            return Task.FromResult(new GetFolderInformationMessageResponse(result));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while attempting to get information about {FolderPath}.", request.FolderPath);
            return Task.FromResult(new GetFolderInformationMessageResponse(new FolderInformationError(FolderInformationErrorCode.GenericError)));
        }
    }
}
