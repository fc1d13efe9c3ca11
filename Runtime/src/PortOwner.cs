/// <summary>
/// Holder of port ranges handed out by PortRangeAllocator; allocations are matched by reference.
/// </summary>
internal sealed class PortOwner
{
}
