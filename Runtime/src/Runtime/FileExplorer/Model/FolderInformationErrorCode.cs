namespace Runtime.FileExplorer.Model;

/// <summary>
/// Response codes if getting information about a folder
/// </summary>
public enum FolderInformationErrorCode
{
    /// <summary>
    /// General error occurred when getting information about a folder.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// The given path does not exist.
    /// </summary>
    NotFound = 1,

    /// <summary>
    /// This application does not have permission to read that folder.
    /// </summary>
    UnauthorizedAccess = 2,

    /// <summary>
    /// File is not accessible through the file transfer.
    /// </summary>
    NotAccessibleByFileTransfer = 3,

    /// <summary>
    /// The given path is a special entry that cannot be read as a folder
    /// on this platform.
    /// </summary>
    SpecialEntry = 4,
}
