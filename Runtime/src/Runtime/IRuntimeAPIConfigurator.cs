/*
 * Defines the four hosting stages that each feature's web setup implements, and builds one
 * combined configurator from the enabled features. The global aliases let other files refer to
 * these types as IHostStartup and CompositeConfigurator. MakeConfigurator adds the Connector gRPC,
 * runtime UI and COPC configurators in that order, each only when its toggle is on, and wraps them
 * in a chain. With every toggle off, the chain is empty and each stage does nothing.
 */
global using IHostStartup = Runtime.IRuntimeAPIConfigurator;
global using CompositeConfigurator = Runtime.RuntimeAPIConfiguratorChain;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Hosting;
using Runtime.GrpcServices.Connector;

// ReSharper disable once CheckNamespace

namespace Runtime;

public interface IRuntimeAPIConfigurator
{
    void ConfigureServices(WebApplicationBuilder builder);
    void ConfigureKestrelEndpoint(KestrelServerOptions serverOptions, IHostEnvironment environment);
    void ConfigureMiddlewares(WebApplication app);
    void MapEndpoints(WebApplication app, CancellationToken stoppingToken);

    static IRuntimeAPIConfigurator MakeConfigurator()
    {
        var configurators = new List<IRuntimeAPIConfigurator>();

        if (Runtime.FeatureToggles.IsConnectorApiEnabled())
        {
            configurators.Add(new GrpcServiceConfigurator());
        }

        if (Runtime.FeatureToggles.IsRuntimeUiEnabled())
        {
            configurators.Add(new Runtime.RuntimeUIServiceConfigurator());
        }

        if (Runtime.FeatureToggles.IsCopcApiEnabled())
        {
            configurators.Add(new Runtime.GrpcServices.COPC.CopcServiceConfigurator());
        }

        return new RuntimeAPIConfiguratorChain(configurators);
    }

    /// <summary>
    /// As a default interface member, this can only be called through an IRuntimeAPIConfigurator
    /// reference. With the UI on, it roots content at the application's base directory, with static
    /// files under its wwwroot subfolder.
    /// </summary>
    WebApplicationOptions GetWebApplicationOptions()
    {
        if (Runtime.FeatureToggles.IsRuntimeUiEnabled())
        {
            return new WebApplicationOptions
            {
                ContentRootPath = AppContext.BaseDirectory,
                WebRootPath = Path.Combine(AppContext.BaseDirectory, "wwwroot")
            };
        }
        return new WebApplicationOptions();
    }
}
