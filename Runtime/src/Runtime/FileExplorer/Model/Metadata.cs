namespace Runtime.FileExplorer.Model;

/// <summary>
/// Describes one message of a chunked transfer: its sequence number, name, path and whether it is
/// the final chunk.
/// </summary>
public class Metadata
{
    public Metadata(int msgSeq, string msgName, string msgPath, bool isLastChunk)
    {
        MsgSeq = msgSeq;
        MsgName = msgName;
        MsgPath = msgPath;
        IsLastChunk = isLastChunk;
    }

    public int MsgSeq { get; init; }
    public string MsgName { get; init; }
    public string MsgPath { get; init; }
    public bool IsLastChunk { get; init; }
}
