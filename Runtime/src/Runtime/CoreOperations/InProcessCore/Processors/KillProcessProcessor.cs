/*
 * Terminates a local process by ID and reports whether it exited within five seconds. The process
 * is looked up, killed, waited on, then disposed. The response is true only when the wait finishes
 * in time, and each failure path yields false with a log entry.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class KillProcessProcessor : InProcessCoreRequestProcessor<KillProcessMessageRequest, KillProcessRequestMessage, KillProcessMessageResponse>
{
    private readonly ILogger<KillProcessProcessor> _logger;

    public KillProcessProcessor(ILogger<KillProcessProcessor> logger) : base(logger)
    {
        _logger = logger;
    }
    
    protected override Task<KillProcessMessageResponse> ProcessMessageAsync(KillProcessMessageRequest request)
    {
        try
        {
            _logger.LogInformation("Attempting to kill process with ID {ProcessId}", request.ProcessID);
            
            Process processToKill = Process.GetProcessById(request.ProcessID);
            processToKill.Kill();
            
            // WaitForExit takes milliseconds, so 5000 is a five-second limit; it returns false if
            // the process is still running when the limit passes.
            bool exited = processToKill.WaitForExit(5000);
            processToKill.Dispose();

            if (!exited)
            {
                _logger.LogError("Timed out waiting for process {ProcessId} to exit", request.ProcessID);
                return Task.FromResult(new KillProcessMessageResponse(false));
            }

            return Task.FromResult(new KillProcessMessageResponse(true));
        }
        catch (ArgumentException)
        {
            _logger.LogError("Process with ID {ProcessId} not found", request.ProcessID);
            return Task.FromResult(new KillProcessMessageResponse(false));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while attempting to kill process with ID {ProcessId}.", request.ProcessID);
            return Task.FromResult(new KillProcessMessageResponse(false));
        }
    }
}
