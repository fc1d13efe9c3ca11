using System;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public class RenameFileError : RenameFileResult
{
    /// <summary>
    /// Defaults to GenericError when no specific cause is given.
    /// </summary>
    public RenameFileError(RenameFileErrorCode errorCode = RenameFileErrorCode.GenericError)
    {
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Maps the core-service rename result; Success and any unlisted value throw
    /// ArgumentOutOfRangeException, so call this only for failures.
    /// </summary>
    public RenameFileError(RenameFileResponse.Types.Result grpcErrorCode)
    {
        var errorCode = grpcErrorCode switch
        {
            RenameFileResponse.Types.Result.GenericError => RenameFileErrorCode.GenericError,
            RenameFileResponse.Types.Result.NotFound => RenameFileErrorCode.NotFound,
            RenameFileResponse.Types.Result.UnauthorizedAccess => RenameFileErrorCode.UnauthorizedAccess,
            RenameFileResponse.Types.Result.NotAccessibleByFileTransfer => RenameFileErrorCode
                .NotAccessibleByFileTransfer,
            RenameFileResponse.Types.Result.SpecialEntry => RenameFileErrorCode.SpecialEntry,
            _ => throw new ArgumentOutOfRangeException(nameof(grpcErrorCode), grpcErrorCode, null)
        };

        ErrorCode = errorCode;
    }

    public RenameFileErrorCode ErrorCode { get; init; }
}
