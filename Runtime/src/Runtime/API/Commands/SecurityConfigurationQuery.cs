/*
 * Answers a security configuration request with the repository's configuration, but only when
 * OptionalFeatures reports security settings as available. Otherwise, or on any exception, it
 * returns an UnexpectedError.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class SecurityConfigurationQuery(ISecurityConfigurationRepository securityRepository, ILogger<SecurityConfigurationQuery> logger) 
                                                                    : ICommandHandler<SecurityConfigurationRequest, SecurityConfigurationResult>
{
    public async Task<SecurityConfigurationResult> HandleAsync(SecurityConfigurationRequest command)
    {
        try
        {
            if (!OptionalFeatures.IsSecuritySettingsAvailable)
                return new SecurityConfigurationResult.UnexpectedError("Security settings not available");

            // With the shown repository this is the cached value from the first load or the last
            // Patch, not a fresh registry read.
            return new SecurityConfigurationResult.Succeeded(securityRepository.SecurityConfiguration);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, ex.Message);
            return new SecurityConfigurationResult.UnexpectedError(ex.Message);
        }
    }
}
