using System;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public class FileInformationError : FileInformationResult
{
    /// <summary>
    /// Defaults to GenericError when no specific cause is given.
    /// </summary>
    public FileInformationError(FileInformationErrorCode errorCode = FileInformationErrorCode.GenericError)
    {
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Maps a core-service result to the local error code; Success and any unlisted value throw
    /// ArgumentOutOfRangeException, so call this only for failure results.
    /// </summary>
    public FileInformationError(FileInformationResponse.Types.Result grpcErrorCode)
    {
        var errorCode = grpcErrorCode switch
        {
            FileInformationResponse.Types.Result.GenericError => FileInformationErrorCode.GenericError,
            FileInformationResponse.Types.Result.FileNotFound => FileInformationErrorCode.NotFound,
            FileInformationResponse.Types.Result.UnauthorizedAccess => FileInformationErrorCode.UnauthorizedAccess,
            FileInformationResponse.Types.Result.NotAccessibleByFileTransfer => FileInformationErrorCode
                .NotAccessibleByFileTransfer,
            FileInformationResponse.Types.Result.SpecialEntry => FileInformationErrorCode.SpecialEntry,
            _ => throw new ArgumentOutOfRangeException(nameof(grpcErrorCode), grpcErrorCode, null)
        };

        ErrorCode = errorCode;
    }

    public FileInformationErrorCode ErrorCode { get; init; }
}
