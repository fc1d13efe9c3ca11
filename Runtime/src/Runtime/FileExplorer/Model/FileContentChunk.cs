namespace Runtime.FileExplorer.Model;

/// <summary>
/// One piece of a file in transfer: what the receiver does with it (create, append, close), the
/// bytes and the metadata of the message it came with.
/// </summary>
public class FileContentChunk(string path, long totalSize, FileContentChunk.FileContentActionType[] actions, int length,
    byte[] contentChunk, Metadata metadata)
{
    public enum FileContentActionType
    {
        Create,
        Append,
        Close
    }

    public string Path { get; init; } = path;
    public long TotalSize { get; init; } = totalSize;
    public FileContentActionType[] Actions { get; init; } = actions;
    public int Length { get; init; } = length;
    public byte[] ContentChunk { get; init; } = contentChunk;
    public Metadata Metadata { get; init; } = metadata;
}
