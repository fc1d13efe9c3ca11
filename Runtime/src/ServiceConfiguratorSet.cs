/*
 * Builds the web host setup from the module switches of an IServiceHost. CreateServices gathers
 * one configurator for each enabled module into a CompositeConfigurator. CreateWebAppOptions sets
 * the content and web roots only when the SPA module is on.
 */
using System.Collections.Generic;

internal sealed class ServiceConfiguratorSet
{

    private readonly IServiceHost _config;

    #region Constructors
    public ServiceConfiguratorSet(IServiceHost config)
    {
        _config = config;
    }
    #endregion

    #region ServiceProvider Members
    public IHostStartup CreateServices()
    {
        // Configurators are added in the order Connector, SPA, COPC; with no module enabled, the
        // composite gets an empty list.
        List<IHostStartup> services = new List<IHostStartup>();

        if (_config.GetWebModules().Connector)
        {
            services.Add(new Runtime.GrpcServices.Connector.GrpcServiceConfigurator());
        }
        if (_config.GetWebModules().SPA)
        {
            services.Add(new Runtime.RuntimeUIServiceConfigurator());
        }
        if (_config.GetWebModules().CopcUa)
        {
            services.Add(new Runtime.GrpcServices.COPC.CopcServiceConfigurator());
        }

        return new CompositeConfigurator(services);
    }

    public Microsoft.AspNetCore.Builder.WebApplicationOptions CreateWebAppOptions()
    {
        if (!_config.GetWebModules().SPA)
        {
            return new Microsoft.AspNetCore.Builder.WebApplicationOptions();
        }
        // Both roots sit under the app's base directory, with the web root in its wwwroot folder.
        return new Microsoft.AspNetCore.Builder.WebApplicationOptions {
            ContentRootPath = System.AppContext.BaseDirectory,
            WebRootPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "wwwroot"),
        };
    }
    #endregion
}
