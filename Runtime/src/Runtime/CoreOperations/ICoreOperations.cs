using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations;

// The operations the runtime asks of its core. InProcessCoreClient serves them in-process.

public delegate void ActiveDesktopSessionsChangedEventHandler(object sender, ActiveDesktopSessionsChangedEventArgs e);

public interface ICoreCertificateGenerator
{
    Task<bool> GenerateAndStoreLocalConnectionCertificateAsync();
    Task<bool> GenerateAndStoreLocalhostCertificateAsync();
}

public interface ICoreRemoteDesktop
{
    Task<bool> StartRemoteDesktopAsync(int sessionID);
    Task<bool> StopRemoteDesktopAsync();
    Task<bool> RestartRemoteDesktopAsync(int sessionID);
    Task ExecuteCADAsync();
    event ActiveDesktopSessionsChangedEventHandler ActiveDesktopSessionsChanged;
}

public interface ICoreProcesses
{
    Task<bool> KillProcessAsync(int pid);
}

public interface ICoreFileTransfer
{
    Task<IReadOnlyCollection<FolderContentItem>> GetFolderContentAsync(string path);
    Task<FolderInformationResult> GetFolderInformationAsync(string path);
    Task<FileInformationResult> GetFileInformationAsync(string path);
    IAsyncEnumerable<ReadFileContentChunkResult> ReadFileContentAsync(string path, long offset);
    Task StopSendFilesAsync();
    Task<RenameFileResult> RenameFileAsync(string oldPath, string newPath, bool isFolder);
    Task<DeleteFileResult> DeleteFileAsync(string path, bool isFolder);
    Task<CreateFolderResult> CreateFolderAsync(string path, string name, bool overwriteOrResume);
    Task<CheckFileExistenceResult> CheckFileExistenceAsync(string path, string name);
    Task<CanCreateFileResult> CanCreateFileAsync(string path, string name, bool overwrite, bool resume, CancellationToken cancellationToken);
    IAsyncEnumerable<WriteFileContentChunkResult> WriteFileContentAsync(IAsyncEnumerable<FileContentChunk> fileContentStream, CancellationToken cancellationToken);
    Task SetFileInformationAsync(FileInformation fileInformation);
    Task<string> GetSystemTemporaryDirectoryAsync();
    Task<ExecuteProgramResult> ExecuteProgramAsync(string programPath, string arguments, int sessionID);
}

public interface ICoreRestartRuntime
{
    Task<bool> ScheduleRestartAsync();
}

public interface ICoreSECLauncher
{
    Task<bool> StartSECServiceAsync();
}

public interface ICoreRebootSystem
{
    Task RebootAsync();
}

public interface ICoreNetworkDriverLauncher
{
    Task<bool> StartNetworkDriverAsync();
}
