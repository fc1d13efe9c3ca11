using System;
using Google.Protobuf.WellKnownTypes;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public static class FolderInformationExtensions
{
    public static FolderInformationResponse MapToFolderInformationResponse(
        this FolderInformationResult folderInformationResult)
    {
        if (folderInformationResult is FolderInformationSuccess successGrpcResponse)
        {
            var grpcResult = new FolderInformationResponse
                {
                    Result = FolderInformationResponse.Types.Result.Success, Path = successGrpcResponse.FolderInfo.Path
                };

            // Times are converted to UTC before ToTimestamp, which requires DateTime values of Utc
            // kind.
            grpcResult.LastAccessTime =
                successGrpcResponse.FolderInfo.LastAccessTime.ToUniversalTime().ToTimestamp();
            grpcResult.LastWriteTime = successGrpcResponse.FolderInfo.LastWriteTime.ToUniversalTime().ToTimestamp();
            grpcResult.CreationTime = successGrpcResponse.FolderInfo.CreationTime.ToUniversalTime().ToTimestamp();
            // Add copies each name into the repeated field; a null list here would throw.
            grpcResult.SubFileNames.Add(successGrpcResponse.FolderInfo.SubFileNames);
            grpcResult.SubFolderNames.Add(successGrpcResponse.FolderInfo.SubFolderNames);

            return grpcResult;
        }

        // An error response carries only the Result code, with no path, times or names.
        if (folderInformationResult is FolderInformationError errorGrpcResponse)
        {
            var grpcResult = new FolderInformationResponse();

            // Error codes without a case here throw ArgumentOutOfRangeException, so new codes need
            // a mapping.
            grpcResult.Result = errorGrpcResponse.ErrorCode switch
            {
                FolderInformationErrorCode.GenericError => FolderInformationResponse.Types.Result.GenericError,
                FolderInformationErrorCode.NotFound => FolderInformationResponse.Types.Result.FolderNotFound,
                FolderInformationErrorCode.UnauthorizedAccess => FolderInformationResponse.Types.Result
                    .UnauthorizedAccess,
                FolderInformationErrorCode.NotAccessibleByFileTransfer => FolderInformationResponse.Types.Result
                    .NotAccessibleByFileTransfer,
                FolderInformationErrorCode.SpecialEntry => FolderInformationResponse.Types.Result.SpecialEntry,
                _ => throw new ArgumentOutOfRangeException(nameof(errorGrpcResponse.ErrorCode),
                                                           errorGrpcResponse.ErrorCode, null)
            };

            return grpcResult;
        }

        // Reached for null or for any FolderInformationResult subtype other than the two handled.
        throw new ArgumentException("Invalid folder information result type",
                                    nameof(folderInformationResult));
    }
}
