using System.Collections.Generic;
using System.Linq;
using System.Net;

/// <summary>
/// State of one adapter as IpSupervisor sees it: the adapter, whether it is up with an IPv4
/// address, whether it has a gateway, and whether a gateway answered an ARP lookup.
/// </summary>
internal sealed class LicenseState : IEquatable<LicenseState>
{
    public NetworkAdapterInfo Info;
    private int reachableGateways;

    /// <summary>
    /// Looks up every IPv4 gateway of the adapter; a failing lookup counts as unreachable.
    /// </summary>
    public void LookupAll(IFindIPStrategy strategy)
    {
        reachableGateways = 0;
        foreach (CompositeKey gateway in Info.GatewayAddresses ?? new List<CompositeKey>())
        {
            try
            {
                if (IpAddressUtils.IsValidIPv4(gateway.Primary) && strategy.FindIP(IPAddress.Parse(gateway.Primary), out _, out _) == FindIPResultCode.IPFound)
                {
                    reachableGateways++;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Logger.Debug(ex, "Gateway lookup failed");
            }
        }
    }

    /// <summary>
    /// True for an adapter without a gateway (a local segment only).
    /// </summary>
    public bool IsSupported() => Info.GatewayAddresses == null || Info.GatewayAddresses.Count == 0;

    /// <summary>
    /// True when the adapter is up and has an IPv4 address.
    /// </summary>
    public bool HasValidLicense() =>
        Info.Status == nameof(System.Net.NetworkInformation.OperationalStatus.Up)
        && (Info.UnicastAddresses?.Any(a => IpAddressUtils.IsValidIPv4(a.Primary)) ?? false);

    /// <summary>
    /// True when one of the adapter's gateways answered.
    /// </summary>
    public bool AnyValidEntry() => reachableGateways > 0;

    public bool Equals(LicenseState? other) =>
        other != null && Info == other.Info && reachableGateways == other.reachableGateways;

    public override bool Equals(object? obj) => Equals(obj as LicenseState);

    public override int GetHashCode() => HashCode.Combine(Info.Name, reachableGateways);
}
