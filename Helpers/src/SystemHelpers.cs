/// <summary>
/// Small helpers of the path layout.
/// </summary>
internal static class SystemHelpers
{
    public static string ToNativePathSeparators(string path) => path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
}

/// <summary>
/// A read-only collection over a fixed array.
/// </summary>
internal sealed class FixedCollection<T> : System.Collections.ObjectModel.ReadOnlyCollection<T>
{
    public FixedCollection(T[] items) : base(items)
    {
    }
}
