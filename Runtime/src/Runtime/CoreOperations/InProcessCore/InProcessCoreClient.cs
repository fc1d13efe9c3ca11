using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.CoreOperations.InProcessCore.Requests;
using Runtime.FileExplorer.Model;
using Runtime.FileExplorer.ReceiveFiles;
using Runtime.FileExplorer.SendFiles;

namespace Runtime.CoreOperations.InProcessCore;

/// <summary>
/// Forwards each support request to the in-process core through the request sender. No public
/// method lets an exception escape; every failure is logged and turned into false, an empty result
/// or an error result.
/// </summary>
public class InProcessCoreClient : IInProcessCoreClient, ICoreCertificateGenerator, ICoreRemoteDesktop, ICoreProcesses, ICoreFileTransfer, ICoreRestartRuntime, ICoreSECLauncher, ICoreRebootSystem
{
    private readonly IInProcessCoreRequestSender _requestSender;
    private readonly ILogger<InProcessCoreClient> _logger;
    private ActiveDesktopSessionsChangedEventHandler? _activeDesktopSessionsChangedEventHandler;

    private FileReader? _fileReader;
    private readonly object _fileReaderLock;

    public InProcessCoreClient(IInProcessCoreRequestSender requestSender, ILogger<InProcessCoreClient> logger)
    {
        _requestSender = requestSender;
        _logger = logger;
        _fileReaderLock = new object();
    }

    public async Task<bool> GenerateAndStoreLocalConnectionCertificateAsync()
    {
        try
        {
            GenerateCertificateResponse result = await _requestSender.SendMessageAsync(new GenerateLocalConnectionCertificateRequestMessage());

            if (result.CertificateGeneratedAndStored)
                _logger.LogInformation("Local Connection Certificate generated and stored in the certificate store.");
            else
                _logger.LogError("Unable to generate the local connection certificate.");

            return result.CertificateGeneratedAndStored;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to generate the local connection certificate.");
            return false;
        }
    }

    public async Task<bool> GenerateAndStoreLocalhostCertificateAsync()
    {
        try
        {
            GenerateCertificateResponse result = await _requestSender.SendMessageAsync(new GenerateLocalhostCertificateRequestMessage());

            if (result.CertificateGeneratedAndStored)
                _logger.LogInformation("Localhost Certificate generated and stored in the certificate store.");
            else
                _logger.LogError("Unable to generate the localhost certificate.");

            return result.CertificateGeneratedAndStored;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to generate the localhost certificate.");
            return false;
        }
    }

    public async Task<bool> StartRemoteDesktopAsync(int sessionID)
    {
        try
        {
            StartRemoteDesktopResponse result = await _requestSender.SendMessageAsync(new StartRemoteDesktopRequestMessage(new StartRemoteDesktopRequest(sessionID)));

            if (result.IsStarted)
                _logger.LogInformation("Remote Desktop started in the Session '{sessionID}'.", sessionID);
            else
                _logger.LogError("Unable to start the Remote Desktop in the Session '{sessionID}'.", sessionID);

            return result.IsStarted;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to start the Remote Desktop in the Session '{sessionID}'.", sessionID);
            return false;
        }
    }

    public async Task<bool> StopRemoteDesktopAsync()
    {
        try
        {
            StopRemoteDesktopResponse result = await _requestSender.SendMessageAsync(new StopRemoteDesktopRequestMessage());

            if (result.IsStopped)
                _logger.LogInformation("Remote Desktop stopped.");
            else
                _logger.LogError("Unable to stop the Remote Desktop.");

            return result.IsStopped;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to stop the Remote Desktop.");
            return false;
        }
    }

