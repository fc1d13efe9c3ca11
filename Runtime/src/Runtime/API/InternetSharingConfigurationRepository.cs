/*
 * Reads and updates the internet-sharing settings held by the ConnectionSettings3 singleton: which
 * host network adapters are enabled, and whether a MAC address allow list restricts access.
 * LoadInternetSharingConfiguration enumerates and filters host interfaces, then marks each one
 * enabled when its id appears in the stored path list. The Patch methods compare the requested
 * values with the stored ones and write only when they differ, returning whether anything changed.
 */
#pragma warning disable SA1403

using System.Net;
using System.Net.NetworkInformation;
using Runtime.API.Data;

namespace Runtime.API
{
	public class InternetSharingConfigurationRepository
	{
		public InternetSharingConfiguration LoadInternetSharingConfiguration()
		{
			var nicOnHost = GetEnumeratedInternetNetworkInterfaces();
			var enabledNics = ConnectionSettings3.GetInstance().GetPathList();
			var networkInterfaces = new List<API.Data.NetworkInterface>();

			foreach (var nic in nicOnHost)
			{
				// The same id string is parsed into the Guid exposed to callers and is also
				// matched, as returned, against the stored list.
				var guid = NetworkInterfaces.GetInterfaceId(nic);
				var networkInterface = new API.Data.NetworkInterface(Guid.Parse(guid), nic.Description, enabledNics.Contains(guid));

				networkInterfaces.Add(networkInterface);
			}

			var macAddressPolicy = ConnectionSettings3.GetInstance().GetAccessMode();
			// Only Custom access mode turns the allow list on; every other mode reads as off.
			var useMacAddressAllowList = macAddressPolicy == ConnectionSettings3.AccessMode.Custom;
			var allowedMacAddresses = ConnectionSettings3.GetInstance().GetIgnoredList();
			var internetSharingConfiguration = new InternetSharingConfiguration(networkInterfaces, useMacAddressAllowList, allowedMacAddresses);

			return internetSharingConfiguration;
		}

		public bool PatchEnabledAdapters(IReadOnlyCollection<Guid> enabledAdapters)
		{
			// Guids are formatted in braced, upper-case form ("B" format, then ToUpper) before
			// being compared with and saved to the stored list.
			var adapterId = enabledAdapters.Select(e => e.ToString("B").ToUpper());
			var currentlyEnabledAdapters = ConnectionSettings3.GetInstance().GetPathList();

			// When the stored and requested sets already match, nothing is saved, and false tells
			// the caller that no change was made.
			var achievedIdempotence = CollectionsComparer(currentlyEnabledAdapters, adapterId);
			if (achievedIdempotence)
				return false;

			SaveEnabledAdapters(adapterId);

			return true;
		}

		public bool PatchMacAddressAllowList(bool useMacAddressAllowList, IReadOnlyCollection<string> allowedMacAddresses)
		{
			// Both edits are evaluated before the OR, so the access mode is still updated when the
			// address list has already changed.
			var updatedAddresses = this.EditAllowedMacAddresses(allowedMacAddresses);
			var updatedMacAddresses = this.EditUseMacAddressAllowList(useMacAddressAllowList);

			return updatedAddresses || updatedMacAddresses;
		}

		private bool EditAllowedMacAddresses(IReadOnlyCollection<string> updatedAllowedMacAddresses)
		{
			var currentAllowedMacAddresses = ConnectionSettings3.GetInstance().GetIgnoredList();
			var achievedIdempotency = CollectionsComparer(currentAllowedMacAddresses, updatedAllowedMacAddresses);

			if (achievedIdempotency)
				return false;

			ConnectionSettings3.GetInstance().SaveIgnoredList(updatedAllowedMacAddresses.Select(LicenseValidator.NormalizeMacAddress).ToList());

			return true;
		}

