using System;
using Google.Protobuf.WellKnownTypes;
using RuntimeCoreService;

namespace Runtime.FileExplorer.Model;

public static class FileInformationExtensions
{
    public static FileInformationResponse MapToFileInformationResponse(
        this FileInformationResult fileInformationResult)
    {
        // A success result sets Result to Success and copies the path and the three times,
        // converted to UTC for the timestamp fields.
        if (fileInformationResult is FileInformationSuccess successGrpcResponse)
        {
            var grpcResult = new FileInformationResponse
                {
                    Result = FileInformationResponse.Types.Result.Success, Path = successGrpcResponse.FileInfo.Path
                };

            grpcResult.LastAccessTime =
                successGrpcResponse.FileInfo.LastAccessTime.ToUniversalTime().ToTimestamp();
            grpcResult.LastWriteTime = successGrpcResponse.FileInfo.LastWriteTime.ToUniversalTime().ToTimestamp();
            grpcResult.CreationTime = successGrpcResponse.FileInfo.CreationTime.ToUniversalTime().ToTimestamp();

            return grpcResult;
        }

        // An error result carries only the mapped Result code; path and times stay unset.
        if (fileInformationResult is FileInformationError errorGrpcResponse)
        {
            var grpcResult = new FileInformationResponse();

            // Any error code added to FileInformationErrorCode without a case here throws
            // ArgumentOutOfRangeException.
            grpcResult.Result = errorGrpcResponse.ErrorCode switch
            {
                FileInformationErrorCode.GenericError => FileInformationResponse.Types.Result.GenericError,
                FileInformationErrorCode.NotFound => FileInformationResponse.Types.Result.FileNotFound,
                FileInformationErrorCode.UnauthorizedAccess => FileInformationResponse.Types.Result.UnauthorizedAccess,
                FileInformationErrorCode.NotAccessibleByFileTransfer => FileInformationResponse.Types.Result
                    .NotAccessibleByFileTransfer,
                FileInformationErrorCode.SpecialEntry => FileInformationResponse.Types.Result.SpecialEntry,
                _ => throw new ArgumentOutOfRangeException(nameof(errorGrpcResponse.ErrorCode),
                                                           errorGrpcResponse.ErrorCode, null)
            };

            return grpcResult;
        }

        // Reached for any other FileInformationResult subtype or for null, since an "is" pattern
        // never matches null.
        throw new ArgumentException("Invalid file information result type",
                                    nameof(fileInformationResult));
    }

    /// <summary>
    /// Incoming UTC timestamps become local times, matching the
    /// FileInformation(FileInformationResponse) constructor.
    /// </summary>
    public static FileInformation MapToFileInformation(this SetFileInformationRequest grpcRequest) =>
        new(grpcRequest.Path, grpcRequest.LastAccessTime.ToDateTime().ToLocalTime(),
            grpcRequest.LastWriteTime.ToDateTime().ToLocalTime(), grpcRequest.CreationTime.ToDateTime().ToLocalTime());
}
