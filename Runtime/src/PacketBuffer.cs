/// <summary>
/// One piece of a chunked transfer: its byte offset in the whole, its data and whether it is the
/// last piece.
/// </summary>
internal sealed class PacketBuffer(ushort offset, byte[] data, bool last)
{
    public ushort GetProtocol() => offset;

    public int GetLength() => data.Length;

    public bool IsOutbound() => last;

    public byte[] GetData() => data;
}

/// <summary>
/// Owner of PageCache sets: whether it still expects the pieces of a chunk list.
/// </summary>
internal sealed class CacheHost
{
    private bool expecting = true;

    public bool ExpectingChunkList() => expecting;

    public void SetExpectingChunkList(bool value) => expecting = value;
}

internal static class LocalMessages
{
    public const string ChunkIdOutOfSequence = "Chunk id out of sequence; the chunk list starts over.";
}
