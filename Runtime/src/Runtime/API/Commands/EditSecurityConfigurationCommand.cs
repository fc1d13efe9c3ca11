/*
 * Applies a security configuration patch through the repository, but only when the optional
 * security settings feature is enabled; otherwise it returns an unexpected-error result. Any
 * exception thrown by the patch is logged and returned as an unexpected-error result with its
 * message, so callers get failures back as results rather than exceptions.
 */
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands;

public class EditSecurityConfigurationCommand : ICommandHandler<EditSecurityConfigurationRequest,
    EditSecurityConfigurationResult>
{
    private readonly ISecurityConfigurationRepository _securityRepository;
    private readonly ILogger<EditSecurityConfigurationCommand> _logger;

    public EditSecurityConfigurationCommand(
        ISecurityConfigurationRepository securityRepository,
        ILogger<EditSecurityConfigurationCommand> logger)
    {
        _securityRepository = securityRepository;
        _logger = logger;
    }

    public async Task<EditSecurityConfigurationResult> HandleAsync(EditSecurityConfigurationRequest request)
    {
        try
        {
            // The feature gate comes before Patch, so the repository is never called while the
            // feature is off.
            if (!OptionalFeatures.IsSecuritySettingsAvailable)
            {
                return await Task.FromResult(
                    new EditSecurityConfigurationResult.UnexpectedError(
                        "Security settings modifications are not supported"));
            }

            _securityRepository.Patch(request.SecurityConfiguration);
            return await Task.FromResult(new EditSecurityConfigurationResult.Succeeded());
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.Message);
            return await Task.FromResult(
                new EditSecurityConfigurationResult.UnexpectedError(exception.Message));
        }
    }
}
