/*
 * Represents a failed can-create-file check with a domain error code, built either directly or
 * from the gRPC result code.
 */
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public class CanCreateFileError : CanCreateFileResult
{
    private readonly CanCreateFileErrorCode _errorCode;

    /// <summary>
    /// Without an argument, the error code is CannotOverwrite.
    /// </summary>
    public CanCreateFileError(CanCreateFileErrorCode errorCode = CanCreateFileErrorCode.CannotOverwrite)
    {
        ErrorCode = errorCode;
    }

    public CanCreateFileError(CanCreateFileResponse.Types.Result grpcErrorCode)
    {
        // Each listed gRPC result maps to the domain code of the same name; any other value throws
        // ArgumentOutOfRangeException.
        ErrorCode = grpcErrorCode switch
        {
            CanCreateFileResponse.Types.Result.GenericError => CanCreateFileErrorCode.GenericError,
            CanCreateFileResponse.Types.Result.CannotAccessParentDirectory =>
                CanCreateFileErrorCode.CannotAccessParentDirectory,
            CanCreateFileResponse.Types.Result.NotAccessibleByFileTransfer =>
                CanCreateFileErrorCode.NotAccessibleByFileTransfer,
            CanCreateFileResponse.Types.Result.CannotOverwrite => CanCreateFileErrorCode.CannotOverwrite,
            CanCreateFileResponse.Types.Result.CannotOverwriteForUnauthorizedAccess =>
                CanCreateFileErrorCode.CannotOverwriteForUnauthorizedAccess,
            CanCreateFileResponse.Types.Result.ParentDirectoryDoesNotExist =>
                CanCreateFileErrorCode.ParentDirectoryDoesNotExist,
            CanCreateFileResponse.Types.Result.FileAlreadyExists => CanCreateFileErrorCode.FileAlreadyExists,
            _ => throw new ArgumentOutOfRangeException(nameof(grpcErrorCode), grpcErrorCode, null)
        };
    }

    public CanCreateFileErrorCode ErrorCode
    {
        get => _errorCode;
        // The init accessor lets an object initializer replace the code set by either constructor.
        init => _errorCode = value;
    }
}
