/// <summary>
/// Memory figures in bytes: the available amount first, then the total.
/// </summary>
internal interface IRangeProvider
{
    void GetRange(out ulong available, out ulong total);
}

/// <summary>
/// Disk space in bytes: the available amount first, then the total.
/// </summary>
internal interface IRangeProvider2
{
    void GetRange(out ulong available, out ulong total);
}
