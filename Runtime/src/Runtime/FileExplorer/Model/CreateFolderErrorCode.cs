namespace Runtime.FileExplorer.Model;

/// <summary>
/// Represents the result of creating a folder operation.
/// </summary>
public enum CreateFolderErrorCode
{
    /// <summary>
    /// General error occurred when creating a folder.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// Application cannot access the parent directory due to insufficient permission.
    /// </summary>
    CannotAccessParentDirectory = 1,

    /// <summary>
    /// Application does not have sufficient permission to create a folder at the given path.
    /// </summary>
    UnauthorizedAccess = 2,

    /// <summary>
    /// File is not accessible through the file transfer.
    /// </summary>
    NotAccessibleByFileTransfer = 3,

    /// <summary>
    /// Already existing folder cannot be overwritten.
    /// </summary>
    DirectoryAlreadyExists = 4,
}
