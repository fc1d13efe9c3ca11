using System;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public class ReadFileContentChunkError : ReadFileContentChunkResult
{
    /// <summary>
    /// Defaults to GenericError when no specific cause is given.
    /// </summary>
    public ReadFileContentChunkError(ReadFileContentChunkErrorCode errorCode =
                                         ReadFileContentChunkErrorCode.GenericError)
    {
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Maps a read failure code; Success or an unlisted value throws ArgumentOutOfRangeException,
    /// so call this only for failures.
    /// </summary>
    public ReadFileContentChunkError(ReadFileContentResponse.Types.Result grpcErrorCode)
    {
        var errorCode = grpcErrorCode switch
        {
            ReadFileContentResponse.Types.Result.GenericError => ReadFileContentChunkErrorCode.GenericError,
            ReadFileContentResponse.Types.Result.FileNotFound => ReadFileContentChunkErrorCode.NotFound,
            ReadFileContentResponse.Types.Result.UnauthorizedAccess => ReadFileContentChunkErrorCode
                .UnauthorizedAccess,
            _ => throw new ArgumentOutOfRangeException(nameof(grpcErrorCode), grpcErrorCode, null)
        };

        ErrorCode = errorCode;
    }

    public ReadFileContentChunkErrorCode ErrorCode { get; init; }
}
