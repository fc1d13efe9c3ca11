using System;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public static class RenameFileExtensions
{
    public static RenameFileResponse MapToRenameFileResponse(this RenameFileResult renameFileResult)
    {
        // Anything other than RenameFileSuccess must be a RenameFileError; any other
        // RenameFileResult subtype, or null, throws ArgumentException.
        if (renameFileResult as RenameFileSuccess is null)
        {
            if (renameFileResult is not RenameFileError error)
            {
                throw new ArgumentException(nameof(renameFileResult));
            }

            return new RenameFileResponse
            {
                Result = error.ErrorCode switch
                {
                    RenameFileErrorCode.GenericError => RenameFileResponse.Types.Result.GenericError,
                    RenameFileErrorCode.NotFound => RenameFileResponse.Types.Result.NotFound,
                    RenameFileErrorCode.UnauthorizedAccess => RenameFileResponse.Types.Result.UnauthorizedAccess,
                    RenameFileErrorCode.NotAccessibleByFileTransfer => RenameFileResponse.Types.Result
                        .NotAccessibleByFileTransfer,
                    RenameFileErrorCode.SpecialEntry => RenameFileResponse.Types.Result.SpecialEntry,
                    _ => throw new ArgumentOutOfRangeException(nameof(error))
                }
            };
        }

        return new RenameFileResponse { Result = RenameFileResponse.Types.Result.Success };
    }
}