    /// <summary>
    /// Stops and then starts the desktop in the given session. If the stop fails, the start is
    /// never attempted.
    /// </summary>
    public async Task<bool> RestartRemoteDesktopAsync(int sessionID)
    {
        try
        {
            StopRemoteDesktopResponse stopResult = await _requestSender.SendMessageAsync(new StopRemoteDesktopRequestMessage());

            if (!stopResult.IsStopped)
            {
                _logger.LogError("Unable to stop the Remote Desktop");
                return false;
            }

            StartRemoteDesktopResponse startResult = await _requestSender.SendMessageAsync(new StartRemoteDesktopRequestMessage(new StartRemoteDesktopRequest(sessionID)));

            if (startResult.IsStarted)
            {
                _logger.LogInformation("Starting the Remote Desktop in the Session ID '{sessionID}'", sessionID);
                return true;
            }

            // Start failing right after a successful stop leaves the remote desktop stopped.
            _logger.LogError("The Remote Desktop was unable to start in the Session '{sessionID}' because no active console session was found in the Local machine.", sessionID);
            return false;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to start the Remote Desktop in the Session '{sessionID}'", sessionID);
            return false;
        }
    }

    public async Task ExecuteCADAsync()
    {
        try
        {
            await _requestSender.SendMessageAsync(new ExecuteCADRequestMessage());
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to execute CAD using the Remote Desktop");
        }
    }

    /// <summary>
    /// Only stores subscribers. Nothing in this class raises the event.
    /// </summary>
    public event ActiveDesktopSessionsChangedEventHandler? ActiveDesktopSessionsChanged
    {
        add => _activeDesktopSessionsChangedEventHandler += value;
        remove => _activeDesktopSessionsChangedEventHandler -= value;
    }

    public async Task<bool> KillProcessAsync(int pid)
    {
        try
        {
            KillProcessMessageResponse result = await _requestSender.SendMessageAsync(new KillProcessRequestMessage(new KillProcessMessageRequest(pid)));

            if (result.IsTerminated)
                _logger.LogInformation("Process with pid '{pid}' was terminated.", pid);
            else
                _logger.LogError("Unable to terminate the process with pid '{pid}'.", pid);

            return result.IsTerminated;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to terminate the process with pid '{pid}'.", pid);
            return false;
        }
    }

    public async Task<IReadOnlyCollection<FolderContentItem>> GetFolderContentAsync(string path)
    {
        try
        {
            GetFolderContentMessageResponse result = await _requestSender.SendMessageAsync(new GetFolderContentRequestMessage(new GetFolderContentMessageRequest(path)));

            return result.FolderContentItems;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to get the content of the folder '{path}'.", path);
            // An empty list on failure means the caller cannot tell an empty folder from a failed
            // request except through the log.
            return Array.Empty<FolderContentItem>().AsReadOnly();
        }
    }

    public async Task<FolderInformationResult> GetFolderInformationAsync(string path)
    {
        try
        {
            GetFolderInformationMessageResponse result = await _requestSender.SendMessageAsync(new GetFolderInformationRequestMessage(new GetFolderInformationMessageRequest(path)));

            return result.FolderInformationResult;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to get the information of the folder '{path}'.", path);
            return new FolderInformationError(FolderInformationErrorCode.GenericError);
        }
    }

    public async Task<FileInformationResult> GetFileInformationAsync(string path)
    {
        try
        {
            GetFileInformationMessageResponse result = await _requestSender.SendMessageAsync(new GetFileInformationRequestMessage(new GetFileInformationMessageRequest(path)));

            return result.FileInformationResult;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to get information of the file '{path}'.", path);
            return new FileInformationError(FileInformationErrorCode.GenericError);
        }
    }

