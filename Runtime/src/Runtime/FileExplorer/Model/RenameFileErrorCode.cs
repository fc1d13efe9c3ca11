namespace Runtime.FileExplorer.Model;

/// <summary>
/// Response codes if renaming a file or directory
/// </summary>
public enum RenameFileErrorCode
{
    /// <summary>
    /// General error occurred when renaming a file or directory.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// The source path does not exist.
    /// </summary>
    NotFound = 1,

    /// <summary>
    /// This application does not have permission to rename that file or folder,
    /// or the given path is an existing directory.
    /// </summary>
    UnauthorizedAccess = 2,

    /// <summary>
    /// File is not accessible through the file transfer.
    /// </summary>
    NotAccessibleByFileTransfer = 3,

    /// <summary>
    /// The given path is a special entry that cannot be accessed as a file or a folder
    /// on this platform.
    /// </summary>
    SpecialEntry = 4,
}
