namespace Runtime.FileExplorer.Model;

/// <summary>
/// Successful read of one chunk; wraps the chunk content.
/// </summary>
public class ReadFileContentChunkSuccess : ReadFileContentChunkResult
{
    public ReadFileContentChunkSuccess(FileContentChunk fileContentChunk)
    {
        FileContentChunk = fileContentChunk;
    }

    public FileContentChunk FileContentChunk { get; init; }
}
