/*
 * Lists one folder's immediate entries as FolderContentItem records, subfolders first and then
 * files, but only after the injected strategy confirms that the folder can be reached by file
 * transfer. Entries flagged both Hidden and System are dropped. Subfolders must also pass the same
 * strategy check, while files do not. Each listing step swallows its own exceptions, so a failure
 * in one still lets the other run, and the caller gets a partial or empty list rather than an
 * error.
 */
using System.Collections.Generic;
using System.IO;

using Runtime.FileExplorer;
using Runtime.FileExplorer.Model;

internal sealed class FolderContentProvider2 : IFolderContentsSource
{
    private string _path;

    private IFileSystemHelperStrategy _fileSystemHelperStrategy;

    public FolderContentProvider2(string path, IFileSystemHelperStrategy fileSystemHelperStrategy)
    {
        _path = path;
        _fileSystemHelperStrategy = fileSystemHelperStrategy;
    }

    public IReadOnlyList<FolderContentItem> GetFolderContents()
    {
        List<FolderContentItem> result = new List<FolderContentItem>();
        
        // An inaccessible folder yields an empty list, not an exception, so callers cannot tell it
        // apart from an empty folder.
        if (!_fileSystemHelperStrategy.IsPathAccessibleByFileTransfer(_path))
            return result;

        DirectoryInfo directoryInfo = new DirectoryInfo(_path);
        
        // Order matters here: directories are appended before files, so they come first in the
        // returned list.
        AddDirectoriesInfo(directoryInfo, result);
        AddFilesInfo(directoryInfo, result);

        return result;
    }

    private void AddDirectoriesInfo(DirectoryInfo directoryInfo, List<FolderContentItem> result)
    {
        //add all directories
        try
        {
            DirectoryInfo[] directories = directoryInfo.GetDirectories();

            if (directories != null)
            {
                // A subfolder is skipped only when both Hidden and System are set. A folder with
                // just one of those flags is still listed.
                for (int i = 0; i < directories.Length; i++)
                {
                    //skip hidden system folders
                    if ((directories[i].Attributes & FileAttributes.Hidden) == FileAttributes.Hidden &&
                        (directories[i].Attributes & FileAttributes.System) == FileAttributes.System)
                        continue;

                    if (_fileSystemHelperStrategy.IsPathAccessibleByFileTransfer(directories[i].FullName))
                    {
                        // Directories are reported with a size of 0, because only files supply a
                        // real Length.
                        FolderContentItem item = new FolderContentItem(directories[i].Name, true, 0, directories[i].LastWriteTime);
                        result.Add(item);
                    }
                }
            }
        }
        catch { }
    }

    private void AddFilesInfo(DirectoryInfo directoryInfo, List<FolderContentItem> result)
    {
        //add all files
        try
        {
            FileInfo[] files = directoryInfo.GetFiles();

            if (files != null)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    //skip hidden system files
                    if ((files[i].Attributes & FileAttributes.Hidden) == FileAttributes.Hidden &&
                        (files[i].Attributes & FileAttributes.System) == FileAttributes.System)
                        continue;

                    FolderContentItem item = new FolderContentItem(files[i].Name, false, files[i].Length, files[i].LastWriteTime);
                    result.Add(item);
                }
            }
        }
        catch { }
    }
}
