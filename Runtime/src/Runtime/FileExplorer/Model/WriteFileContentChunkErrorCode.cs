namespace Runtime.FileExplorer.Model;

/// <summary>
/// Response codes if writing a file
/// </summary>
public enum WriteFileContentChunkErrorCode
{
    /// <summary>
    /// General error occurred when writing the content of a file.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// The given path does not exist.
    /// </summary>
    NotFound = 1,

    /// <summary>
    /// This application does not have permission to write to that file.
    /// </summary>
    UnauthorizedAccess = 2,
}
