/*
 * Looks up information about a single file through the send-files information provider and returns
 * it in a response. The provider's result, which may itself describe an error, passes through as
 * is; only an exception is turned into a FileInformationError with GenericError after the file
 * path is logged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.Model;
using Runtime.FileExplorer.SendFiles;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class GetFileInformationProcessor : InProcessCoreRequestProcessor<GetFileInformationMessageRequest, GetFileInformationRequestMessage, GetFileInformationMessageResponse>
{
    private readonly ISendFilesInformationProvider _sendFilesInformationProvider;
    private readonly ILogger<GetFileInformationProcessor> _logger;

    public GetFileInformationProcessor(ISendFilesInformationProvider sendFilesInformationProvider, ILogger<GetFileInformationProcessor> logger) : base(logger)
    {
        _sendFilesInformationProvider = sendFilesInformationProvider;
        _logger = logger;
    }
    
    protected override Task<GetFileInformationMessageResponse> ProcessMessageAsync(GetFileInformationMessageRequest request)
    {
        try
        {
            // The path goes to the provider unchanged. This processor does no validation, so empty
            // or malformed paths are left to the provider, and if it throws they end up as
            // GenericError.
            FileInformationResult result = _sendFilesInformationProvider.GetFileInformation(request.FilePath);
            return Task.FromResult(new GetFileInformationMessageResponse(result));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while attempting to get information about {FilePath}.", request.FilePath);
            return Task.FromResult(new GetFileInformationMessageResponse(new FileInformationError(FileInformationErrorCode.GenericError)));
        }
    }
}
