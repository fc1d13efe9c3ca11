/*
 * Validates a VPN configuration patch against the stored configuration, then writes it through the
 * repository and asks the network manager to reapply VPN settings. Validation runs in two stages:
 * adapter IDs first, then, only if those pass, the static IP pool rules. Errors are gathered per
 * field name into a dictionary that is returned as an invalid-arguments result. The network
 * manager is called only when Patch returns true. Exceptions from any step are logged and returned
 * as an unexpected-error result.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditVpnConfigurationCommand : ICommandHandler<EditVpnConfigurationRequest, EditVpnConfigurationResult>
{
    private readonly VpnConfigurationRepository _vpnConfigurationRepository;
    private readonly INetworkManager _networkManager;
    private readonly ILogger<EditVpnConfigurationCommand> _logger;

    public EditVpnConfigurationCommand(
        VpnConfigurationRepository vpnConfigurationRepository,
        INetworkManager networkManager,
        ILogger<EditVpnConfigurationCommand> logger)
    {
        _vpnConfigurationRepository = vpnConfigurationRepository;
        _networkManager = networkManager;
        _logger = logger;
    }

    public async Task<EditVpnConfigurationResult> HandleAsync(EditVpnConfigurationRequest request)
    {
        try
        {
            // The stored configuration is loaded first because its adapter list is what the
            // requested adapter IDs are checked against, and it is also handed to Patch together
            // with the request.
            var vpnConfiguration = _vpnConfigurationRepository.LoadVpnConfiguration();

            if (!Validate(request.VpnConfiguration, vpnConfiguration, out var validationErrors))
            {
                return new EditVpnConfigurationResult.InvalidArguments(validationErrors);
            }

            // When Patch returns false, UpdateVPNConfiguration is skipped and the call still
            // reports success.
            if (_vpnConfigurationRepository.Patch(request.VpnConfiguration, vpnConfiguration))
            {
                _networkManager.UpdateVPNConfiguration();
            }

            return await Task.FromResult(new EditVpnConfigurationResult.Succeeded());
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.Message);
            return await Task.FromResult(new EditVpnConfigurationResult.UnexpectedError(exception.Message));
        }
    }

    /// <summary>
    /// An adapter failure returns at once, so pool errors are never reported in the same response
    /// as adapter errors.
    /// </summary>
    private static bool Validate(
        VpnConfigurationPatch vpnConfigurationPatch,
        VpnConfiguration vpnConfiguration,
        out IDictionary<string, string[]> validationErrors)
    {
        validationErrors = new Dictionary<string, string[]>();

        if (!ValidateAdapters(vpnConfigurationPatch.EnabledAdapters, vpnConfiguration.Adapters, validationErrors))
        {
            return false;
        }

        return ValidateStaticIpPool(vpnConfigurationPatch, validationErrors);
    }

    private static bool ValidateAdapters(
        IReadOnlyCollection<Guid>? enabledAdapters,
        IReadOnlyCollection<NetworkInterface> availableAdapters,
        IDictionary<string, string[]> validationErrors)
    {
        // When adapter management is unavailable, the patch must leave EnabledAdapters null, and
        // any value, even an empty list, is rejected. When it is available, the field is required
        // and each ID must equal the Id of a stored adapter. An empty list passes because Any
        // finds nothing to reject.
        if (!OptionalFeatures.IsManageVpnAdaptersAvailable)
        {
            if (enabledAdapters != null)
            {
                validationErrors[nameof(VpnConfigurationPatch.EnabledAdapters)] = new[]
                {
                    "Modification of enabled VPN adapters is not supported"
                };
                return false;
            }

            return true;
        }

        if (enabledAdapters == null)
        {
            validationErrors[nameof(VpnConfigurationPatch.EnabledAdapters)] = new[]
            {
                "The VPN adapters field is not specified. It should contain the list of enabled VPN adapter IDs"
            };
            return false;
        }

        if (enabledAdapters.Any(x => !availableAdapters.Select(adapter => adapter.Id).Contains(x)))
        {
            validationErrors[nameof(VpnConfigurationPatch.EnabledAdapters)] = new[]
            {
                "The VPN adapters field contains unknown ID"
            };
            return false;
        }

        return true;
    }

    private static bool ValidateStaticIpPool(VpnConfigurationPatch vpnConfigurationPatch,
        IDictionary<string, string[]> validationErrors)
    {
        var validationPassed = true;

        // The emptiness check applies only when the pool is enabled, but the format checks below
        // run on every listed pool whatever the flag says.
        if (vpnConfigurationPatch.IsStaticIpPoolEnabled)
        {
            if (vpnConfigurationPatch.VpnStaticIpPools.Count == 0)
            {
                validationErrors[nameof(VpnConfigurationPatch.IsStaticIpPoolEnabled)] = new[]
                {
                    "The static IP pool field should contain at least one IPv4 address pair"
                };
                validationPassed = false;
            }
        }

        var formatErrors = new List<string>();

        var formatErrorFound = false;
        // Each pool goes through every rule without stopping at the first failure, so one pool can
        // add several messages. All of them end up in a single array under the VpnStaticIpPools
        // key.
        foreach (var staticIpPool in vpnConfigurationPatch.VpnStaticIpPools)
        {
            if (!IPAddress.TryParse(staticIpPool.From, out _))
            {
                formatErrors.Add(
                    $"Invalid {nameof(VpnStaticIpPool.From)} address: {staticIpPool.From}"
                );
                formatErrorFound = true;
            }

            if (!IPAddress.TryParse(staticIpPool.To, out _))
            {
                formatErrors.Add(
                    $"Invalid {nameof(VpnStaticIpPool.To)} address: {staticIpPool.To}"
                );
                formatErrorFound = true;
            }

            if (!IsValidMask(staticIpPool.Mask))
            {
                formatErrors.Add(
                    $"Invalid {nameof(VpnStaticIpPool.Mask)} address: {staticIpPool.Mask}"
                );
                formatErrorFound = true;
            }

            // Compare as integers
            if (IpAddressUtils.ToIPv4Value(staticIpPool.From) > IpAddressUtils.ToIPv4Value(staticIpPool.To))
            {
                formatErrors.Add(
                    $"Invalid pool addresses: {nameof(VpnStaticIpPool.From)}={staticIpPool.From},"
                    + $" {nameof(VpnStaticIpPool.To)}={staticIpPool.To}."
                );
                formatErrorFound = true;
            }

            // Both ends of the pool are passed with the same mask, so From and To must fall in one
            // network as IpAddressUtils judges it.
            var isValid = IpAddressUtils.IsSameNetwork(
                staticIpPool.From, staticIpPool.Mask,
                staticIpPool.To, staticIpPool.Mask);

            if (!isValid)
            {
                formatErrors.Add(
                    $"Addresses have mismatched subnet: {nameof(VpnStaticIpPool.From)}={staticIpPool.From},"
                    + $" {nameof(VpnStaticIpPool.To)}={staticIpPool.To}"
                    + $" ({nameof(VpnStaticIpPool.Mask)}={staticIpPool.Mask})."
                );
                formatErrorFound = true;
            }
        }

        if (formatErrorFound)
        {
            validationErrors[nameof(VpnConfigurationPatch.VpnStaticIpPools)] = formatErrors.ToArray();
            validationPassed = false;
        }

        return validationPassed;
    }

    private static bool IsValidMask(string ipAddress)
    {
        if (!IPAddress.TryParse(ipAddress, out var ipAddr))
            return false;

        byte[] ipBytes = ipAddr.GetAddressBytes();
        var subnetStarted = false;

        foreach (var ipByte in ipBytes)
        {
            for (var i = 7; i >= 0; i--)
            {
                var bitSet = (ipByte & (1 << i)) != 0;

                if (subnetStarted && bitSet)
                {
                    // If a bit is set after a zero, it is not a valid subnet
                    return false;
                }

                if (!bitSet)
                {
                    subnetStarted = true;
                }
            }
        }

        return true;
    }
}
