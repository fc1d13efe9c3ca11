/*
 * Deletes a file or folder after checks made through a file system helper strategy, and turns each
 * outcome into a success or a coded error instead of throwing. The checks run in a fixed order.
 * First the path must be reachable by file transfer, then it must not be a special entry, and last
 * the item of the requested kind must exist.
 */
using System.Runtime.Versioning;
using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.DeleteFile;

public class DeleteFilePerformer : IDeleteFilePerformer
{
    private readonly IFileSystemHelperStrategyFactory _fileSystemHelperStrategyFactory;

    public DeleteFilePerformer(IFileSystemHelperStrategyFactory fileSystemHelperStrategyFactory)
    {
        _fileSystemHelperStrategyFactory = fileSystemHelperStrategyFactory;
    }

    public DeleteFileResult DeleteFile(string path, bool isFolder)
    {
        try
        {
            var fileSystemHelperStrategy = _fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy();

            if (!fileSystemHelperStrategy.IsPathAccessibleByFileTransfer(path))
                return new DeleteFileError(DeleteFileErrorCode.NotAccessibleByFileTransfer);

            if (fileSystemHelperStrategy.IsSpecialFSEntry(path))
                return new DeleteFileError(DeleteFileErrorCode.SpecialEntry);

            return isFolder
                ? DeleteFolder(path)
                : DeleteAFile(path);
        }
        catch (Exception e) when (e is UnauthorizedAccessException
                                  || (e is IOException && (e.HResult == -2147024891 || e.HResult == 13))
                                 )
        {
            // UnauthorizedAccessException, and IOException with either of the two listed HResult
            // values, map to UnauthorizedAccess; any other exception becomes GenericError.
            return new DeleteFileError(DeleteFileErrorCode.UnauthorizedAccess);
        }
        catch (Exception e)
        {
            return new DeleteFileError(DeleteFileErrorCode.GenericError);
        }
    }

    private DeleteFileResult DeleteFolder(string path)
    {
        // With isFolder true, a plain file path fails this check and yields NotFound. The deletion
        // below is recursive and removes all contents.
        if (!Directory.Exists(path)) return new DeleteFileError(DeleteFileErrorCode.NotFound);

        Directory.Delete(path, true);

        return new DeleteFileSuccess();
    }

    private DeleteFileResult DeleteAFile(string path)
    {
        if (!File.Exists(path)) return new DeleteFileError(DeleteFileErrorCode.NotFound);

        File.Delete(path);

        return new DeleteFileSuccess();
    }
}
