namespace Runtime.FileExplorer.Model;

/// <summary>
/// Enum representing possible error codes for executing a program.
/// </summary>
public enum ExecuteProgramErrorCode
{
    /// <summary>
    /// A generic error occurred during program execution.
    /// </summary>
    GenericError = 0,

    /// <summary>
    /// The specified program was not found.
    /// </summary>
    NotFound = 1,
}
