using System;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public class FolderInformationError : FolderInformationResult
{
    /// <summary>
    /// Defaults to GenericError when no specific cause is given.
    /// </summary>
    public FolderInformationError(FolderInformationErrorCode errorCode = FolderInformationErrorCode.GenericError)
    {
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Success or any unlisted value throws ArgumentOutOfRangeException, so call this only for
    /// failures.
    /// </summary>
    public FolderInformationError(FolderInformationResponse.Types.Result grpcErrorCode)
    {
        var errorCode = grpcErrorCode switch
        {
            FolderInformationResponse.Types.Result.GenericError => FolderInformationErrorCode.GenericError,
            FolderInformationResponse.Types.Result.FolderNotFound => FolderInformationErrorCode.NotFound,
            FolderInformationResponse.Types.Result.UnauthorizedAccess => FolderInformationErrorCode
                .UnauthorizedAccess,
            FolderInformationResponse.Types.Result.NotAccessibleByFileTransfer => FolderInformationErrorCode
                .NotAccessibleByFileTransfer,
            FolderInformationResponse.Types.Result.SpecialEntry => FolderInformationErrorCode.SpecialEntry,
            _ => throw new ArgumentOutOfRangeException(nameof(grpcErrorCode), grpcErrorCode, null)
        };

        ErrorCode = errorCode;
    }

    public FolderInformationErrorCode ErrorCode { get; init; }
}
