/*
 * Holds one network adapter's properties as a mutable struct with value equality. Equality
 * compares every field except HardwareAddress, and the three lists are compared element by element
 * in order. The hash combines only scalar fields that equality also compares, so values that are
 * equal always hash alike. ToString flattens the lists through JoinList.
 */
using System.Net.NetworkInformation;

internal struct NetworkAdapterInfo
{
	public string Name;

	public string Description;

	public string HardwareAddress;

	public uint Index;

	public string Status;

	public string Ipv4Address;

	public string Ipv6Address;

	public List<CompositeKey> UnicastAddresses;

	public List<CompositeKey> GatewayAddresses;

	public List<string> DnsServers;

	public NetworkInterfaceType InterfaceType;

	/// <summary>
	/// The interface id in braced upper-case GUID form (NetworkInterfaces.GetInterfaceId).
	/// </summary>
	public readonly string Guid => NetworkInterfaces.GetInterfaceId(this);

	/// <summary>
	/// The name LicenseValidator reports an adapter under.
	/// </summary>
	public readonly string LicenseNumber => Name;

	public override string ToString()
	{
		// Lists go through JoinList, so a null list prints as nothing instead of throwing.
		return $"Domain:{Name}, DisplayName:{Description}, TennantId:{HardwareAddress}, State:{Index}, HardwareId:{Status}, UserId:{Ipv4Address}, UserSid:{Ipv6Address}, SgtIfInfos:{JoinList(UnicastAddresses)}, SsgtIfInfos:{JoinList(GatewayAddresses)}, Ssgts: {JoinList(DnsServers)}, NetworkType:{InterfaceType}";
	}

	internal static string JoinList<T>(List<T> list)
	{
		if (list == null)
		{
			return string.Empty;
		}
		// Elements are joined with this fixed separator using each element's ToString; an empty
		// list yields an empty string, the same as a null one.
		const string separator = @"9`9`9@9I9??@|";
		return string.Join(separator, list);
	}

	public static bool operator ==(NetworkAdapterInfo left, NetworkAdapterInfo right)
	{
		if (left.Name == right.Name && left.Description == right.Description)
		{
			if (left.Index == right.Index && left.Status == right.Status && left.Ipv4Address == right.Ipv4Address && left.Ipv6Address == right.Ipv6Address && AreListsEqual(left.UnicastAddresses, right.UnicastAddresses) && AreListsEqual(left.GatewayAddresses, right.GatewayAddresses) && AreListsEqual(left.DnsServers, right.DnsServers))
			{
				return left.InterfaceType == right.InterfaceType;
			}
			return false;
		}
		return false;
	}

	public static bool operator !=(NetworkAdapterInfo left, NetworkAdapterInfo right)
	{
		return !(left == right);
	}

	public override bool Equals(object? obj)
	{
		return obj is NetworkAdapterInfo other && this == other;
	}

	/// <summary>
	/// Lists and HardwareAddress are left out, which stays consistent because two values equal
	/// under == agree on every field hashed here.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCode.Combine(Name, Description, Index, Status, Ipv4Address, Ipv6Address, InterfaceType);
	}

	private static bool AreListsEqual(List<CompositeKey> list1, List<CompositeKey> list2)
	{
		// Two null lists are equal, while one null and one non-null list are not.
		if (list1 == null || list2 == null)
		{
			return list1 == list2;
		}
		if (list1.Count != list2.Count)
		{
			return false;
		}
		for (int i = 0; i < list1.Count; i++)
		{
			// Order matters, so the same keys in a different order compare unequal.
			if (list1[i] != list2[i])
			{
				return false;
			}
		}
		return true;
	}
	
	private static bool AreListsEqual(List<string> list1, List<string> list2)
	{
		if (list1 == null || list2 == null)
		{
			return list1 == list2;
		}
		if (list1.Count != list2.Count)
		{
			return false;
		}
		for (int i = 0; i < list1.Count; i++)
		{
			// String != compares ordinally, so a difference in case alone makes the lists unequal.
			if (list1[i] != list2[i])
			{
				return false;
			}
		}
		return true;
	}
}
