using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.RenameFile;

/// <summary>
/// Handles actions related with renaming a file or directory.
/// </summary>
public interface IRenameFilePerformer
{
    /// <summary>
    /// Renames a file or directory.
    /// </summary>
    /// <param name="oldPath">Old path of the file or directory.</param>
    /// <param name="newPath">New path of the file or directory.</param>
    /// <param name="isFolder">True, if the source path is a folder; false, if it is a file.</param>
    /// <returns>The result of renaming a file or directory.</returns>
    RenameFileResult RenameFile(string oldPath, string newPath, bool isFolder);
}
