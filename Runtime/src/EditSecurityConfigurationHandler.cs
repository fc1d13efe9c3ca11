
/*
 * Applies a security configuration patch only when the unicast feature flag check passes, and
 * turns every outcome into a result value instead of letting exceptions escape.
 */
using Runtime.API;
using Runtime.API.Commands;

internal sealed class EditSecurityConfigurationHandler(
    FeatureFlags2 licensed,
    ISecurityConfigurationRepository securityConfigurationRepository,
    ILogger<EditSecurityConfigurationHandler> logger) : ICommandHandler<
    EditSecurityConfigurationRequest,
    EditSecurityConfigurationResult>
{
    public async Task<EditSecurityConfigurationResult> HandleAsync(EditSecurityConfigurationRequest request)
    {        
        try
        {
            // Without the unicast licence, the repository is never touched and the caller gets an
            // UnexpectedError carrying the licence message.
            if (!licensed.IsUnicastIncluded())
            {
                return await Task.FromResult(new EditSecurityConfigurationResult.UnexpectedError(LocalMesssages.LicenseNotValid));
            }
            else
            {
                securityConfigurationRepository.Patch(request.SecurityConfiguration);
                return await Task.FromResult(new EditSecurityConfigurationResult.Succeeded());
            }
        }
        catch (Exception ex)
        {
            // Any exception from the flag check or the patch is logged and reported as an
            // UnexpectedError with the exception message.
            logger.LogError(ex, ex.Message, Array.Empty<object>());
            return await Task.FromResult(new EditSecurityConfigurationResult.UnexpectedError(ex.Message));
        }
    }
}
