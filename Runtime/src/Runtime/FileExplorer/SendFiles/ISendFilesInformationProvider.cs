using Runtime.FileExplorer.Model;

namespace Runtime.FileExplorer.SendFiles;

/// <summary>
/// Handles actions related with sending files to VPanel.
/// </summary>
public interface ISendFilesInformationProvider
{
    /// <summary>
    /// Gets information related with a folder on Optix Panel.
    /// </summary>
    /// <param name="folderPath">Path of the folder.</param>
    /// <returns>The result of requesting information about a folder.</returns>
    FolderInformationResult GetFolderInformation(string folderPath);

    /// <summary>
    /// Gets information related with a file on Optix Panel.
    /// </summary>
    /// <param name="filePath">Path of the file.</param>
    /// <returns>The result of requesting information about a file.</returns>
    FileInformationResult GetFileInformation(string filePath);
}