    /// <summary>
    /// Yields one chunk result per read. The first chunk carries Create and Append, later chunks
    /// carry only Append, and the chunk that reaches end of file also carries Close. A missing file
    /// yields a single NotFound error and nothing else.
    /// </summary>
    public async IAsyncEnumerable<ReadFileContentChunkResult> ReadFileContentAsync(string path, long offset)
    {
        // This check runs on the caller's side, before any reader is created. A file that
        // disappears after this point is caught below as a generic or unauthorized error.
        if (!File.Exists(path))
        {
            yield return new ReadFileContentChunkError(ReadFileContentChunkErrorCode.NotFound);
            yield break;
        }

        ReadFileContentChunkResult result;
        FileReader? fileReader = null;

        try
        {
            // The reader is shared with StopSendFiles, which may dispose it from another call at
            // any time. For that reason every assignment, read and dispose of the field happens
            // under this lock. A new download replaces the one before it, as a stop would.
            fileReader = new FileReader(path, offset);
            lock (_fileReaderLock)
            {
                _fileReader?.Dispose();
                _fileReader = fileReader;
            }

            result = await GetFileContent(fileReader);
        }
        catch (UnauthorizedAccessException)
        {
            result = new ReadFileContentChunkError(ReadFileContentChunkErrorCode.UnauthorizedAccess);
            // Disposing here also clears the field, so HasFileReaderGetMoreData returns false and
            // the loop below never runs. The caller gets exactly one error chunk.
            StopSendFiles(fileReader);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to read the file '{path}'.", path);
            result = new ReadFileContentChunkError(ReadFileContentChunkErrorCode.GenericError);
            StopSendFiles(fileReader);
        }

        // The first result is always yielded, whether it is a success or an error, before any
        // further chunk is read.
        yield return result;

        // The loop ends when the reader reports end of file or when the field no longer holds
        // it. The field can be cleared by an error or by StopSendFilesAsync arriving from another
        // caller, or hold the reader of a later download.
        while (HasFileReaderGetMoreData(fileReader))
        {
            try
            {
                // The reader may have been disposed since the check above. In that case this call
                // fails and ends up in the catch below.
                result = await GetNextFileContent(fileReader!);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Unable to stop the stream with the content of the file '{path}'.", path);
                result = new ReadFileContentChunkError(ReadFileContentChunkErrorCode.GenericError);
                StopSendFiles(fileReader);
            }

            yield return result;
        }

        // Runs after the last chunk is produced, so the file handle is released even when the
        // stream finishes normally.
        StopSendFiles(fileReader);
    }

    private bool HasFileReaderGetMoreData(FileReader? fileReader)
    {
        lock (_fileReaderLock)
        {
            // Returns false when the field holds no reader or another download's, so a stopped
            // transfer reads the same as a finished one.
            return _fileReader == fileReader && _fileReader is { IsEndOfFile: false };
        }
    }

    /// <summary>
    /// Reads the first chunk on a thread-pool thread so the blocking file read does not run on the
    /// caller's context. Holding the lock keeps a concurrent stop from disposing the reader in the
    /// middle of a read.
    /// </summary>
    private async Task<ReadFileContentChunkResult> GetFileContent(FileReader fileReader)
    {
        return await Task.Run(() =>
        {
            lock (_fileReaderLock)
            {
                byte[] buffer = fileReader.Read();
                // The receiver needs Create before it can accept Append, so the first chunk asks
                // for both.
                var actions = new List<FileContentChunk.FileContentActionType> { FileContentChunk.FileContentActionType.Create, FileContentChunk.FileContentActionType.Append };

                // A file small enough to fit in one read is created, written and closed with this
                // single chunk.
                if (fileReader.IsEndOfFile)
                    actions.Add(FileContentChunk.FileContentActionType.Close);

                var fileContentChunk = new FileContentChunk(fileReader.Path, fileReader.TotalSizeToRead, actions.ToArray(), buffer.Length, buffer, null);
                return new ReadFileContentChunkSuccess(fileContentChunk);
            }
        });
    }

