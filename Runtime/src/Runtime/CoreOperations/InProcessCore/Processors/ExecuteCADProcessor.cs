/*
 * On Linux, answers the request with an empty response after writing an error-level log entry; no
 * process or system call is made.
 */
using System.Runtime.Versioning;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;

namespace Runtime.CoreOperations.InProcessCore.Processors;

[SupportedOSPlatform("linux")]
public class ExecuteCADProcessor : InProcessCoreRequestProcessor<EmptyMessageRequest, ExecuteCADRequestMessage, EmptyMessageResponse>
{
    private readonly ILogger<ExecuteCADProcessor> _logger;

    public ExecuteCADProcessor(ILogger<ExecuteCADProcessor> logger) : base(logger)
    {
        _logger = logger;
    }
    
    /// <summary>
    /// The payload carries no data and is not read; the returned task is already completed.
    /// </summary>
    protected override Task<EmptyMessageResponse> ProcessMessageAsync(EmptyMessageRequest payload)
    {
        _logger.LogError("Ctrl alt delete is not implemented on LINUX");
        return Task.FromResult(new EmptyMessageResponse());
    }
}
