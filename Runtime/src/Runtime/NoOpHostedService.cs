/*
 * A hosted service whose work completes at once, so it keeps nothing running in the background.
 */
using Microsoft.Extensions.Hosting;
using System.Threading;
using System.Threading.Tasks;

namespace Runtime
{
    public class NoOpHostedService : BackgroundService
    {
        protected override Task ExecuteAsync(CancellationToken stoppingToken) 
        {
            return Task.CompletedTask;
        }
    }
}
