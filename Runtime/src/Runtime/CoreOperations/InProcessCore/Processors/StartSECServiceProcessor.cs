/*
 * Makes sure the secure runtime process is running on Linux and reports whether it is. An already
 * running process named SecureRuntime counts as success. Otherwise the executable is launched from
 * the data directory, given one second, and judged by whether it has exited by then. Any exception
 * along the way yields false.
 */
using System.Diagnostics;
using System.Runtime.Versioning;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;

namespace Runtime.CoreOperations.InProcessCore.Processors;

[SupportedOSPlatform("linux")]
public class StartSECServiceProcessor : InProcessCoreRequestProcessor<EmptyMessageRequest,
    StartSECServiceRequestMessage, StartSECServiceMessageResponse>
{
    private ILogger<StartSECServiceProcessor> m_Logger;

    public StartSECServiceProcessor(ILogger<StartSECServiceProcessor> logger) : base(logger)
    {
        m_Logger = logger;
    }

    protected override async Task<StartSECServiceMessageResponse> ProcessMessageAsync(EmptyMessageRequest payload)
    {
        try
        {
            // Any process with this name counts, so no second instance is started and the call
            // returns true at once.
            if (Process.GetProcessesByName("SecureRuntime").Length > 0)
            {
                return new StartSECServiceMessageResponse(true);
            }

            m_Logger.LogInformation("Launching Secure Runtime from {DirectoryPath}",
                LinuxNetworkService.Paths.ExecutablePath);

            ProcessStartInfo processStartInfo =
                new ProcessStartInfo(LinuxNetworkService.Paths.ExecutablePath, "--forkCaller=false");
            processStartInfo.UseShellExecute = false;
            processStartInfo.WorkingDirectory = LinuxNetworkService.Paths.DataDirectory;

            // Disposing the Process object at the end of the method releases its handle; it does
            // not stop the started process.
            using var process = Process.Start(processStartInfo);

            if (process is null)
            {
                m_Logger.LogError("Starting the Secure Runtime Process Failed.");
                return new StartSECServiceMessageResponse(false);
            }

            // This one-second wait is the only health check, so a process that exits after it
            // still yields true.
            await Task.Delay(1000);

            if (process.HasExited)
            {
                m_Logger.LogError("The Secure Runtime Process exited unexpectedly -- Exit Code: {ExitCode}",
                    process.ExitCode);
                return new StartSECServiceMessageResponse(false);
            }

            return new StartSECServiceMessageResponse(true);
        }
        catch (Exception e)
        {
            m_Logger.LogError(e, "Failed to start Secure Runtime");
            return new StartSECServiceMessageResponse(false);
        }
    }
}
