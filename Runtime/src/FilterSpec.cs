using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One adapter of an InterfaceCache: whether it is selected, its IPv4 addresses and its display
/// label. Compared by value.
/// </summary>
internal sealed class FilterSpec
{
    private readonly NetworkAdapterInfo adapter;
    private readonly bool enabled;
    private readonly List<CompositeKey> items;
    private readonly string label;

    public FilterSpec(NetworkAdapterInfo adapter, bool enabled, List<CompositeKey> items, string label)
    {
        this.adapter = adapter;
        this.enabled = enabled;
        this.items = items;
        this.label = label;
    }

    public NetworkAdapterInfo GetBaseValue() => adapter;

    public bool GetEnabled() => enabled;

    public string GetLabel() => label;

    public IReadOnlyList<CompositeKey> GetItems() => items;

    public override bool Equals(object? obj) =>
        obj is FilterSpec other && adapter == other.adapter && enabled == other.enabled && label == other.label && items.SequenceEqual(other.items);

    public override int GetHashCode() => HashCode.Combine(adapter.Name, enabled, label, items.Count);
}
