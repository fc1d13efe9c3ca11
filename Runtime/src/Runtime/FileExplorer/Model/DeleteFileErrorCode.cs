namespace Runtime.FileExplorer.Model;

/// <summary>
/// Response codes if deleting a file When Using BTP File Transfer
/// </summary>
public enum DeleteFileErrorCode
{
    /// <summary>
    /// General error occurred when deleting a file.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// The given path does not exist.
    /// </summary>
    NotFound = 1,

    /// <summary>
    /// This application does not have permission to delete that file
    /// or the given path is an existing directory.
    /// </summary>
    UnauthorizedAccess = 2,

    /// <summary>
    /// File is not accessible through the file transfer.
    /// </summary>
    NotAccessibleByFileTransfer = 3,

    /// <summary>
    /// The given path is a special entry that cannot be read as a file
    /// on this platform.
    /// </summary>
    SpecialEntry = 4,
}
