/*
 * Answers a security configuration request by first asking the service's IsUnicastIncluded check
 * and then returning the repository's current SecurityConfiguration; any exception is logged and
 * returned as an UnexpectedError with its message.
 */
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;

namespace GaltatiaRuntimeService.Ipc.Handlers;

internal sealed class SecurityConfigurationHandler(FeatureFlags2 securityConfigurationService, IReadOnlySecurityConfigurationRepository readOnlySecurityConfigurationRepository, ILogger<SecurityConfigurationHandler> logger) : ICommandHandler<SecurityConfigurationRequest, SecurityConfigurationResult>
{
	public async Task<SecurityConfigurationResult> HandleAsync(SecurityConfigurationRequest request)
	{
		try
		{
			// When the check is false, a fixed refresh-failure message is returned and the
			// repository is never read.
			if (!securityConfigurationService.IsUnicastIncluded())
			{
				return await Task.FromResult(new SecurityConfigurationResult.UnexpectedError("Failed to refresh the security configuration"));
			}
			return await Task.FromResult(new SecurityConfigurationResult.Succeeded(readOnlySecurityConfigurationRepository.SecurityConfiguration));
		}
		catch (Exception ex)
		{
			logger.LogError(ex, ex.Message);
			return await Task.FromResult(new SecurityConfigurationResult.UnexpectedError(ex.Message));
		}
	}
}
