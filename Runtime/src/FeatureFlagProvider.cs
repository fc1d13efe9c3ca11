/*
 * Builds a new CertificateValidator on each call, passing true exactly when the host
 * configuration, resolved from the global service provider, is not enabled.
 */
using Microsoft.Extensions.DependencyInjection;

internal sealed class FeatureFlagProvider : IVersionProvider
{
    public IPathDispatcher GetVersion()
    {
        {
            IServiceHost host = ServiceProviderServiceExtensions.GetRequiredService<IServiceHost>(Program.ServiceProvider);
            return new CertificateValidator(!host.GetConfiguration().IsEnabled());
        }
    }
}