    /// <summary>
    /// Same as GetFileContent except that it omits Create, because the target file already exists
    /// on the receiving side.
    /// </summary>
    private async Task<ReadFileContentChunkResult> GetNextFileContent(FileReader fileReader)
    {
        return await Task.Run(() =>
        {
            lock (_fileReaderLock)
            {
                byte[] buffer = fileReader.Read();
                var actions = new List<FileContentChunk.FileContentActionType> { FileContentChunk.FileContentActionType.Append };

                if (fileReader.IsEndOfFile)
                    actions.Add(FileContentChunk.FileContentActionType.Close);

                var fileContentChunk = new FileContentChunk(fileReader.Path, fileReader.TotalSizeToRead, actions.ToArray(), buffer.Length, buffer, null);
                return new ReadFileContentChunkSuccess(fileContentChunk);
            }
        });
    }

    public Task StopSendFilesAsync()
    {
        StopSendFiles();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Safe to call more than once: after the first dispose the field is null and later calls do
    /// nothing. Given a reader, it stops the download only while the field still holds that reader.
    /// </summary>
    private void StopSendFiles(FileReader? fileReader = null)
    {
        lock (_fileReaderLock)
        {
            if (_fileReader != null! && (fileReader == null || _fileReader == fileReader))
            {
                _fileReader.Dispose();
                _fileReader = null;
            }
        }
    }

    public async Task<RenameFileResult> RenameFileAsync(string oldPath, string newPath, bool isFolder)
    {
        try
        {
            RenameFileMessageResponse result = await _requestSender.SendMessageAsync(new RenameFileRequestMessage(new RenameFileMessageRequest(oldPath, newPath, isFolder)));

            RenameFileError? error = result.RenameFileResult as RenameFileError;

            if (error != null)
                _logger.LogError("Unable to rename the {type} '{oldPath}'. Error: '{error}'", isFolder ? "folder" : "file", oldPath, error.ErrorCode);

            return result.RenameFileResult;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to rename the {type} '{oldPath}'.", isFolder ? "folder" : "file", oldPath);
            return new RenameFileError(RenameFileErrorCode.GenericError);
        }
    }

    public async Task<DeleteFileResult> DeleteFileAsync(string path, bool isFolder)
    {
        try
        {
            DeleteFileMessageResponse result = await _requestSender.SendMessageAsync(new DeleteFileRequestMessage(new DeleteFileMessageRequest(path, isFolder)));

            DeleteFileError? error = result.DeleteFileResult as DeleteFileError;

            if (error != null)
                _logger.LogError("Unable to delete the {type} from '{path}'. Error: '{error}'", isFolder ? "folder" : "file", path, error.ErrorCode);

            return result.DeleteFileResult;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to delete the {type} from '{path}'.", isFolder ? "folder" : "file", path);
            return new DeleteFileError(DeleteFileErrorCode.GenericError);
        }
    }

    public async Task<CreateFolderResult> CreateFolderAsync(string path, string name, bool overwriteOrResume)
    {
        try
        {
            CreateFolderMessageResponse result = await _requestSender.SendMessageAsync(new CreateFolderRequestMessage(new CreateFolderMessageRequest(path, name, overwriteOrResume)));

            CreateFolderError? error = result.CreateFolderResult as CreateFolderError;

            // A failure to create a folder is logged only at Debug level, unlike rename and delete
            // failures.
            if (error != null)
                _logger.LogDebug("Unable to create the folder '{name}' in the folder '{path}'. Error: '{error}'", name, path, error.ErrorCode);

            return result.CreateFolderResult;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to create the folder '{name}' in the folder '{path}'.", name, path);
            return new CreateFolderError(CreateFolderErrorCode.GenericError);
        }
    }

    public async Task<CheckFileExistenceResult> CheckFileExistenceAsync(string path, string name)
    {
        try
        {
            CheckFileExistenceMessageResponse result = await _requestSender.SendMessageAsync(new CheckFileExistenceRequestMessage(new CheckFileExistenceMessageRequest(path, name)));

            CheckFileExistenceError? error = result.CheckFileExistenceResult as CheckFileExistenceError;

            if (error != null)
                _logger.LogDebug("Unable to check the file '{name}' in the folder '{path}'. Error: '{error}'", name, path, error.ErrorCode);

            return result.CheckFileExistenceResult;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to check the file '{name}' in the folder '{path}'.", name, path);
            return new CheckFileExistenceError(CheckFileExistenceErrorCode.GenericError);
        }
    }

    /// <summary>
    /// A cancelled request and any other failure both return CannotOverwrite, so the caller treats
    /// them the same as a refusal.
    /// </summary>
    public async Task<CanCreateFileResult> CanCreateFileAsync(string path, string name, bool overwrite, bool resume, CancellationToken cancellationToken)
    {
        try
        {
            CanCreateFileMessageResponse response = await _requestSender.SendMessageAsync(new CanCreateFileRequestMessage(new CanCreateFileMessageRequest(path, name, overwrite, resume)), cancellationToken);

            if (response.CanCreateFileResult is CanCreateFileError error)
                _logger.LogDebug("Unable to check if a file can be created. FileName: '{name}'. Path: '{path}'. Error: {error}", name, path, error.ErrorCode);

            return response.CanCreateFileResult;
        }
        catch (OperationCanceledException)
        {
            _logger.LogDebug("A new file cannot be created. FileName: '{name}'. Path: '{path}'.", name, path);
            return new CanCreateFileError(CanCreateFileErrorCode.CannotOverwrite);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error checking if a file can be created. FileName: '{name}'. Path: '{path}'.", name, path);
            return new CanCreateFileError(CanCreateFileErrorCode.CannotOverwrite);
        }
    }

    /// <summary>
    /// Consumes incoming chunks in order and applies Create, then Append, then Close within each
    /// chunk. A chunk can carry several of these at once. Only one file is written per stream, and
    /// the loop stops after the first Close.
    /// </summary>
    public async IAsyncEnumerable<WriteFileContentChunkResult> WriteFileContentAsync(IAsyncEnumerable<FileContentChunk> fileContentStream, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken)
    {
        IFileWriter? fileWriter = null;
        WriteFileContentChunkResult? result = null;

        try
        {
        await foreach (FileContentChunk fileContentChunk in fileContentStream)
        {
            // Cleared on each pass, so the value left after the loop belongs only to a chunk that
            // exited through break.
            result = null;

            if (cancellationToken.IsCancellationRequested)
            {
                _logger.LogDebug("The transmission was cancelled");
                break;
            }

            if (fileContentChunk.Actions.Contains(FileContentChunk.FileContentActionType.Create))
            {
                // A second Create while a file is still open is rejected, and the current writer
                // keeps its file.
                if (fileWriter is { IsWriting: true })
                {
                    _logger.LogError("File is being writen. Path '{path}'", fileContentChunk.Path);
                    yield return new WriteFileContentChunkError(fileContentChunk.Metadata, WriteFileContentChunkErrorCode.GenericError);
                    continue;
                }

                try
                {
                    fileWriter = new FileWriter();
                    fileWriter.Open(fileContentChunk.Path);

                    result = new WriteFileContentChunkSuccess(fileContentChunk.Metadata);
                }
                catch (UnauthorizedAccessException)
                {
                    result = new WriteFileContentChunkError(fileContentChunk.Metadata, WriteFileContentChunkErrorCode.UnauthorizedAccess);
                    // Breaking leaves this error in result, and the code after the loop yields it
                    // as the final item.
                    break;
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, "Unable to create the server file writer");
                    result = new WriteFileContentChunkError(fileContentChunk.Metadata, WriteFileContentChunkErrorCode.GenericError);
                    break;
                }
            }

            if (fileContentChunk.Actions.Contains(FileContentChunk.FileContentActionType.Append))
            {
                // Append and Close require a writer that is open on the same path as the chunk. A
                // chunk for another path is answered with NotFound and skipped.
                if (fileWriter == null || !fileWriter.IsWritingFile(fileContentChunk.Path))
                {
                    _logger.LogError("The file '{path}' is not being writing.", fileContentChunk.Path);
                    yield return new WriteFileContentChunkError(fileContentChunk.Metadata, WriteFileContentChunkErrorCode.NotFound);
                    continue;
                }

                fileWriter.Write(fileContentChunk.ContentChunk);
                result = new WriteFileContentChunkSuccess(fileContentChunk.Metadata);
            }

            if (fileContentChunk.Actions.Contains(FileContentChunk.FileContentActionType.Close))
            {
                if (fileWriter == null || !fileWriter.IsWritingFile(fileContentChunk.Path))
                {
                    _logger.LogError("The file '{path}' is not being writing.", fileContentChunk.Path);
                    yield return new WriteFileContentChunkError(fileContentChunk.Metadata, WriteFileContentChunkErrorCode.NotFound);
                    continue;
                }

                _logger.LogDebug("File received '{file}'", fileContentChunk.Path);
                fileWriter.Close();
                result = new WriteFileContentChunkSuccess(fileContentChunk.Metadata);
                // Breaks instead of yielding here, so the Close success is yielded once, after the
                // loop.
                break;
            }

            // Reached only when the chunk ran without break or continue. That means it carried
            // Create or Append, so result has been set.
            yield return result!;
        }

        // Non-null only when the loop exited through break with a pending result, such as a Close
        // success or a Create error. After a cancellation or a normal end of the stream it is
        // null.
        if (result != null)
            yield return result;
        }
        finally
        {
            // Releases the writer on every exit, including after Close, an error or an early dispose.
            fileWriter?.Dispose();
        }
    }

