/*
 * Reads and writes VPN settings through shared singletons. LoadVpnConfiguration gathers the
 * platform network interfaces, an integer app setting and the stored static IP pool entries into
 * one VpnConfiguration. Patch compares a patch against a configuration loaded earlier and writes
 * only the sections that differ. Lists are compared by membership, not order, so reordering alone
 * triggers no write.
 */
using Runtime.API.Data;

namespace Runtime.API;

/// <summary>
/// This class is responsible for persisting and loading runtime settings.
/// </summary>
public class VpnConfigurationRepository
{
    /// <summary>
    /// Loads the configuration.
    /// </summary>
    public VpnConfiguration LoadVpnConfiguration()
    {
        var networkConnections = InterfaceCache.Build(NetworkInterfaces.GetPlatformInterfaces()).GetEntries();
        // The setting defaults to 0 when absent, and only the value 1 turns the flag on.
        var useVpnWhenHasInternet =
            AppConfiguration.GetInstance().GetIntSetting(ObfuscatedStrings.GetString(1865665005), 0) == 1;
        var vpnStaticIpPools = SettingsStore.Instance().GetEntries();

        // Each interface's Guid string goes through Guid.Parse, which throws on a malformed value
        // and aborts the whole load.
        return new VpnConfiguration(
            networkConnections.Select(e => new NetworkInterface(Guid.Parse(e.GetBaseValue().Guid), e.GetLabel(), e.GetEnabled())).ToArray(),
            useVpnWhenHasInternet,
            vpnStaticIpPools.Select(e => new VpnStaticIpPool(e.Label, e.Location, e.Token)).ToArray());
    }

    /// <summary>
    /// Patch the configuration.
    /// </summary>
    /// <returns>True if any field needed updating, false if nothing needed updating.</returns>
    public bool Patch(VpnConfigurationPatch editableVpnConfiguration, VpnConfiguration oldConfiguration)
    {
        var requiresUpdate = false;

        // A null adapter list means leave adapters unchanged. Otherwise it is compared only with
        // the ids of currently enabled adapters.
        if (editableVpnConfiguration.EnabledAdapters != null
            && !ListEquals(editableVpnConfiguration.EnabledAdapters,
                oldConfiguration.Adapters.Where(e => e.IsEnabled).Select(e => e.Id)))
        {
            SettingsStore.Instance().SaveGuidList(editableVpnConfiguration.EnabledAdapters);
            requiresUpdate = true;
        }

        if (editableVpnConfiguration.IsStaticIpPoolEnabled != oldConfiguration.IsStaticIpPoolEnabled)
        {
            SettingsStore.Instance().SetFlag(editableVpnConfiguration.IsStaticIpPoolEnabled);
            requiresUpdate = true;
        }

        // Pools are compared as whole entries, and any difference rewrites the full stored list.
        if (!ListEquals(editableVpnConfiguration.VpnStaticIpPools, oldConfiguration.VpnStaticIpPools))
        {
            SettingsStore.Instance().SaveEntries(editableVpnConfiguration.VpnStaticIpPools.Select(e =>
                new SettingsStore.Entry(e.From, e.To, e.Mask)));
            requiresUpdate = true;
        }

        return requiresUpdate;
    }

    /// <summary>
    /// Returns true if the content of two enumerables are the same, in any order.
    /// </summary>
    private static bool ListEquals<T>(IEnumerable<T> e, IEnumerable<T> y)
    {
        // Each side is checked for membership in the other, so duplicates are ignored: [a, a, b]
        // equals [a, b]. The cost grows with the product of the two lengths.
        foreach (var enumerable in y)
        {
            if (!e.Contains(enumerable))
                return false;
        }

        foreach (var enumerable in e)
        {
            if (!y.Contains(enumerable))
                return false;
        }

        return true;
    }
}
