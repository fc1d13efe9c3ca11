using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.ReceiveFiles;

/// <summary>
/// Handles actions related with receiving files from VPanel.
/// </summary>
public interface IReceiveFilesPerformer
{
    /// <summary>
    /// Creates a folder for the specified path.
    /// </summary>
    /// <param name="parentPath">Path of the parent directory.</param>
    /// <param name="folderName">Name of the folder to be created.</param>
    /// <param name="overwriteOrResume">True, if the action will overwrite the folder
    /// if it already exists; false, if the action will continue without
    /// overwriting the directory in case it already exists.</param>
    /// <returns>The result of creating a folder.</returns>
    CreateFolderResult CreateFolder(string parentPath, string folderName, bool overwriteOrResume);

    /// <summary>
    /// Check if a file exists on Optix Panel or not.
    /// </summary>
    /// <param name="parentPath">Path of the parent directory.</param>
    /// <param name="fileName">Name of the file to check.</param>
    /// <returns>The result of checking if a file exists or not.</returns>
    CheckFileExistenceResult CheckFileExistence(string parentPath, string fileName);

    /// <summary>
    /// Checks if a file can be created on Optix Panel or not.
    /// </summary>
    /// <param name="parentPath">Path of the parent directory.</param>
    /// <param name="fileName">Name of the file to check.</param>
    /// <param name="overwrite">True, if the action will overwrite the other file if there is already a file in target destination; false, if not.</param>
    /// <param name="resume">True, if the action will continue writing a file without
    /// overwriting the existing one if there is already a file in target destination; false, if not.</param>
    /// <returns>The result of checking if a file is possible for creation or not.</returns>
    CanCreateFileResult CanCreateFile(string parentPath, string fileName, bool overwrite, bool resume);

    /// <summary>
    /// Tracks transferred file information.
    /// </summary>
    /// <param name="fileInformation">Transferred file information.</param>
    void SetFileInformation(FileInformation fileInformation);
}
