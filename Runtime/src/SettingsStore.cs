using System.Collections.Generic;
using System.Linq;

/// <summary>
/// VPN settings kept in AppConfiguration: the adapters enabled for VPN, the static IP pool switch
/// and the static IP pools ("from,to,mask" entries separated by ';').
/// </summary>
internal sealed class SettingsStore
{
    private const string AdaptersKey = "VpnEnabledAdapters";
    private const string PoolsKey = "VpnStaticIpPools";
    private static readonly SettingsStore instance = new();

    public static SettingsStore Instance() => instance;

    /// <summary>
    /// A static pool: Label is the first address, Location the last, Token the netmask.
    /// </summary>
    public sealed record Entry(string Label, string Location, string Token);

    /// <summary>
    /// Ids (NetworkInterfaces.GetInterfaceId form) of the adapters enabled for VPN.
    /// </summary>
    public List<string> GetSearchPaths() =>
        AppConfiguration.GetInstance().GetStringSetting(AdaptersKey, string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries).ToList();

    public void SaveGuidList(IEnumerable<Guid> adapters) =>
        Save(AdaptersKey, string.Join(';', adapters.Select(a => a.ToString("B").ToUpperInvariant())));

    public bool IsFlagEnabled() => AppConfiguration.GetInstance().GetIntSetting(ObfuscatedStrings.GetString(1865665005), 0) == 1;

    public void SetFlag(bool enabled) => Save(ObfuscatedStrings.GetString(1865665005), enabled ? "1" : "0");

    public List<Entry> GetEntries() =>
        AppConfiguration.GetInstance().GetStringSetting(PoolsKey, string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries)
            .Select(e => e.Split(','))
            .Where(p => p.Length == 3)
            .Select(p => new Entry(p[0], p[1], p[2]))
            .ToList();

    public void SaveEntries(IEnumerable<Entry> entries) =>
        Save(PoolsKey, string.Join(';', entries.Select(e => $"{e.Label},{e.Location},{e.Token}")));

    private static void Save(string key, string value)
    {
        AppConfiguration.GetInstance().SetStringSetting(key, value);
        AppConfiguration.GetInstance().SaveSettings();
    }
}
