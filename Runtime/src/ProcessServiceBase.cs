using System.Diagnostics;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

/// <summary>
/// A hosted service that runs one program from a folder beside the service, with the arguments
/// the subclass gives, and ends it when the host stops.
/// </summary>
internal abstract class ProcessServiceBase : BackgroundService
{
    private readonly IHostApplicationLifetime _lifetime;
    private readonly ILogger _logger;

    protected ProcessServiceBase(IHostApplicationLifetime lifetime, ILogger logger)
    {
        _lifetime = lifetime;
        _logger = logger;
    }

    protected abstract string GetAppFolder();

    protected abstract string GetStartPageFile();

    protected abstract string GetProcessArguments();

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        string fileName = Path.Combine(AppContext.BaseDirectory, GetAppFolder(), GetStartPageFile());
        using Process process = Process.Start(new ProcessStartInfo(fileName, GetProcessArguments()) { UseShellExecute = false });
        _logger.LogInformation("Started {File} ({Pid})", fileName, process.Id);
        using (_lifetime.ApplicationStopping.Register(() => process.Kill(true)))
        {
            await process.WaitForExitAsync(stoppingToken);
        }
    }
}
