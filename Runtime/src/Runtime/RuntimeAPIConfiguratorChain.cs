/*
 * Presents several configurators as one by forwarding each stage call to every inner configurator,
 * in the order the sequence enumerates them.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Hosting;

// ReSharper disable once CheckNamespace
namespace Runtime;

public class RuntimeAPIConfiguratorChain : IRuntimeAPIConfigurator
{
    /// <summary>
    /// The sequence is kept as given, so it is enumerated again at each of the four stages. A null
    /// sequence throws at the first stage call.
    /// </summary>
    private readonly IEnumerable<IRuntimeAPIConfigurator> _configurators;

    public RuntimeAPIConfiguratorChain(IEnumerable<IRuntimeAPIConfigurator> configurators)
    {
        _configurators = configurators;
    }

    public void ConfigureServices(WebApplicationBuilder builder)
    {
        foreach (var configurator in _configurators)
        {
            configurator.ConfigureServices(builder);
        }
    }

    public void ConfigureKestrelEndpoint(KestrelServerOptions serverOptions, IHostEnvironment environment)
    {
        foreach (var configurator in _configurators)
        {
            configurator.ConfigureKestrelEndpoint(serverOptions, environment);
        }
    }

    /// <summary>
    /// Middleware is added in list order, so an earlier configurator's middleware runs earlier in
    /// the request pipeline.
    /// </summary>
    public void ConfigureMiddlewares(WebApplication app)
    {
        foreach (var configurator in _configurators)
        {
            configurator.ConfigureMiddlewares(app);
        }
    }

    public void MapEndpoints(WebApplication app, CancellationToken stoppingToken)
    {
        foreach (var configurator in _configurators)
        {
            configurator.MapEndpoints(app, stoppingToken);
        }
    }
}
