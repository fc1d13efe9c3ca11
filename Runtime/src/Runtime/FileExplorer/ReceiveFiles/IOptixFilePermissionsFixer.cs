namespace Runtime.FileExplorer.ReceiveFiles;

/// <summary>
/// Optix file permission fixer is used for fixing file and folder permissions
/// of the files that are created through file transfer, so they can be accessed
/// using FTP and SFTP.
/// </summary>
public interface IOptixFilePermissionsFixer
{
    /// <summary>
    /// Fixes the given file's permissions so that it can be accessed through FTP and SFTP.
    /// </summary>
    /// <param name="filePath">Full path of the file to fix.</param>
    void FixFilePermission(string filePath);

    /// <summary>
    /// Fixes the given folder's permissions recursively so that all of its files
    /// and sub folders can be accessed through FTP and SFTP.
    /// </summary>
    /// <param name="folderPath">Full path of the folder to fix.</param>
    void FixFolderPermission(string folderPath);
}