		private bool EditUseMacAddressAllowList(bool useMacAddressAllowList)
		{
			var currentRemoteAccessPolicy = ConnectionSettings3.GetInstance().GetAccessMode();

			// Turning the list on counts as a change only from Any or Undefined, and turning it
			// off only from Custom. Any other combination leaves the mode untouched and returns
			// false.
			if ((currentRemoteAccessPolicy == ConnectionSettings3.AccessMode.Any || currentRemoteAccessPolicy == ConnectionSettings3.AccessMode.Undefined) && useMacAddressAllowList)
			{
				ConnectionSettings3.GetInstance().SaveAccessMode(ConnectionSettings3.AccessMode.Custom);
				return true;
			}

			if (currentRemoteAccessPolicy == ConnectionSettings3.AccessMode.Custom && !useMacAddressAllowList)
			{
				ConnectionSettings3.GetInstance().SaveAccessMode(ConnectionSettings3.AccessMode.Any);
				return true;
			}

			return false;
		}

		private List<NetworkAdapterInfo> GetEnumeratedInternetNetworkInterfaces()
		{
			var internetNetworkInterfaces = new List<NetworkAdapterInfo>();
			var networkInterfaces = NetworkInterfaces.GetPlatformInterfaces();

			foreach (var networkInterface in networkInterfaces)
			{
				// An interface is kept only when it has no gateway and is not virtual. Interfaces
				// with a gateway, and virtual ones, are skipped.
				var propertyIsNotAdapter = networkInterface.GatewayAddresses.Count == 0 &&
											!NetworkInterfaces.IsVirtualInterface(networkInterface);
				if (!propertyIsNotAdapter)
					continue;

				// The setting defaults to 1. None and Undefined skip local-address filtering. Any
				// other value drops interfaces whose unicast network contains the configured
				// IP4_ADDRESS.
				switch ((ConnectionSettings2)AppConfiguration.GetInstance().GetIntSetting("IncludeNetworkInterfaceLocalAddresses", 1))
				{
					case ConnectionSettings2.None:
						break;

					case ConnectionSettings2.Undefined:
						break;

					default:
					{ // Ignore local connections here

						var IP4Environment = AppConfiguration.GetInstance().GetStringSetting("IP4_ADDRESS", string.Empty);

						var IsValid = IpAddressUtils.IsValidIPv4(IP4Environment);

						// A value that is not a literal IPv4 address is resolved as a host name. A
						// failed resolution yields an empty string, which fails validation and
						// keeps the interface.
						if (!IsValid)
						{
							var IPAddress = AddressResolver.ResolveAddress(IP4Environment);
							IP4Environment = IPAddress == null ? string.Empty : IPAddress.ToString();

							IsValid = IpAddressUtils.IsValidIPv4(IP4Environment);
						}

						if (IsValid && LocalAddressWithinList(IP4Environment, networkInterface.UnicastAddresses))
							continue;
					}
					break;
				}

				internetNetworkInterfaces.Add(networkInterface);
			}

			return internetNetworkInterfaces;
		}

		private bool LocalAddressWithinList(string LocalAddress, List<CompositeKey> IpInfos)
		{
			// Returns true on the first unicast entry whose network contains the address, passing
			// that entry's Secondary for both sides of the comparison. An empty list returns
			// false.
			foreach (var IpInfo in IpInfos)
			{
				if (!IpAddressUtils.IsSameNetwork(IpInfo.Primary, IpInfo.Secondary, LocalAddress, IpInfo.Secondary))
					continue;

				return true;
			}

			return false;
		}

		private static void SaveEnabledAdapters(IEnumerable<string> adapters) =>
			ConnectionSettings3.GetInstance().SavePathList(adapters);

		/// <summary>
		/// Tests set equality, ignoring order and duplicates: every cfg item must be in reg, and
		/// every reg item in cfg. For example, [A, B, B] and [B, A] compare equal. Each check uses
		/// Contains, so the cost grows with the product of the two sizes.
		/// </summary>
		private static bool CollectionsComparer<T>(IEnumerable<T> reg, IEnumerable<T> cfg)
		{
			foreach (var guidRegistry in cfg)
			{
				if (reg.Contains(guidRegistry)) continue;
				return false;
			}

			foreach (var adapterGuid in reg)
			{
				if (cfg.Contains(adapterGuid)) continue;
				return false;
			}

			return true;
		}
	}
}
