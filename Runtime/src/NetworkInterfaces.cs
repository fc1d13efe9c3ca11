using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Enumerates the host's network adapters as NetworkAdapterInfo and gives each a stable id: the
/// braced upper-case GUID of its name (a name that already is a GUID keeps that GUID).
/// </summary>
internal static class NetworkInterfaces
{
    public static List<NetworkAdapterInfo> GetPlatformInterfaces()
    {
        var result = new List<NetworkAdapterInfo>();
        foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                continue;
            }
            IPInterfaceProperties properties = nic.GetIPProperties();
            var unicast = properties.UnicastAddresses.Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => new CompositeKey(a.Address.ToString(), a.IPv4Mask.ToString())).ToList();
            result.Add(new NetworkAdapterInfo
            {
                Name = nic.Name,
                Description = nic.Description,
                HardwareAddress = nic.GetPhysicalAddress().ToString(),
                Index = nic.Supports(NetworkInterfaceComponent.IPv4) ? (uint)properties.GetIPv4Properties().Index : 0,
                Status = nic.OperationalStatus.ToString(),
                Ipv4Address = unicast.FirstOrDefault()?.Primary ?? string.Empty,
                Ipv6Address = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6)?.Address.ToString() ?? string.Empty,
                UnicastAddresses = unicast,
                GatewayAddresses = properties.GatewayAddresses.Where(g => g.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Select(g => new CompositeKey(g.Address.ToString(), string.Empty)).ToList(),
                DnsServers = properties.DnsAddresses.Select(d => d.ToString()).ToList(),
                InterfaceType = nic.NetworkInterfaceType,
            });
        }
        return result;
    }

    public static string GetInterfaceId(NetworkAdapterInfo adapter) => ToGuidString(adapter.Name);

    public static string ToGuidString(string name)
    {
        if (!Guid.TryParse(name, out Guid id))
        {
            id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name ?? string.Empty)));
        }
        return id.ToString("B").ToUpperInvariant();
    }

    public static bool ContainsInterfaceNamed(string name) => GetPlatformInterfaces().Any(a => a.Name == name);

    public static NetworkAdapterInfo FindInterfaceByName(string name) => GetPlatformInterfaces().FirstOrDefault(a => a.Name == name);

    /// <summary>
    /// The service's own VPN devices (TunDevice) end in these names.
    /// </summary>
    public static bool HasPrimarySuffix(string name) => name.EndsWith(DeviceNames.Primary, StringComparison.Ordinal);

    public static bool HasSecondarySuffix(string name) => name.EndsWith(DeviceNames.Secondary, StringComparison.Ordinal);

    public static bool IsVirtualInterface(NetworkAdapterInfo adapter) =>
        adapter.InterfaceType is NetworkInterfaceType.Tunnel or NetworkInterfaceType.Loopback
        || HasPrimarySuffix(adapter.Name) || HasSecondarySuffix(adapter.Name);
}

internal static class PlatformHelpers
{
    /// <summary>
    /// The name shown for an adapter: its interface name, or the description when the name is empty.
    /// </summary>
    public static string ToDisplayName(NetworkAdapterInfo adapter) =>
        string.IsNullOrEmpty(adapter.Name) ? adapter.Description : adapter.Name;
}
