/*
 * Outcome of a VPN configuration query: Succeeded carries the VpnConfiguration, and
 * UnexpectedError carries a message.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public abstract class QueryVpnConfigurationResult {
    public class Succeeded(VpnConfiguration vpnConfiguration) : QueryVpnConfigurationResult {
        public VpnConfiguration VpnConfiguration { get; } = vpnConfiguration;
    }

    public class UnexpectedError(string message) : QueryVpnConfigurationResult {
        public string Message { get; } = message;
    }
}
