using Microsoft.Extensions.DependencyInjection;

namespace Runtime
{
    public static class HostedServicesExtensions
    {
        /// <summary>
        /// The runtime service (the same instance the web host forwards to) and the web host.
        /// </summary>
        internal static IServiceCollection AddHostedServices(this IServiceCollection services)
        {
            services.AddHostedService(sp => sp.GetRequiredService<RuntimeHostService>());
            services.AddHostedService<HostStartupService>();
            return services;
        }
    }
}
