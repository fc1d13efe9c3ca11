using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

/// <summary>
/// Marks a struct or class as a message of the tagged field serializer (ObjectSerializer).
/// </summary>
[AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class, Inherited = false)]
internal sealed class MessageContractAttribute : Attribute
{
}

/// <summary>
/// Position of a field in a [MessageContract] message; fields are written and read in this order.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false)]
internal sealed class OrderAttribute : Attribute
{
    public OrderAttribute(int order)
    {
        Order = order;
    }

    public int Order { get; }
}

/// <summary>
/// The fields of a message type in [Order] order; fields without the attribute are not serialized.
/// </summary>
internal static class FieldReflector
{
    private static readonly ConcurrentDictionary<Type, FieldInfo[]> Cache = new();

    public static FieldInfo[] GetOrderedFields(Type type)
    {
        return Cache.GetOrAdd(type, t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.GetCustomAttribute<OrderAttribute>() != null)
            .OrderBy(f => f.GetCustomAttribute<OrderAttribute>()!.Order)
            .ToArray());
    }
}
