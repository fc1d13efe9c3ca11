using System;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

/// <summary>
/// Carries the request metadata alongside the error so the reply can echo it back.
/// </summary>
public class WriteFileContentChunkError : WriteFileContentChunkResult
{
    public WriteFileContentChunkError(
        Metadata metadata,
        WriteFileContentChunkErrorCode errorCode = WriteFileContentChunkErrorCode.GenericError)
    {
        Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Converts a remote-call result back into the domain code; only the three error values are
    /// accepted, so Success or any other value throws.
    /// </summary>
    public WriteFileContentChunkError(
        Metadata metadata,
        WriteFileContentResponse.Types.Result grpcErrorCode)
    {
        Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
        ErrorCode = grpcErrorCode switch
        {
            WriteFileContentResponse.Types.Result.GenericError => WriteFileContentChunkErrorCode.GenericError,
            WriteFileContentResponse.Types.Result.FileNotFound => WriteFileContentChunkErrorCode.NotFound,
            WriteFileContentResponse.Types.Result.UnauthorizedAccess => WriteFileContentChunkErrorCode
                .UnauthorizedAccess,
            _ => throw new ArgumentOutOfRangeException(nameof(grpcErrorCode))
        };
    }

    public Metadata Metadata { get; init; }

    public WriteFileContentChunkErrorCode ErrorCode { get; init; }
}

public class WriteFileContentChunkSuccess : WriteFileContentChunkResult
{
    public WriteFileContentChunkSuccess(Metadata metadata)
    {
        Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
    }

    public Metadata Metadata { get; init; }
}
