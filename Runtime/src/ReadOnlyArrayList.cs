using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// A read-only view over an array or list.
/// </summary>
internal sealed class ReadOnlyArrayList<T>(IList<T> items) : ReadOnlyCollection<T>(items);
