/// <summary>
/// An IPv4 address with its netmask (Primary, Secondary); for gateways the mask is empty. Compared
/// by value.
/// </summary>
internal sealed record CompositeKey(string Primary, string Secondary)
{
    public override string ToString() => Primary;
}
