/*
 * Edits the stored VPN configuration from a command: it loads the current configuration, validates
 * the patch against it, applies the patch through the repository and asks the network manager to
 * refresh VPN settings only when the patch changed something. Adapter checks run first and return
 * early, so pool errors appear only once adapters pass. Failures come back as InvalidArguments
 * keyed by property name, and any exception is logged and returned as UnexpectedError rather than
 * thrown.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;
using Runtime.API.Data;
using Runtime.API.Errors;

internal sealed class EditVpnConfigurationHandler(
    FeatureFlags2 featureFlags,
    VpnConfigurationRepository repository,
    INetworkManager networkManager,
    ILogger<EditVpnConfigurationHandler> logger
) : ICommandHandler<EditVpnConfigurationRequest, EditVpnConfigurationResult>
{
    public async Task<EditVpnConfigurationResult> HandleAsync(EditVpnConfigurationRequest command)
    {
        try
        {
            // Loaded before validation because the patch's adapter ids are checked against the
            // stored adapter list, and the same object is then handed to Patch.
            var vpnConfiguration = repository.LoadVpnConfiguration();

            // featureFlags.IncludeOutbound is passed as isIpv4Enabled and decides which adapter
            // rule applies.
            if (!Validate(featureFlags.IncludeOutbound, command.VpnConfiguration, vpnConfiguration, out var errors))
            {
                return new EditVpnConfigurationResult.InvalidArguments(errors);
            }

            // Patch returns whether anything was applied; a false result skips
            // UpdateVPNConfiguration, but the command still reports Succeeded.
            if (repository.Patch(command.VpnConfiguration, vpnConfiguration))
            {
                networkManager.UpdateVPNConfiguration();
            }

            // Task.FromResult wraps an already finished result, so the whole method runs
            // synchronously.
            return await Task.FromResult(new EditVpnConfigurationResult.Succeeded());
        }
        catch (Exception ex)
        {
            logger.LogError(ex, ex.Message);
            return await Task.FromResult(new EditVpnConfigurationResult.UnexpectedError(ex.Message));
        }
    }

    private static bool Validate(bool isIpv4Enabled, VpnConfigurationPatch vpnConfigurationPatch, VpnConfiguration vpnConfiguration,
        out IDictionary<string, string[]> errors)
    {
        errors = new Dictionary<string, string[]>();

        if (!ValidateEnabledAdapters(isIpv4Enabled, vpnConfigurationPatch.EnabledAdapters, vpnConfiguration.Adapters, errors))
            return false;

        return ValidateStaticIpPools(vpnConfigurationPatch, errors);
    }

    /// <summary>
    /// When the flag is on, EnabledAdapters must be present and every id must match the Id of a
    /// stored adapter, while an empty collection passes. When the flag is off, only null is
    /// accepted, so even an empty list fails with NotAllowed.
    /// </summary>
    private static bool ValidateEnabledAdapters(bool isIpv4Enabled, IReadOnlyCollection<Guid>? enabledAdaptersId, IReadOnlyCollection<NetworkInterface> allAdapters,
        IDictionary<string, string[]> errors)
    {
        if (isIpv4Enabled)
        {
            if (enabledAdaptersId == null)
            {
                errors[nameof(VpnConfigurationPatch.EnabledAdapters)] = [ErrorTranslate.Required];
                return false;
            }

            if (enabledAdaptersId.Any(id => !allAdapters.Select(adapter => adapter.Id).Contains(id)))
            {
                errors[nameof(VpnConfigurationPatch.EnabledAdapters)] = [ErrorTranslate.InvalidValue];
                return false;
            }
        }
        else if (enabledAdaptersId != null)
        {
            errors[nameof(VpnConfigurationPatch.EnabledAdapters)] = [ErrorTranslate.NotAllowed];
            return false;
        }

        return true;
    }

    /// <summary>
    /// Pool entries are checked whether or not IsStaticIpPoolEnabled is set, so the
    /// enabled-but-empty error and pool errors can both be filled in one call.
    /// </summary>
    private static bool ValidateStaticIpPools(VpnConfigurationPatch vpnConfiguration, IDictionary<string, string[]> errors)
    {
        var areValid = true;

        if (vpnConfiguration.IsStaticIpPoolEnabled)
        {
            if (vpnConfiguration.VpnStaticIpPools.Count == 0)
            {
                errors[nameof(VpnConfiguration.IsStaticIpPoolEnabled)] = [ErrorTranslate.IpPoolInvalid];

                areValid = false;
            }
        }

        // Messages from every pool and every failed check are collected, so one bad pool can add
        // several lines.
        var errorInPools = new List<string>();
        var hasError = false;
        
        foreach (var poolStaticIp in vpnConfiguration.VpnStaticIpPools)
        {
            if (!IPAddress.TryParse(poolStaticIp.From, out _))
            {
                errorInPools.Add($"Pool from {poolStaticIp.From} is invalid");
                hasError = true;
            }

            if (!IPAddress.TryParse(poolStaticIp.To, out _))
            {
                errorInPools.Add($"Pool to {poolStaticIp.To} is invalid");
                hasError = true;
            }

            if (!IsValidSubnetMask(poolStaticIp.Mask))
            {
                errorInPools.Add($"Pool mask {poolStaticIp.Mask} is invalid");
                hasError = true;
            }

            if (IpAddressUtils.ToIPv4Value(poolStaticIp.From) > IpAddressUtils.ToIPv4Value(poolStaticIp.To))
            {
                errorInPools.Add($"Pool from {poolStaticIp.From} is greater than pool to {poolStaticIp.To}");
                hasError = true;
            }

            // Both ends are tested with the pool's single mask.
            if (!IpAddressUtils.IsSameNetwork(poolStaticIp.From, poolStaticIp.Mask, poolStaticIp.To, poolStaticIp.Mask))
            {
                errorInPools.Add($"Pool {poolStaticIp.From} mask {poolStaticIp.Mask} is not on the same network than pool to {poolStaticIp.To} mask {poolStaticIp.Mask}");
                hasError = true;
            }
        }

        if (hasError)
        {
            errors[nameof(VpnConfiguration.VpnStaticIpPools)] = [.. errorInPools];
            areValid = false;
        }

        return areValid;
    }

    /// <summary>
    /// Validates whether a given IP address string is a valid subnet mask.
    /// </summary>
    /// <param name="mask">The IP address string to validate.</param>
    /// <returns>
    /// <see langword="true"/> if the IP address string is a valid subnet mask; otherwise, <see langword="false"/>.
    /// </returns>
    /// <remarks>
    /// This method ensures that the provided IP address string consists of contiguous binary bits.
    /// It converts the IP address into a byte array and checks if the sequence of bits is contiguous.
    /// </remarks>
    private static bool IsValidSubnetMask(string mask)
    {
        // Any address that TryParse accepts is checked, IPv6 included, since the loop walks
        // however many bytes GetAddressBytes returns.
        if (IPAddress.TryParse(mask, out var ipAddress))
        {
            var bytes = ipAddress.GetAddressBytes();
            // foundOne turns true at the first 0 bit seen; a 1 bit after that breaks contiguity.
            var foundOne = false;

            foreach (var b in bytes)
            {
                for (var i = 7; i >= 0; i--)
                {
                    var bit = (b & (1 << i)) != 0;
                    if (foundOne && bit)
                    {
                        return false;
                    }

                    if (!bit)
                    {
                        foundOne = true;
                    }
                }
            }

            return true;
        }

        return false;
    }
}
