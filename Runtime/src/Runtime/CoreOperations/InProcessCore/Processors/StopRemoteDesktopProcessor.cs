/*
 * Stops the session agent process on Linux and reports the outcome. The response is false only
 * when a running agent could not be killed or an exception was thrown.
 */
using System.Runtime.Versioning;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;

namespace Runtime.CoreOperations.InProcessCore.Processors;

[SupportedOSPlatform("linux")]
public class StopRemoteDesktopProcessor : InProcessCoreRequestProcessor<EmptyMessageRequest,
    StopRemoteDesktopRequestMessage, StopRemoteDesktopResponse>
{
    private ILogger<StopRemoteDesktopProcessor> m_Logger;

    public StopRemoteDesktopProcessor(ILogger<StopRemoteDesktopProcessor> logger) : base(logger)
    {
        m_Logger = logger;
    }

    protected override Task<StopRemoteDesktopResponse> ProcessMessageAsync(EmptyMessageRequest payload)
    {
        try
        {
            bool stopped = StopProcess();
            return Task.FromResult(new StopRemoteDesktopResponse(stopped));
        }
        catch (Exception e)
        {
            m_Logger.LogError(e, "Failed to stop processes");
            return Task.FromResult(new StopRemoteDesktopResponse(false));
        }
    }

    /// <summary>
    /// The agent name is the branding app name followed by SessionAgent. Returns true when the
    /// agent is not running, since nothing needs stopping, and tries a kill only when it is. The
    /// 5000 ms value is passed to the running check as its per-attempt timeout.
    /// </summary>
    private bool StopProcess()
    {
        string processName = $"{BrandingResources.AppResources.RuntimeAppName}SessionAgent";
        const int timeoutForSingleAttemptInMilliseconds = 5000;

        bool isRunning = SystemHelper.IsProcessRunning(processName, timeoutForSingleAttemptInMilliseconds);

        if (isRunning && !SystemHelper.KillProcessesByName(processName))
        {
            m_Logger.LogError("Successful attempts to stop {ProcessName} have a very low probability.");
            return false;
        }

        return true;
    }
}
