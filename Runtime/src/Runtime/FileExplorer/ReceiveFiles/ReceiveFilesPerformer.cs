using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.ReceiveFiles;

public class ReceiveFilesPerformer : IReceiveFilesPerformer
{
    public ReceiveFilesPerformer(IFileSystemHelperStrategyFactory fileSystemHelperStrategyFactory,
        IOptixFilePermissionsFixerFactory optixFilePermissionsFixerFactory,
        ILogger<ReceiveFilesPerformer> logger)
    {
        this.fileSystemHelperStrategyFactory = fileSystemHelperStrategyFactory;
        this.optixFilePermissionsFixerFactory = optixFilePermissionsFixerFactory;
        this.logger = logger;
    }

    /// <summary>
    /// Errors are returned as result objects, never thrown; unexpected exceptions are logged and
    /// reported as GenericError.
    /// </summary>
    public CreateFolderResult CreateFolder(string parentPath, string folderName, bool overwriteOrResume)
    {
        try
        {
            if (!TryFullPath(parentPath, out var fullParentPath))
            {
                return new CreateFolderError(CreateFolderErrorCode.CannotAccessParentDirectory);
            }

            // An absolute or rooted folderName makes Path.Combine ignore the parent; the access
            // check below runs on the combined path.
            var folder = Path.Combine(fullParentPath, folderName);

            var helperStrategy = fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy();
            if (!helperStrategy.IsPathAccessibleByFileTransfer(folder))
            {
                return new CreateFolderError(CreateFolderErrorCode.NotAccessibleByFileTransfer);
            }

            // "overwrite" and "resume" options are only for files
            if (!overwriteOrResume && Directory.Exists(folder))
            {
                return new CreateFolderError(CreateFolderErrorCode.DirectoryAlreadyExists);
            }

            // Succeeds silently when the folder already exists, which is how overwriteOrResume
            // reuses an existing folder.
            Directory.CreateDirectory(folder);

            // Permissions are set after creation, because the path has to exist first.
            optixFilePermissionsFixerFactory.MakeOptixFilePermissionsFixer().FixFolderPermission(folder);

            return new CreateFolderSuccess();
        }
        catch (UnauthorizedAccessException)
        {
            return new CreateFolderError(CreateFolderErrorCode.UnauthorizedAccess);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Cannot create folder {FolderName} in directory {ParentPath}", folderName,
                parentPath);
            return new CreateFolderError(CreateFolderErrorCode.GenericError);
        }
    }

    /// <summary>
    /// On success, returns the current size so the sender can tell how many bytes are already
    /// present.
    /// </summary>
    public CheckFileExistenceResult CheckFileExistence(string parentPath, string fileName)
    {
        try
        {
            if (!TryFullPath(parentPath, out var fullParentPath))
            {
                return new CheckFileExistenceError(CheckFileExistenceErrorCode.CannotAccessParentDirectory);
            }

            var fullPath = Path.Combine(fullParentPath, fileName);
            var helperStrategy = fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy();
            if (!helperStrategy.IsPathAccessibleByFileTransfer(fullPath))
            {
                return new CheckFileExistenceError(CheckFileExistenceErrorCode.NotAccessibleByFileTransfer);
            }

            // This checks the caller's raw parentPath, not the normalized one, so a relative path
            // resolves against the current directory.
            if (!Directory.Exists(parentPath))
            {
                return new CheckFileExistenceError(CheckFileExistenceErrorCode.ParentDirectoryDoesNotExist);
            }

            if (!File.Exists(fullPath))
            {
                return new CheckFileExistenceError(CheckFileExistenceErrorCode.FileDoesNotExist);
            }

            var fileInfo = new FileInfo(fullPath);
            return new CheckFileExistenceSuccess(fileInfo.Length);
        }
        catch (UnauthorizedAccessException)
        {
            return new CheckFileExistenceError(CheckFileExistenceErrorCode.UnauthorizedAccess);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Cannot check existence of file {FileName} in directory {ParentPath}", fileName,
                parentPath);
            return new CheckFileExistenceError(CheckFileExistenceErrorCode.GenericError);
        }
    }

    /// <summary>
    /// Decides whether a transfer may start, and with overwrite deletes the existing file as a side
    /// effect. When both overwrite and resume are set, overwrite wins.
    /// </summary>
    public CanCreateFileResult CanCreateFile(string parentPath, string fileName, bool overwrite, bool resume)
    {
        try
        {
            if (!TryFullPath(parentPath, out var fullParentPath))
            {
                return new CanCreateFileError(CanCreateFileErrorCode.CannotAccessParentDirectory);
            }

            var fullPath = Path.Combine(fullParentPath, fileName);

            var helperStrategy = fileSystemHelperStrategyFactory.MakeFileSystemHelperStrategy();
            if (!helperStrategy.IsPathAccessibleByFileTransfer(fullPath))
            {
                return new CanCreateFileError(CanCreateFileErrorCode.NotAccessibleByFileTransfer);
            }

            if (!Directory.Exists(parentPath))
            {
                return new CanCreateFileError(CanCreateFileErrorCode.ParentDirectoryDoesNotExist);
            }

            var fileExits = File.Exists(fullPath);
            if (fileExits)
            {
                // With resume only, the existing file is kept so later chunks can append to it.
                if (!overwrite && !resume)
                {
                    return new CanCreateFileError(CanCreateFileErrorCode.FileAlreadyExists);
                }

                if (overwrite)
                {
                    try
                    {
                        // Deleted here so the append-mode writer later starts from an empty file
                        // instead of adding to the old contents.
                        File.Delete(fullPath);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        return new CanCreateFileError(CanCreateFileErrorCode.CannotOverwriteForUnauthorizedAccess);
                    }
                    catch (Exception exception)
                    {
                        logger.LogError(exception,
                            "Cannot create file {FileName} in directory {ParentPath} because of error while deleting existing one.",
                            fileName, parentPath);
                        return new CanCreateFileError(CanCreateFileErrorCode.CannotOverwrite);
                    }
                }
            }

            return new CanCreateFileSuccess();
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Cannot check if it could create file {FileName} in directory {ParentPath}",
                fileName, parentPath);
            return new CanCreateFileError(CanCreateFileErrorCode.CannotOverwrite);
        }
    }

    /// <summary>
    /// Restores timestamps after transfer; a directory is checked first, and a missing path only
    /// logs a warning. Any setter exception reaches the caller.
    /// </summary>
    public void SetFileInformation(FileInformation fileInformation)
    {
        // Setting the write time last keeps the earlier setters from overwriting the restored
        // value.
        if (Directory.Exists(fileInformation.Path))
        {
            Directory.SetCreationTime(fileInformation.Path, fileInformation.CreationTime);
            Directory.SetLastAccessTime(fileInformation.Path, fileInformation.LastAccessTime);
            Directory.SetLastWriteTime(fileInformation.Path, fileInformation.LastWriteTime);
        }
        else if (File.Exists(fileInformation.Path))
        {
            File.SetCreationTime(fileInformation.Path, fileInformation.CreationTime);
            File.SetLastAccessTime(fileInformation.Path, fileInformation.LastAccessTime);
            File.SetLastWriteTime(fileInformation.Path, fileInformation.LastWriteTime);
        }
        else
        {
            logger.LogWarning("Cannot find path {Path} to set file information.", fileInformation.Path);
        }
    }

    /// <summary>
    /// Normalizes the path; any exception from GetFullPath (empty or invalid path) gives false with
    /// an empty output.
    /// </summary>
    private bool TryFullPath(string parentPath, out string fullPath)
    {
        bool result;
        fullPath = string.Empty;

        try
        {
            fullPath = Path.GetFullPath(parentPath);
            result = true;
        }
        catch
        {
            result = false;
        }

        return result;
    }

    private IFileSystemHelperStrategyFactory fileSystemHelperStrategyFactory;
    private IOptixFilePermissionsFixerFactory optixFilePermissionsFixerFactory;
    private ILogger<ReceiveFilesPerformer> logger;
}
