/*
 * Reports the product version together with the names of the optional features usable in this
 * process, building the list from the OptionalFeatures checks. Any exception is logged and
 * returned as an UnexpectedError.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class RuntimeInfoQuery(ILogger<RuntimeInfoQuery> logger) : ICommandHandler<RuntimeInfoRequest, RuntimeInfoResult>
{
    public async Task<RuntimeInfoResult> HandleAsync(RuntimeInfoRequest request)
    {
        try
        {
            // Names are appended in a fixed order. On Windows, with security settings available,
            // the list is ManageVPNAdapters, ManageUecInstallation, InternetSharing,
            // SecuritySettings; off Windows the first three are never added.
            var optionalFeatures = new List<string>();
            if (OptionalFeatures.IsManageVpnAdaptersAvailable)
                optionalFeatures.Add(OptionalFeatures.MANAGE_VPN_ADAPTERS);

            if(OptionalFeatures.IsManageUecInstallationAvailable)
                optionalFeatures.Add(OptionalFeatures.MANAGE_UEC_INSTALLATION);

            if (OptionalFeatures.IsInternetSharingAvailable)
                optionalFeatures.Add(OptionalFeatures.INTERNET_SHARING);

            if (OptionalFeatures.IsSecuritySettingsAvailable)
                optionalFeatures.Add(OptionalFeatures.SECURITY_SETTINGS);

            return new RuntimeInfoResult.Succeeded(new Runtime.API.Data.RuntimeInfo(RuntimeConstants.PRODUCT_VERSION, optionalFeatures));
        }
        catch (Exception ex)
        {
            logger.LogError(ex, ex.Message);
            return new RuntimeInfoResult.UnexpectedError(ex.Message);
        }
    }
}
