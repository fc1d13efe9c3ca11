namespace Runtime.FileExplorer.Model;

/// <summary>
/// Represents the result of checking if a file exists or not.
/// </summary>
public enum CheckFileExistenceErrorCode
{
    /// <summary>
    /// General error occurred when checking if the file exists or not.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// Application does not have sufficient permission to access the parent directory of the file.
    /// </summary>
    CannotAccessParentDirectory = 1,

    /// <summary>
    /// Application does not have sufficient permission to access the file.
    /// </summary>
    UnauthorizedAccess = 2,

    /// <summary>
    /// File is not accessible through the file transfer.
    /// </summary>
    NotAccessibleByFileTransfer = 3,

    /// <summary>
    /// Parent directory of the file does not exist.
    /// </summary>
    ParentDirectoryDoesNotExist = 4,

    /// <summary>
    /// File does not exist.
    /// </summary>
    FileDoesNotExist = 5,
}
