/*
 * Returns the path of the system temporary directory, taken from a file-system helper strategy
 * that the factory builds anew on each request. The path string the helper returns is relayed
 * unchanged in the response.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class GetSystemTemporaryDirectoryProcessor : InProcessCoreRequestProcessor<EmptyMessageRequest, GetSystemTemporaryDirectoryRequestMessage, GetSystemTemporaryDirectoryMessageResponse>
{
    private readonly ILogger<GetSystemTemporaryDirectoryProcessor> _logger;
    private readonly IFileSystemHelperStrategyFactory _systemHelperStrategyFactory;

    public GetSystemTemporaryDirectoryProcessor(ILogger<GetSystemTemporaryDirectoryProcessor> logger, IFileSystemHelperStrategyFactory systemHelperStrategyFactory) : base(logger)
    {
        _logger = logger;
        _systemHelperStrategyFactory = systemHelperStrategyFactory;
    }
    
    protected override Task<GetSystemTemporaryDirectoryMessageResponse> ProcessMessageAsync(EmptyMessageRequest payload)
    {
        try
        {
            string path = _systemHelperStrategyFactory.MakeFileSystemHelperStrategy().GetAndCreateSystemTemporaryDirectory();
            return Task.FromResult(new GetSystemTemporaryDirectoryMessageResponse(path));
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error occurred while evaluating system temporary directory.");
            // On failure the response carries an empty string instead of an error code, so callers
            // must treat an empty path as failure; the exception details exist only in the log.
            return Task.FromResult(new GetSystemTemporaryDirectoryMessageResponse(string.Empty));
        }
    }
}
