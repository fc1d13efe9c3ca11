/*
 * Carries the internet sharing configuration patch that the edit command validates and applies.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditInternetSharingConfigurationRequest(InternetSharingConfigurationPatch internetSharingConfiguration)
{
    public InternetSharingConfigurationPatch InternetSharingConfigurationPatch => internetSharingConfiguration;
}