    public async Task SetFileInformationAsync(FileInformation fileInformation)
    {
        try
        {
            await _requestSender.SendMessageAsync(new SetFileInformationRequestMessage(new SetFileInformationMessageRequest(fileInformation)));
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to set the last access and write dates of the file '{path}'", fileInformation.Path);
        }
    }

    public async Task<string> GetSystemTemporaryDirectoryAsync()
    {
        try
        {
            GetSystemTemporaryDirectoryMessageResponse result = await _requestSender.SendMessageAsync(new GetSystemTemporaryDirectoryRequestMessage());
            return result.SystemTemporaryDirectory;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to get the system temporary directory.");
            // Returns an empty string on failure, so callers should check for it before combining
            // paths.
            return string.Empty;
        }
    }

    public async Task<ExecuteProgramResult> ExecuteProgramAsync(string programPath, string arguments, int sessionID)
    {
        try
        {
            ExecuteProgramMessageResponse result = await _requestSender.SendMessageAsync(new ExecuteProgramRequestMessage(new ExecuteProgramMessageRequest(programPath, arguments, sessionID)));

            return result.ExecuteProgramResult;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to execute the program at path {programPath} with arguments {arguments}.", programPath, arguments);
            return new ExecuteProgramError(ExecuteProgramErrorCode.GenericError);
        }
    }

    public async Task<bool> ScheduleRestartAsync()
    {
        try
        {
            ScheduleRestartMessageResponse result = await _requestSender.SendMessageAsync(new ScheduleRestartRequestMessage());
            return result.IsScheduled;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to schedule the restart of RuntimeService.");
            return false;
        }
    }

    public async Task<bool> StartSECServiceAsync()
    {
        try
        {
            StartSECServiceMessageResponse result = await _requestSender.SendMessageAsync(new StartSECServiceRequestMessage());

            if (result.IsRunning)
                _logger.LogInformation("SECService was started by RuntimeService.");
            else
                _logger.LogError("Unable to start SECService by RuntimeService.");

            return result.IsRunning;

        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to start SECService by RuntimeService.");
            return false;
        }
    }

    public async Task RebootAsync()
    {
        try
        {
            _logger.LogInformation("Requesting reboot of the system.");
            await _requestSender.SendMessageAsync(new RebootSystemRequestMessage());
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unable to restart the system.");
        }
    }
}
