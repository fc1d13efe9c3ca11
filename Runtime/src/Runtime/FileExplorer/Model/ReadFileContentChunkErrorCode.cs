namespace Runtime.FileExplorer.Model;

/// <summary>
/// Response codes if reading the content of a file
/// </summary>
public enum ReadFileContentChunkErrorCode
{
    /// <summary>
    /// General error occurred when reading the content of a file.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// The given path does not exist.
    /// </summary>
    NotFound = 1,

    /// <summary>
    /// This application does not have permission to read that file.
    /// </summary>
    UnauthorizedAccess = 2,
}
