namespace Runtime.FileExplorer.Model;

/// <summary>
/// Represents the result of checking creation of a file is possible or not.
/// </summary>
public enum CanCreateFileErrorCode
{
    /// <summary>
    /// General error occurred when checking if the file can be created or not.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// Application cannot access the parent directory of the file due to insufficient permission.
    /// </summary>
    CannotAccessParentDirectory = 1,

    /// <summary>
    /// File is not accessible through the file transfer.
    /// </summary>
    NotAccessibleByFileTransfer = 2,

    /// <summary>
    /// The path points to an system folder from within the view explicitly disallowed to overwrite.
    /// </summary>
    CannotOverwrite = 3,

    /// <summary>
    /// Application cannot overwrite the path due to insufficient permission.
    /// </summary>
    CannotOverwriteForUnauthorizedAccess = 4,

    /// <summary>
    /// Parent directory of the file does not exist.
    /// </summary>
    ParentDirectoryDoesNotExist = 5,

    /// <summary>
    /// The given path is already exists as a file.
    /// </summary>
    FileAlreadyExists = 6,
}
