/*
 * Collects packet chunks for one chunk list id, ordered by the offset each chunk reports through
 * GetProtocol, and tracks whether they form a gapless run. Register adds a chunk and recomputes
 * completeness, which IsDirty reports. The cache expires ten seconds after construction, and
 * IsExpired checks that against the UTC clock.
 */
using Serilog;

internal sealed class PageCache
{
    private long expiry;

    private ushort chunkListId;

    /// <summary>
    /// Keyed by chunk offset, so Values come back in ascending offset order, which CheckComplete
    /// relies on.
    /// </summary>
    private SortedList<ushort, PacketBuffer> chunkList = new();

    private bool complete;

    private CacheHost server;

    public PageCache(CacheHost _server, ushort _chunkListId)
    {
        complete = false;
        var expiryTime = DateTime.UtcNow;
        expiryTime = expiryTime.AddSeconds(10);
        SetExpiry(expiryTime.Ticks);
        SetChunkListId(_chunkListId);
        server = _server;
    }

    public void Register(PacketBuffer chunk)
    {
        // A repeated offset starts the sequence over, so earlier chunks are discarded; without the
        // Clear, Add would throw on the duplicate key.
        if (chunkList.ContainsKey(chunk.GetProtocol()))
        {
            if (server.ExpectingChunkList())
            {
                Log.Logger.Warning(LocalMessages.ChunkIdOutOfSequence);
                server.SetExpectingChunkList(false);
            }

            chunkList.Clear();
        }

        chunkList.Add(chunk.GetProtocol(), chunk);
        SetComplete(CheckComplete());
    }

    public long GetExpiryTicks()
    {
        return expiry;
    }

    private void SetExpiry(long _expiry)
    {
        expiry = _expiry;
    }

    public ushort GetVersion()
    {
        return chunkListId;
    }

    private void SetChunkListId(ushort _chunkListId)
    {
        chunkListId = _chunkListId;
    }

    public IList<PacketBuffer> GetEntries()
    {
        return chunkList.Values;
    }

    public bool IsExpired()
    {
        return DateTime.UtcNow.Ticks > GetExpiryTicks();
    }

    public bool IsDirty()
    {
        return complete;
    }

    private void SetComplete(bool _complete)
    {
        complete = _complete;
    }

    private bool CheckComplete()
    {
        if (chunkList.Count == 0)
        {
            return false;
        }

        if (chunkList.Values[0].GetProtocol() != 0)
        {
            return false;
        }

        if (!chunkList.Values[chunkList.Count - 1].IsOutbound())
        {
            return false;
        }

        var expectedChunkId = 0;
        // Each chunk must begin where the previous one ends. For example, offsets 0 (length 100)
        // then 100 (length 50) pass, but a second chunk at 120 fails here.
        foreach (var idChunkPair in chunkList)
        {
            if (idChunkPair.Value.GetProtocol() != expectedChunkId)
            {
                return false;
            }

            expectedChunkId = idChunkPair.Value.GetProtocol() + idChunkPair.Value.GetLength();
        }

        return true;
    }
}
