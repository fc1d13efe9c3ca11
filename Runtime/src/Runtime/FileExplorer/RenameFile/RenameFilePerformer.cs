using System;
using System.IO;
using System.Security;
using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.RenameFile;

public class RenameFilePerformer : IRenameFilePerformer
{
    public RenameFilePerformer(IFileSystemHelperStrategyFactory fileSystemHelperStrategyFactory)
    {
        this.fileSystemHelperStrategyFactory = fileSystemHelperStrategyFactory;
    }

    /// <summary>
    /// Both paths must pass the transfer access check, and the source must not be a special entry,
    /// before any move.
    /// </summary>
    public RenameFileResult RenameFile(string oldPath, string newPath, bool isFolder)
    {
        try
        {
            var helperStrategy = fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy();
            if (!helperStrategy.IsPathAccessibleByFileTransfer(oldPath) ||
                !helperStrategy.IsPathAccessibleByFileTransfer(newPath))
            {
                return new RenameFileError(RenameFileErrorCode.NotAccessibleByFileTransfer);
            }

            if (helperStrategy.IsSpecialFSEntry(oldPath))
            {
                return new RenameFileError(RenameFileErrorCode.SpecialEntry);
            }

            return isFolder ? RenameFolder(oldPath, newPath) : RenameFile(oldPath, newPath);
        }
        catch (Exception ex) when (ex is UnauthorizedAccessException ||
                                   ex is IOException io && (io.HResult == unchecked((int)0x80070005) ||
                                                            io.HResult == 13))
        {
            return new RenameFileError(RenameFileErrorCode.UnauthorizedAccess);
        }
        catch
        {
            return new RenameFileError(RenameFileErrorCode.GenericError);
        }
    }

    private RenameFileResult RenameFolder(string oldPath, string newPath)
    {
        // A missing source is reported as NotFound rather than left to Move to throw. An existing
        // destination still makes Move fail, which reaches the generic handler.
        if (!Directory.Exists(oldPath))
        {
            return new RenameFileError(RenameFileErrorCode.NotFound);
        }

        Directory.Move(oldPath, newPath);
        return new RenameFileSuccess();
    }

    private RenameFileResult RenameFile(string oldPath, string newPath)
    {
        if (!File.Exists(oldPath))
        {
            return new RenameFileError(RenameFileErrorCode.NotFound);
        }

        // Without the overwrite flag, an existing target file makes Move throw, which is reported
        // as GenericError.
        File.Move(oldPath, newPath);
        return new RenameFileSuccess();
    }

    private IFileSystemHelperStrategyFactory fileSystemHelperStrategyFactory;
}
