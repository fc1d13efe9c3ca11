/*
 * Immutable data shapes for connection settings. The read models InternetSharingConfiguration and
 * VpnConfiguration carry full NetworkInterface entries, while the matching Patch types name
 * adapters only by Guid, so a caller building a patch supplies identifiers rather than display
 * names or enabled flags. Each type stores its constructor arguments in readonly fields and
 * exposes them through getters, with no checks on null or empty input. VpnStaticIpPool is the one
 * type with value equality, so pools can be compared or deduplicated by content. The local
 * connection patch adds a password that its read model does not expose.
 */
using System.Text.Json.Serialization;
using FluentValidation;

namespace Runtime.API.Data;

public class InternetSharingConfiguration
{
   private readonly IReadOnlyCollection<NetworkInterface> _adapters;
   private readonly bool _useMacAddressAllowList;
   private readonly IReadOnlyCollection<string> _allowedMacAddresses;

   public InternetSharingConfiguration(
      IReadOnlyCollection<NetworkInterface> adapters,
      bool useMacAddressAllowList,
      IReadOnlyCollection<string> allowedMacAddresses)
   {
      _adapters = adapters;
      _useMacAddressAllowList = useMacAddressAllowList;
      _allowedMacAddresses = allowedMacAddresses;
   }

   public IReadOnlyCollection<NetworkInterface> Adapters => _adapters;

   public bool UseMacAddressAllowList => _useMacAddressAllowList;

   public IReadOnlyCollection<string> AllowedMacAddresses => _allowedMacAddresses;
}

/// <summary>
/// Shares the adapter list shape with InternetSharingConfiguration; the static pools are kept even
/// when IsStaticIpPoolEnabled is false, since nothing here ties the two together.
/// </summary>
public class VpnConfiguration
{
   private readonly IReadOnlyCollection<NetworkInterface> _adapters;
   private readonly bool _isStaticIpPoolEnabled;
   private readonly IReadOnlyCollection<VpnStaticIpPool> _vpnStaticIpPools;

   public VpnConfiguration(
      IReadOnlyCollection<NetworkInterface> adapters,
      bool isStaticIpPoolEnabled,
      IReadOnlyCollection<VpnStaticIpPool> vpnStaticIpPools)
   {
      _adapters = adapters;
      _isStaticIpPoolEnabled = isStaticIpPoolEnabled;
      _vpnStaticIpPools = vpnStaticIpPools;
   }

   public IReadOnlyCollection<NetworkInterface> Adapters => _adapters;

   public bool IsStaticIpPoolEnabled => _isStaticIpPoolEnabled;

   public IReadOnlyCollection<VpnStaticIpPool> VpnStaticIpPools => _vpnStaticIpPools;
}

/// <summary>
/// EnabledAdapters lists Guids, the same type as NetworkInterface.Id, rather than whole interfaces;
/// nothing here confirms that the Guids exist or are distinct.
/// </summary>
public class InternetSharingConfigurationPatch
{
   private readonly IReadOnlyCollection<Guid> _enabledAdapters;
   private readonly bool _useMacAddressAllowList;
   private readonly IReadOnlyCollection<string> _allowedMacAddresses;

   public InternetSharingConfigurationPatch(
      IReadOnlyCollection<Guid> enabledAdapters,
      bool useMacAddressAllowList,
      IReadOnlyCollection<string> allowedMacAddresses)
   {
      _enabledAdapters = enabledAdapters;
      _useMacAddressAllowList = useMacAddressAllowList;
      _allowedMacAddresses = allowedMacAddresses;
   }

   public IReadOnlyCollection<Guid> EnabledAdapters => _enabledAdapters;

   public bool UseMacAddressAllowList => _useMacAddressAllowList;

   public IReadOnlyCollection<string> AllowedMacAddresses => _allowedMacAddresses;
}

public class VpnConfigurationPatch
{
   private readonly IReadOnlyCollection<Guid> _enabledAdapters;
   private readonly bool _isStaticIpPoolEnabled;
   private readonly IReadOnlyCollection<VpnStaticIpPool> _vpnStaticIpPools;

   public VpnConfigurationPatch(
      IReadOnlyCollection<Guid> enabledAdapters,
      bool isStaticIpPoolEnabled,
      IReadOnlyCollection<VpnStaticIpPool> vpnStaticIpPools)
   {
      _enabledAdapters = enabledAdapters;
      _isStaticIpPoolEnabled = isStaticIpPoolEnabled;
      _vpnStaticIpPools = vpnStaticIpPools;
   }

   public IReadOnlyCollection<Guid> EnabledAdapters => _enabledAdapters;

   public bool IsStaticIpPoolEnabled => _isStaticIpPoolEnabled;

   public IReadOnlyCollection<VpnStaticIpPool> VpnStaticIpPools => _vpnStaticIpPools;
}

public class VpnStaticIpPool
{
   private readonly string _from;
   private readonly string _to;
   private readonly string _mask;

   public VpnStaticIpPool(string from, string to, string mask)
   {
      _from = from;
      _to = to;
      _mask = mask;
   }

   public string From => _from;

   public string To => _to;

   public string Mask => _mask;

   public override bool Equals(object? obj)
   {
      VpnStaticIpPool? other = obj as VpnStaticIpPool;
      if (other == null)
      {
         return false;
      }

      return From == other.From && To == other.To && Mask == other.Mask;
   }

   /// <summary>
   /// Combines exactly the three properties Equals compares, so equal pools hash alike, which
   /// HashSet or Dictionary lookups depend on.
   /// </summary>
   public override int GetHashCode()
   {
      return HashCode.Combine(From, To, Mask);
   }
}

public class LocalConnectionConfiguration
{
   private readonly bool _isEnabled;

   public LocalConnectionConfiguration(bool isEnabled)
   {
      _isEnabled = isEnabled;
   }

   public bool IsEnabled => _isEnabled;
}

public class LocalConnectionConfigurationPatch
{
   private readonly bool _isEnabled;
   private readonly string _password;

   public LocalConnectionConfigurationPatch(bool isEnabled, string password)
   {
      _isEnabled = isEnabled;
      _password = password;
   }

   public bool IsEnabled => _isEnabled;

   public string Password => _password;
}

public class NetworkInterface
{
   private readonly Guid _id;
   private readonly string _displayName;
   private readonly bool _isEnabled;

   public NetworkInterface(Guid id, string displayName, bool isEnabled)
   {
      _id = id;
      _displayName = displayName;
      _isEnabled = isEnabled;
   }

   public Guid Id => _id;

   public string DisplayName => _displayName;

   public bool IsEnabled => _isEnabled;
}
