/// <summary>
/// Inclusive range of numbers (ports) from start to end.
/// </summary>
internal readonly struct NumberRange(uint start, uint end)
{
    public uint GetStart() => start;

    public uint GetEnd() => end;

    public uint GetCount() => end - start + 1;

    public bool Overlaps(NumberRange other) => start <= other.GetEnd() && other.GetStart() <= end;
}
