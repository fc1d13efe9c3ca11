using System.Net;
using Runtime;

/// <summary>
/// Keeps one free virtual IP per active adapter address (IpSupervisor's reserved arrays): an
/// address of the adapter's subnet that no host answers on and no supervisor session holds.
/// </summary>
internal sealed class IpAddressAllocator
{
    // Candidates tried per call, from the top of the subnet down.
    private const int MaxCandidates = 254;

    private readonly InterfaceCache cache;
    private readonly string[] addresses;
    private readonly string[] details;
    private readonly IFreeIPChecker checker;
    private readonly ISupervisorsIP supervisors;
    private readonly IFindIPStrategy strategy;

    public IpAddressAllocator(InterfaceCache cache, string[] addresses, string[] details, IFreeIPChecker checker, ISupervisorsIP supervisors, IFindIPStrategy strategy)
    {
        this.cache = cache;
        this.addresses = addresses;
        this.details = details;
        this.checker = checker;
        this.supervisors = supervisors;
        this.strategy = strategy;
    }

    /// <summary>
    /// Keeps the reservation at index while it is still free, else reserves another address.
    /// Returns true when the reservation changed.
    /// </summary>
    public bool TryAllocate(int index, byte[] mac)
    {
        var keys = cache.GetAddressKeys();
        var masks = cache.GetAddressLabels();
        if (index >= keys.Count)
        {
            return false;
        }
        string own = keys[index];
        string mask = masks[index];
        string current = addresses[index];
        if (!string.IsNullOrEmpty(current) && IpAddressUtils.IsSameNetwork(current, mask, own, mask) && IsFree(IpAddressUtils.ToIPv4Value(current), own, mask, mac))
        {
            return false;
        }

        uint maskValue = IpAddressUtils.ToIPv4Value(mask);
        uint network = IpAddressUtils.ToIPv4Value(own) & maskValue;
        uint broadcast = network | ~maskValue;
        int tried = 0;
        for (uint value = broadcast - 1; value > network && tried < MaxCandidates; value--)
        {
            string candidate = IpAddressUtils.ToDottedString(value);
            if (candidate == own || candidate == current)
            {
                continue;
            }
            tried++;
            if (IsFree(value, own, mask, mac))
            {
                addresses[index] = candidate;
                details[index] = mask;
                return true;
            }
        }

        addresses[index] = null!;
        details[index] = null!;
        return !string.IsNullOrEmpty(current);
    }

    private bool IsFree(uint value, string own, string mask, byte[] mac) =>
        !supervisors.IsIPInUse(value, mac)
        && !checker.ExistsIP(new IPAddress(IpAddressUtils.ToBytes(value)), own, IPAddress.Parse(mask), strategy);
}
