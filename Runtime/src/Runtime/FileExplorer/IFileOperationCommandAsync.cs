namespace Runtime.FileExplorer;

/// <summary>
/// A file operation that runs asynchronously; the async form of IFileOperationCommand.
/// </summary>
public interface IFileOperationCommandAsync
{
    Task ExecuteAsync();
}
