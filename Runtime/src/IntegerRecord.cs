/// <summary>
/// Immutable record carrying one integer Id, compared by value.
/// </summary>
internal record IntegerRecord(int Id);
