namespace Runtime.FileExplorer.FileOperationCommands;

/// <summary>
/// Various file operation commands executed
/// by <see cref="Runtime.FileExplorer.InteractiveFileExplorer"/>.<br/>
/// Encapsulates each file operation with commands.
/// </summary>
public interface IFileOperationCommand
{
    /// <summary>
    /// Executes a file operation.
    /// </summary>
    /// <exception cref="Runtime.FileExplorer.Exceptions.InvalidOperationException">
    /// Raised if the operation could not be performed.
    /// </exception>
    public void Execute();
}
