using System.Net;

/// <summary>
/// The first hop of the server connection (the proxy when one is set, else the server host) and,
/// once TryRefresh found it on a local subnet, that adapter's id and the hop's hardware address.
/// Compared by value.
/// </summary>
internal sealed record HostEntry
{
    public HostEntry(string transport, string proxyHost, uint port)
    {
        Address = string.IsNullOrEmpty(proxyHost) ? transport ?? string.Empty : proxyHost;
        Port = port;
    }

    public string Address { get; }

    public uint Port { get; }

    public bool IsValid => !string.IsNullOrEmpty(Address);

    /// <summary>
    /// Id (NetworkInterfaces.GetInterfaceId) of the adapter whose subnet holds Address.
    /// </summary>
    public string ResolvedHost { get; private set; } = string.Empty;

    /// <summary>
    /// Hardware address of Address as "AA-BB-CC-DD-EE-FF".
    /// </summary>
    public string Hash { get; private set; } = string.Empty;

    /// <summary>
    /// Returns true when Address is on one of the adapter's subnets and answered a lookup.
    /// </summary>
    public bool TryRefresh(NetworkAdapterInfo info, IFindIPStrategy strategy)
    {
        if (!IpAddressUtils.IsValidIPv4(Address) || info.UnicastAddresses == null
            || !info.UnicastAddresses.Exists(a => IpAddressUtils.IsSameNetwork(a.Primary, a.Secondary, Address, a.Secondary)))
        {
            return false;
        }
        try
        {
            if (strategy.FindIP(IPAddress.Parse(Address), out _, out byte[] mac) != FindIPResultCode.IPFound)
            {
                return false;
            }
            ResolvedHost = NetworkInterfaces.GetInterfaceId(info);
            Hash = BitConverter.ToString(mac, 0, 6);
            return true;
        }
        catch (Exception ex)
        {
            Serilog.Log.Logger.Debug(ex, "Host lookup failed");
            return false;
        }
    }
}
