using System.Collections.Concurrent;
using System.Runtime.Versioning;

/// <summary>
/// Snapshot of adapters keyed by interface id, split into enabled (selected) and disabled (other)
/// entries; Equals and GetHashCode compare contents, so two builds from the same adapters match.
/// </summary>
internal sealed class InterfaceCache
{
   private readonly ConcurrentDictionary<string, FilterSpec> entries = new(); //Key: interface id

   public IReadOnlyList<FilterSpec> GetEntries()
   {
      // Copies the values into an array so callers see a fixed snapshot while entries changes.
      return new ReadOnlyArrayList<FilterSpec>(entries.Values.ToArray());
   }

   public IEnumerable<string> GetAddressTexts()
   {
      return GetInactiveAddresses().Select(static address => address.ToString());
   }

   public IEnumerable<string> GetRawAddressTexts()
   {
      return GetActiveAddresses().Select(static address => address.ToString());
   }

   public IEnumerable<uint> GetAddressIds()
   {
      return GetActiveAddresses().Select(static address =>
      {
         var id = IpAddressUtils.ToIPv4Value(address.Primary);

         return id;
      });
   }

   public IReadOnlyList<string> GetAddressKeys()
   {
      return GetActiveAddresses().Select(static address => address.Primary)
                  .ToList();
   }

   public IReadOnlyList<string> GetAddressLabels()
   {
      return GetActiveAddresses().Select(static address => address.Secondary)
                  .ToList();
   }

   public IReadOnlyDictionary<string, IReadOnlyList<CompositeKey>> GetInactiveGroups()
   {
      // ToDictionary throws on duplicate labels, so two adapters with the same display name in one
      // group make this fail.
      return entries.Values.Where(static entry => !entry.GetEnabled())
                .ToDictionary(static entry => entry.GetLabel(), static entry => entry.GetItems());
   }

   public IReadOnlyDictionary<string, IReadOnlyList<CompositeKey>> GetActiveGroups()
   {
      return entries.Values.Where(static entry => entry.GetEnabled())
                .ToDictionary(static entry => entry.GetLabel(), static entry => entry.GetItems());
   }

   private IEnumerable<CompositeKey> GetInactiveAddresses()
   {
      return entries.Values.Where(static entry => !entry.GetEnabled())
                .SelectMany(static entry => entry.GetItems());
   }

   private IEnumerable<CompositeKey> GetActiveAddresses()
   {
      return entries.Values.Where(static entry => entry.GetEnabled())
                .SelectMany(static entry => entry.GetItems());
   }

   public static InterfaceCache Build(IReadOnlyList<NetworkAdapterInfo> adapters)
   {
      InterfaceCache cache = new();
      // Selected ids are read once per build, so every adapter is checked against the same list.
      List<string> selectedIds = SettingsStore.Instance().GetSearchPaths();
      foreach (NetworkAdapterInfo adapter in adapters)
         cache.AddInterface(adapter, selectedIds);

      return cache;
   }

   public void CopyFrom(InterfaceCache other)
   {
      // Entries are cleared before copying, so this becomes a replacement and not a merge; readers
      // running meanwhile may see a partial set.
      entries.Clear();
      foreach (KeyValuePair<string, FilterSpec> pair in other.entries)
      {
         entries.TryAdd(pair.Key, pair.Value);
      }
   }

   private void AddInterface(NetworkAdapterInfo adapter, List<string> selectedIds)
   {
      string interfaceId = NetworkInterfaces.GetInterfaceId(adapter);
      bool isSelected = selectedIds.Contains(interfaceId);
      // The Wi-Fi skip runs before the selected check, so on Windows a wireless adapter is dropped
      // even when its id is in the selected list.
      if (OperatingSystem.IsWindows() && adapter.InterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211)
         return;

      if (isSelected)
      {
         AddSelectedInterface(interfaceId, adapter);
         return;
      }

      AddOtherInterface(interfaceId, adapter);
   }

   private void AddSelectedInterface(string interfaceId, NetworkAdapterInfo adapter)
   {
      // A selected adapter takes its addresses from the interface found by name when one exists,
      // falling back to an empty list if that interface has none.
      List<CompositeKey> source = !NetworkInterfaces.ContainsInterfaceNamed(adapter.Name) ? adapter.UnicastAddresses : NetworkInterfaces.FindInterfaceByName(adapter.Name).UnicastAddresses ?? new List<CompositeKey>();
      List<CompositeKey> candidates = source;
      // Only entries whose Primary passes the IPv4 check are kept; an adapter with none still gets
      // an entry with an empty list.
      List<CompositeKey> addresses = candidates.Where(static address => IpAddressUtils.IsValidIPv4(address.Primary))
                        .ToList();

      entries[interfaceId] = new FilterSpec(adapter, true, addresses, PlatformHelpers.ToDisplayName(adapter));
   }

   private void AddOtherInterface(string interfaceId, NetworkAdapterInfo adapter)
   {
      // The Linux suffix filter applies only to unselected adapters, so a selected suffixed
      // interface is still kept.
      if (OperatingSystem.IsLinux() && HasIgnoredSuffix(adapter))
         return;

      List<CompositeKey> addresses = adapter.UnicastAddresses.Where(static address => IpAddressUtils.IsValidIPv4(address.Primary))
                        .ToList();

      entries[interfaceId] = new FilterSpec(adapter, false, addresses, PlatformHelpers.ToDisplayName(adapter));
   }

   [SupportedOSPlatform("linux")]
   private static bool HasIgnoredSuffix(NetworkAdapterInfo adapter)
   {
      if (!NetworkInterfaces.HasPrimarySuffix(adapter.Name))
         return NetworkInterfaces.HasSecondarySuffix(adapter.Name);

      return true;
   }

   public override bool Equals(object? obj)
   {
      InterfaceCache? other = obj as InterfaceCache;
      if (other == null || entries.Count != other.entries.Count)
         return false;

      foreach (KeyValuePair<string, FilterSpec> pair in entries)
      {
         if (!other.entries.TryGetValue(pair.Key, out FilterSpec? otherEntry) || !pair.Value.Equals(otherEntry))
            return false;
      }

      return true;
   }

   public override int GetHashCode()
   {
      int hash = 0;
      foreach (KeyValuePair<string, FilterSpec> pair in entries)
      {
         // XOR of per-pair hashes does not depend on enumeration order, matching Equals, which
         // compares by key.
         hash ^= HashCode.Combine(pair.Key, pair.Value);
      }

      return hash;
   }
}
