/*
 * Carries a VPN configuration patch for a VPN edit request.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditVpnConfigurationRequest(VpnConfigurationPatch vpnConfiguration)
{
    public VpnConfigurationPatch VpnConfiguration => vpnConfiguration;
}
