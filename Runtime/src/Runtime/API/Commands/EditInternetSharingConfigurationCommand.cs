/*
 * Applies an edit to the internet sharing settings: it loads the stored configuration, validates
 * the patch against it, then writes the enabled adapters and the MAC allow list through the
 * repository. Each repository patch returns a flag, and only a true flag triggers its network
 * action: LAN discovery for adapters, or an internet sharing update for the allow list. Bad input
 * returns InvalidArguments with per-field messages, and any exception is logged and returned as
 * UnexpectedError with its message.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditInternetSharingConfigurationCommand(
    InternetSharingConfigurationRepository internetSharingConfigurationRepository,
    INetworkManager networkManager,
    ILogger<EditInternetSharingConfigurationCommand> logger
) : ICommandHandler<EditInternetSharingConfigurationRequest, EditInternetSharingConfigurationResult>
{
    public async Task<EditInternetSharingConfigurationResult> HandleAsync(
        EditInternetSharingConfigurationRequest request)
    {
        try
        {
            // The current configuration is needed so the validator can check that every requested
            // adapter Id is among the adapters it lists.
            var internetSharingConfiguration = internetSharingConfigurationRepository.LoadInternetSharingConfiguration();

            var valid = EditInternetSharingConfigurationCommand.Validate(request.InternetSharingConfigurationPatch,
                internetSharingConfiguration, out var errors);
            // Validation runs before either patch, so a rejected request leaves the stored
            // configuration untouched.
            if (!valid) return new EditInternetSharingConfigurationResult.InvalidArguments(errors);

            var updatedEnabledAdapters =
                internetSharingConfigurationRepository.PatchEnabledAdapters(request.InternetSharingConfigurationPatch
                    .EnabledAdapters);
            var updatedMacAddressAllowList = internetSharingConfigurationRepository.PatchMacAddressAllowList(
                request.InternetSharingConfigurationPatch.UseMacAddressAllowList,
                request.InternetSharingConfigurationPatch.AllowedMacAddresses);

            if (updatedEnabledAdapters) networkManager.ForceLanDiscovery();
            if (updatedMacAddressAllowList) networkManager.UpdateInternetSharing();

            return await Task.FromResult(new EditInternetSharingConfigurationResult.Succeeded());
        }
        catch (Exception e)
        {
            logger.LogError(e, e.Message);
            return await Task.FromResult(
                new EditInternetSharingConfigurationResult.UnexpectedError(e.Message)
            );
        }
    }

    /// <summary>
    /// A null list ends validation at once with a single error, because later checks enumerate both
    /// lists. Past that point every check runs and collects its failure, keyed by the patch
    /// property name.
    /// </summary>
    private static bool Validate(InternetSharingConfigurationPatch internetSharingConfigurationPatch,
        InternetSharingConfiguration internetSharingConfiguration,
        out IDictionary<string, string[]> dictionary)
    {
        dictionary = new Dictionary<string, string[]>();

        if (internetSharingConfigurationPatch.EnabledAdapters == null)
        {
            dictionary[nameof(internetSharingConfigurationPatch.EnabledAdapters)] = ["Must not be null."];
            return false;
        }

        if (internetSharingConfigurationPatch.AllowedMacAddresses == null)
        {
            dictionary[nameof(internetSharingConfigurationPatch.AllowedMacAddresses)] = ["Must not be null."];
            return false;
        }

        var valid = true;

        // Every requested Id must appear among the loaded configuration's adapters, and an empty
        // EnabledAdapters list passes.
        if (internetSharingConfigurationPatch.EnabledAdapters.Any(guid =>
                !internetSharingConfiguration.Adapters.Select(e => e.Id)
                    .Contains(guid)))
        {
            dictionary[nameof(internetSharingConfigurationPatch.EnabledAdapters)] = [
                "Must only contain existing Ids, check that all adapters are currently connected to this appliance."
            ];
            valid = false;
        }


        if (internetSharingConfigurationPatch.UseMacAddressAllowList &&
            internetSharingConfigurationPatch.AllowedMacAddresses.Count == 0)
        {
            dictionary[nameof(internetSharingConfigurationPatch.UseMacAddressAllowList)] = [
                "Cannot use an allow list without providing at least one MAC address."
            ];
            valid = false;
        }

        var errors = new List<string>();
        var errorDetected = false;
        // This is a deferred query that is enumerated only in the duplicate check below, so each
        // address is normalized once there and once in the loop.
        var normalizedMacAddresses =
            internetSharingConfigurationPatch.AllowedMacAddresses.Select(LicenseValidator.NormalizeMacAddress);

        foreach (var internetSharingConfigurationPatchAllowedMacAddress in
                 internetSharingConfigurationPatch.AllowedMacAddresses)
        {
            // An address whose normalization yields null or empty is reported as not normalized,
            // with one message per such address.
            if (!string.IsNullOrEmpty(
                    LicenseValidator.NormalizeMacAddress(internetSharingConfigurationPatchAllowedMacAddress))) continue;
            errors.Add(internetSharingConfigurationPatchAllowedMacAddress + " is not normalized");
            errorDetected = true;
        }

        // Duplicates are judged on normalized values, skipping empty ones already reported above.
        // For example, with three entries where two normalize to the same string, one group has
        // count 2 and the duplicate message is added once.
        if (normalizedMacAddresses
            .GroupBy(e => e)
            .Where(e => !string.IsNullOrEmpty(e.Key))
            .Any(e => e.Count() > 1))
        {
            errors.Add("List contains duplicates");
            errorDetected = true;
        }

        if (errorDetected)
        {
            dictionary[nameof(internetSharingConfigurationPatch.AllowedMacAddresses)] = errors.ToArray();
            valid = false;
        }

        return valid;
    }
}
