using System.Runtime.Versioning;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;

namespace Runtime.CoreOperations.InProcessCore.Processors;

/// <summary>
/// Starts the session agent, shipped beside the service, for the requested session; the
/// counterpart of StopRemoteDesktopProcessor.
/// </summary>
[SupportedOSPlatform("linux")]
public class StartRemoteDesktopProcessor : InProcessCoreRequestProcessor<StartRemoteDesktopRequest,
    StartRemoteDesktopRequestMessage, StartRemoteDesktopResponse>
{
    private readonly ILogger<StartRemoteDesktopProcessor> m_Logger;

    public StartRemoteDesktopProcessor(ILogger<StartRemoteDesktopProcessor> logger) : base(logger)
    {
        m_Logger = logger;
    }

    protected override Task<StartRemoteDesktopResponse> ProcessMessageAsync(StartRemoteDesktopRequest payload)
    {
        string processName = $"{BrandingResources.AppResources.RuntimeAppName}SessionAgent";
        if (SystemHelper.IsProcessRunning(processName, 0))
            return Task.FromResult(new StartRemoteDesktopResponse(true));

        string path = Path.Combine(AppContext.BaseDirectory, processName);
        bool started = SystemHelper.StartProcess(path, payload.SessionID.ToString(), null!);
        if (!started)
            m_Logger.LogError("Failed to start {ProcessName} for session {SessionID}", path, payload.SessionID);
        return Task.FromResult(new StartRemoteDesktopResponse(started));
    }
}
