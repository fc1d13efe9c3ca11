/*
 * Wraps the generated gRPC CoreOperationsContract client with task-based methods that return plain
 * values or model result records. Most operations are one unary call whose response fields are
 * copied into a result. Remote desktop control, file information and content reads, and file
 * writes go over three long-lived duplex streams instead. A Start method opens each stream under
 * its own lock and starts a background task. Each request method stores a TaskCompletionSource for
 * its response kind, writes the request and awaits that source. The stream must be opened before
 * its request methods run, since they dereference the call without a null check, and DisposeAsync
 * closes all three streams and waits for their tasks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using Runtime.FileExplorer.Model;
using FileInformationResult = Runtime.FileExplorer.Model.FileInformationResult;
using FolderContentItem = Runtime.FileExplorer.Model.FolderContentItem;
using FolderInformationResult = Runtime.FileExplorer.Model.FolderInformationResult;
using ReadFileContentChunkResult = Runtime.FileExplorer.Model.ReadFileContentChunkResult;
using WriteFileContentResult = Runtime.FileExplorer.Model.WriteFileContentResult;

namespace Runtime.CoreOperations.GrpcRuntimeCore;

public partial class RuntimeCoreClient : RuntimeCoreService.CoreOperationsContract.CoreOperationsContractClient, IRuntimeCoreClient
{
    private ILogger<RuntimeCoreClient> clientLogger;

    /// <summary>
    /// Duplex call for remote desktop control, opened by StartRemoteDesktopSession; while it is
    /// non-null a second open is skipped, and the start, stop and restart methods write their
    /// requests to its request stream.
    /// </summary>
    private AsyncDuplexStreamingCall<RuntimeCoreService.RemoteDesktopRequest, RuntimeCoreService.RemoteDesktopResponse>?
        remoteDesktopCall;

    /// <summary>
    /// Background task running PumpRemoteDesktopAsync for the open call; DisposeAsync awaits it
    /// after cancelling the stream.
    /// </summary>
    private Task? remoteDesktopTask;
    /// <summary>
    /// Token source passed to the RemoteDesktop call; cancelling it cancels the call, and
    /// DisposeAsync clears it afterwards.
    /// </summary>
    private CancellationTokenSource? remoteDesktopCancellation;
    /// <summary>
    /// One pending completion per response kind: each request method replaces its field before
    /// writing, so only one request of a given kind can be awaited at a time.
    /// </summary>
    private TaskCompletionSource<RuntimeCoreService.StartRemoteDesktopResponse>? startRemoteDesktopCompletion;
    private TaskCompletionSource<RuntimeCoreService.StopRemoteDesktopResponse>? stopRemoteDesktopCompletion;
    private TaskCompletionSource<RuntimeCoreService.RestartRemoteDesktopResponse>? restartRemoteDesktopCompletion;
    /// <summary>
    /// Reset to false each time a new remote desktop call is opened.
    /// </summary>
    private bool remoteDesktopStarted;
    /// <summary>
    /// Guards the null check and open in StartRemoteDesktopSession so concurrent callers open at
    /// most one call.
    /// </summary>
    private object remoteDesktopLock = new();

    /// <summary>
    /// Duplex call carrying folder information, file information, file content and stop requests;
    /// CheckSendFilesDuplexStreamState sets it back to null when the server ends the stream, which
    /// lets StartSendFiles open a new one.
    /// </summary>
    private AsyncDuplexStreamingCall<RuntimeCoreService.SendFilesRequest, RuntimeCoreService.SendFilesResponse>?
        sendFilesCall;

    /// <summary>
    /// Task running CheckSendFilesDuplexStreamState; it ends with an exception when the call is
    /// cancelled, which DisposeAsync absorbs.
    /// </summary>
    private Task? sendFilesTask;
    private CancellationTokenSource? sendFilesCancellation;
    /// <summary>
    /// Completed by CheckSendFilesDuplexStreamState when a response of the matching kind arrives,
    /// and replaced by the request method that waits on it.
    /// </summary>
    private TaskCompletionSource<RuntimeCoreService.FolderInformationResponse>? folderInformationCompletion;
    private TaskCompletionSource<RuntimeCoreService.FileInformationResponse>? fileInformationCompletion;
    private TaskCompletionSource<RuntimeCoreService.ReadFileContentResponse>? readFileContentCompletion;
    private Task? fileContentTask;
    private CancellationTokenSource? fileContentCancellation;
    /// <summary>
    /// Set to false when a send-files call is opened and to true by the reader once the server ends
    /// the stream.
    /// </summary>
    private bool sendFilesStarted;
    /// <summary>
    /// Guards the null check and open in StartSendFiles.
    /// </summary>
    private object sendFilesLock = new();

    /// <summary>
    /// Guards the null check and open in StartReceiveFile.
    /// </summary>
    private object receiveFileLock = new();
    /// <summary>
    /// Set false when the receive-file call opens and true by CancelReceiveFilesDuplexStream.
    /// </summary>
    private bool receiveFileStarted;

    /// <summary>
    /// Duplex call used by CanCreateFileAsync and WriteFileContentChunkAsync; opened by
    /// StartReceiveFile, which skips opening while it is non-null.
    /// </summary>
    private AsyncDuplexStreamingCall<RuntimeCoreService.ReceiveFileRequest, RuntimeCoreService.ReceiveFileResponse>?
        receiveFileCall;

    private CancellationTokenSource? receiveFileCancellation;
    /// <summary>
    /// Task running StartSecondaryOperationAsync for the receive-file call; DisposeAsync awaits it.
    /// </summary>
    private Task? receiveFileTask;
    /// <summary>
    /// Pending completions for the receive-file stream; each request method registers its
    /// cancellation token against the instance it creates, so cancelling fails that instance only.
    /// </summary>
    private TaskCompletionSource<RuntimeCoreService.CanCreateFileResponse>? canCreateFileCompletion;
    private TaskCompletionSource<RuntimeCoreService.WriteFileContentResponse>? writeFileContentCompletion;
    private bool disposed;

    #region Remote Desktop Methods

    /// <summary>
    ///     Raised when the active sessions of the remote desktop are updated.
    /// </summary>
    public event ActiveDesktopSessionsChangedEventHandler? ActiveDesktopSessionsChanged;

    /// <summary>
    ///     Handles the active sessions changed event from a remote desktop stream.
    /// </summary>
    private void BeginBackgroundWork()
    {
        // Logs the notification and hands MonitorSessionsAsync to the thread pool without awaiting
        // it, so this method returns at once and any exception from that task is not observed
        // here.
        clientLogger.LogInformation("Received active sessions changed event");

        // This behaves like an event of delegate and raised by another thread not our monitor thread,
        // because of this we need to run this event in a separate thread to prevent blocking the monitor thread.
        Task.Run(MonitorSessionsAsync);
    }

    /// <summary>
    ///     Handles the active sessions changed event from a remote desktop stream.
    /// </summary>
    private void RaiseActiveSessionsChanged(RuntimeCoreService.ActiveSessionsNotification response)
    {
        // Returns without raising the event when the notification or its session list is null.
        if (response?.ActiveDesktopSessions == null)
            return;

        // Each protobuf session is mapped through ConvertDesktopSession and materialized into a
        // List, so handlers get a snapshot that does not re-run the mapping when enumerated.
        List<DesktopSession>? activeSessions = response?.ActiveDesktopSessions
            .Select<RuntimeCoreService.ActiveDesktopSession, DesktopSession>(ConvertDesktopSession)
            .ToList();

        // Handlers run synchronously on the calling thread; the null-conditional skips the call
        // when nobody has subscribed.
        ActiveDesktopSessionsChanged?.Invoke(this,
            new ActiveDesktopSessionsChangedEventArgs(activeSessions, response!.CurrentSessionID));
    }

    /// <summary>
    /// Reacts to the server reporting a change of the remoted session by starting remote desktop on
    /// the new session or stopping it.
    /// </summary>
    private void RaiseRemotedSessionChanged(
        RuntimeCoreService.RemotedSessionChangedNotification response)
    {
        clientLogger.LogInformation(
            "Received remote session changed event: SessionChangeType={SessionChangeType}, PreviousSessionID={OldSessionID}, NewSessionID={NewSessionID}",
            response.SessionChangeType, response.OldSessionID, response.NewSessionID);

        // This behaves like an event of delegate and raised by another thread not our monitor thread,
        // because of this we need to run this event in a separate thread to prevent blocking the monitor thread.
        Action action = response.SessionChangeType switch
        {
            RuntimeCoreService.RemotedSessionChangedNotification.Types.SessionChangeType
                    .SessionChangeOnlySessionIDChanged or
                RuntimeCoreService.RemotedSessionChangedNotification.Types.SessionChangeType.SessionChange =>
                () => StartRemoteDesktopAsync(response.NewSessionID),
            _ => () => StopRemoteDesktopAsync()
        };

        // Both SessionChangeOnlySessionIDChanged and SessionChange send a start request for
        // NewSessionID, so a change to session 3 calls StartRemoteDesktopAsync(3); any other
        // change type sends a stop request. The lambdas are typed as Action, so the task returned
        // by the start or stop call is discarded and its Success value is not read.
        Task.Run(action);
    }

    /// <summary>
    /// Opens the remote desktop duplex stream and starts its background pump; later calls return
    /// early while remoteDesktopCall is set.
    /// </summary>
    private void StartRemoteDesktopSession()
    {
        lock (remoteDesktopLock)
        {
            if (remoteDesktopCall is not null)
                return;

            try
            {
                remoteDesktopCancellation = new CancellationTokenSource();
                remoteDesktopCall =
                    RemoteDesktop(cancellationToken: remoteDesktopCancellation.Token);
                remoteDesktopStarted = false;
                // The pump is started after the call field is assigned, so it finds the new call
                // when it begins.
                remoteDesktopTask = Task.Run(PumpRemoteDesktopAsync);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; if RemoteDesktop throws, remoteDesktopCall
                // stays null and a later call tries again, though remoteDesktopCancellation has
                // already been replaced.
                clientLogger.LogError(ex, "Exception occured in starting remote desktop stream");
            }
        }
    }

    /// <summary>
    ///     Generates and stores a local connection certificate for the gRPC client.
    /// </summary>
    public async Task<bool> GenerateAndStoreLocalConnectionCertificateAsync()
    {
        // Passes an Empty message to the generated unary RPC of the same name and returns only its
        // Success flag; RPC failures surface as RpcException from the await.
        RuntimeCoreService.GenerateAndStoreCertificateResponse? response =
            await GenerateAndStoreLocalConnectionCertificateAsync(new Empty());
        return response.Success;
    }

    /// <summary>
    /// Same pattern as the local connection certificate method, for the localhost certificate RPC.
    /// </summary>
    public async Task<bool> GenerateAndStoreLocalhostCertificateAsync()
    {
        RuntimeCoreService.GenerateAndStoreCertificateResponse? response =
            await GenerateAndStoreLocalhostCertificateAsync(new Empty());
        return response.Success;
    }

    /// <summary>
    ///     Starts the network driver remote.
    /// </summary>
    public async Task<bool> StartNetworkDriverAsync()
    {
        RuntimeCoreService.StartNetworkDriverResponse response = await StartNetworkDriverAsync(new Empty());
        return response.Success;
    }

    /// <summary>
    ///     Starts a remote desktop session.
    /// </summary>
    public async Task<bool> StartRemoteDesktopAsync(int sessionID)
    {
        RuntimeCoreService.RemoteDesktopRequest request = new()
        {
            StartRemoteDesktopRequest = new RuntimeCoreService.StartRemoteDesktopRequest { SessionID = sessionID }
        };

        // The completion source is stored before the write so it is already in place when the
        // matching response is read. The field is read again after the write, so start calls must
        // not overlap: a second start issued in between makes both calls wait on the second
        // source.
        startRemoteDesktopCompletion = new TaskCompletionSource<RuntimeCoreService.StartRemoteDesktopResponse>();
        // Requires StartRemoteDesktopSession to have opened the stream; if it has not, the
        // null-forgiving access throws NullReferenceException here.
        await remoteDesktopCall!.RequestStream.WriteAsync(request);
        // No timeout or cancellation applies, so the method waits until the completion source is
        // set from outside.
        RuntimeCoreService.StartRemoteDesktopResponse response = await startRemoteDesktopCompletion.Task;
        return response.Success;
    }

    /// <summary>
    ///     Stops the remote desktop.
    /// </summary>
    public async Task<bool> StopRemoteDesktopAsync()
    {
        RuntimeCoreService.RemoteDesktopRequest request = new()
        {
            StopRemoteDesktopRequest = new RuntimeCoreService.StopRemoteDesktopRequest()
        };

        // Same request and response pairing as StartRemoteDesktopAsync, using the stop completion;
        // the stop request carries no fields.
        stopRemoteDesktopCompletion = new TaskCompletionSource<RuntimeCoreService.StopRemoteDesktopResponse>();
        await remoteDesktopCall!.RequestStream.WriteAsync(request);
        RuntimeCoreService.StopRemoteDesktopResponse response = await stopRemoteDesktopCompletion.Task;
        return response.Success;
    }

    /// <summary>
    ///     Restarts a remote desktop session with a specified session ID.
    /// </summary>
    public async Task<bool> RestartRemoteDesktopAsync(int sessionID)
    {
        RuntimeCoreService.RemoteDesktopRequest request = new()
        {
            RestartRemoteDesktop = new RuntimeCoreService.RestartRemoteDesktopRequest { SessionID = sessionID }
        };

        // Uses the RestartRemoteDesktop oneof field and its own completion, so a restart waits
        // independently of pending start or stop requests.
        restartRemoteDesktopCompletion = new TaskCompletionSource<RuntimeCoreService.RestartRemoteDesktopResponse>();
        await remoteDesktopCall!.RequestStream.WriteAsync(request);
        RuntimeCoreService.RestartRemoteDesktopResponse response = await restartRemoteDesktopCompletion.Task;
        return response.Success;
    }

    public async Task ExecuteCADAsync()
    {
        // Unary call with an Empty request; the response is ignored.
        await ExecuteCADAsync(new Empty());
    }

    #endregion

    #region Process Methods

    /// <summary>
    ///     Kill a process in the operating system.
    /// </summary>
    public async Task<bool> KillProcessAsync(int pid)
    {
        RuntimeCoreService.KillProcessResponse response =
            await KillProcessAsync(new RuntimeCoreService.KillProcessRequest { ProcessID = pid });

        return response.Success;
    }

    #endregion

    #region File Explorer Methods

    public async Task<IReadOnlyCollection<FolderContentItem>> GetFolderContentAsync(string path)
    {
        RuntimeCoreService.GetFolderContentResponse response = await GetFolderContentAsync(
            new RuntimeCoreService.GetFolderContentRequest { Path = path });

        // Each protobuf item becomes a model item through
        // MessageHelpers.DeserializeFolderContentItem; ToList materializes the list before it is
        // returned as a read-only collection.
        return response.FolderContentItems.Select(MessageHelpers.DeserializeFolderContentItem).ToList();
    }

    /// <summary>
    ///     Retrieves information about a specified folder.
    /// </summary>
    public async Task<FolderInformationResult> GetFolderInformationAsync(string path)
    {
        RuntimeCoreService.FolderInformationRequest request = new()
        {
            Path = path
        };

        // Goes over the send-files stream, not a unary call, so StartSendFiles must have opened
        // sendFilesCall; CheckSendFilesDuplexStreamState completes this source when a
        // FolderInformationResponse arrives.
        folderInformationCompletion = new TaskCompletionSource<RuntimeCoreService.FolderInformationResponse>();
        await sendFilesCall!.RequestStream.WriteAsync(new RuntimeCoreService.SendFilesRequest
        {
            FolderInformationRequest = request
        });

        RuntimeCoreService.FolderInformationResponse result = await folderInformationCompletion.Task;

        // Name, path and size come from the nested FolderInformation message, and CustomMessage
        // comes from the outer response.
        return new FolderInformationResult(result.CustomMessage, result.FolderInformation.Name,
            result.FolderInformation.Path, result.FolderInformation.Size);
    }

    /// <summary>
    ///     Retrieves information about a specified file.
    /// </summary>
    public async Task<FileInformationResult> GetFileInformationAsync(string path)
    {
        RuntimeCoreService.FileInformationRequest request = new()
        {
            Path = path
        };

        // Same pattern as GetFolderInformationAsync, completed by the reader's
        // FileInformationResponse case.
        fileInformationCompletion = new TaskCompletionSource<RuntimeCoreService.FileInformationResponse>();
        await sendFilesCall!.RequestStream.WriteAsync(new RuntimeCoreService.SendFilesRequest
        {
            FileInformationRequest = request
        });

        RuntimeCoreService.FileInformationResponse result = await fileInformationCompletion.Task;

        // Creation and last-write times are passed through as tick counts without conversion.
        return new FileInformationResult(result.CustomMessage, result.FileInformation.Name,
            result.FileInformation.FullPath, result.FileInformation.Size,
            result.FileInformation.CreationTimeInTicks, result.FileInformation.LastWriteTimeInTicks,
            result.FileInformation.Extension);
    }

    /// <summary>
    /// Yields exactly one chunk, the one the server returns for this path and offset, and then the
    /// sequence ends; the chunk carries the server's IsLast flag. The local token source is not
    /// cancelled in this method.
    /// </summary>
    public async IAsyncEnumerable<ReadFileContentChunkResult> ReadFileContentAsync(string path, long offset)
    {
        RuntimeCoreService.ReadFileContentRequest request = new() { Path = path, Offset = offset };
        var cancellationTokenSource = new CancellationTokenSource();

        yield return
            await ReadFileContentChunkAsync(request, cancellationTokenSource
                .Token);
    }

    /// <summary>
    ///     Requests a chunk of the content of a file from a specified path and offset.
    /// </summary>
    private async Task<ReadFileContentChunkResult> ReadFileContentChunkAsync(
        RuntimeCoreService.ReadFileContentRequest request, CancellationToken cancellationToken)
    {
        // Replaced on every chunk request; CheckSendFilesDuplexStreamState completes it with the
        // next ReadFileContentResponse.
        readFileContentCompletion = new TaskCompletionSource<RuntimeCoreService.ReadFileContentResponse>();

        // Send the initial ReadFileContentRequest to the server
        await sendFilesCall!.RequestStream.WriteAsync(new RuntimeCoreService.SendFilesRequest
        {
            ReadFileContentRequest = request
        });

        // Register a callback to be called when the cancellation is requested
        cancellationToken.Register(() => StopSendFilesAsync());

        // Waits for the reader to deliver the content response; nothing here times out.
        RuntimeCoreService.ReadFileContentResponse content = await readFileContentCompletion.Task;
        // ToByteArray copies the content out of the immutable ByteString into a new array owned by
        // the result.
        return new ReadFileContentChunkResult(content.Content.ToByteArray(), content.IsLast);
    }

    /// <summary>
    ///     Stops the send files operation when a cancellation is requested.
    /// </summary>
    public async Task StopSendFilesAsync()
    {
        RuntimeCoreService.SendFilesRequest request =
            new() { StopFileSendingRequest = new RuntimeCoreService.StopFileSendingRequest() };

        // Writes the stop message on the send-files stream, so sendFilesCall must be open; it does
        // not wait for any reply.
        await sendFilesCall!.RequestStream.WriteAsync(request);
    }

    /// <summary>
    ///     Starts a duplex stream to send files from the service to the client.
    /// </summary>
    private void StartSendFiles()
    {
        // The lock makes the null check and the open atomic against other callers of this method,
        // so at most one send-files call is opened here at a time.
        lock (sendFilesLock)
        {
            if (sendFilesCall is null)
            {
                try
                {
                    sendFilesCancellation = new CancellationTokenSource();
                    sendFilesCall = SendFiles(cancellationToken: sendFilesCancellation.Token);
                    sendFilesStarted = false;
                    // The reader task starts after sendFilesCall is assigned, because its first
                    // step dereferences that field.
                    sendFilesTask = Task.Run(CheckSendFilesDuplexStreamState);
                }
                catch (Exception ex)
                {
                    // Errors from opening the call are logged and not rethrown, leaving
                    // sendFilesCall null so a later call can retry.
                    clientLogger.LogError(ex, "Exception occured in SendFilesDuplexStream");
                }
            }
        }
    }

    /// <summary>
    ///     Checks the state of the send files duplex stream and responds accordingly.
    /// </summary>
    private async Task CheckSendFilesDuplexStreamState()
    {
        // Reads responses until the server ends the stream; cancelling the call makes MoveNext
        // throw, which ends this task with that exception instead of reaching the cleanup below.
        while (true)
        {
            // MoveNext returning false means the server finished the stream: the flag is set, the
            // token source is cancelled and cleared, and sendFilesCall is nulled so StartSendFiles
            // can open a fresh call.
            if (!await sendFilesCall!.ResponseStream.MoveNext())
            {
                sendFilesStarted = true;
                if (sendFilesCancellation is not null)
                {
                    await sendFilesCancellation.CancelAsync();
                    sendFilesCancellation = null;
                }

                sendFilesCall = null;
                break;
            }

            RuntimeCoreService.SendFilesResponse response = sendFilesCall.ResponseStream.Current;

            // The oneof ActionCase picks which pending completion receives the payload; a response
            // whose completion is still null, or of an unhandled kind, is dropped. SetResult
            // throws on a source that has already completed, so each response of a kind must
            // follow a new request of that kind or this loop ends with an exception.
            switch (response.ActionCase)
            {
                case RuntimeCoreService.SendFilesResponse.ActionOneofCase.FolderInformationResponse:
                    folderInformationCompletion?.SetResult(response.FolderInformationResponse);
                    break;
                case RuntimeCoreService.SendFilesResponse.ActionOneofCase.FileInformationResponse:
                    fileInformationCompletion?.SetResult(response.FileInformationResponse);
                    break;
                case RuntimeCoreService.SendFilesResponse.ActionOneofCase.ReadFileContentResponse:
                    readFileContentCompletion?.SetResult(response.ReadFileContentResponse);
                    break;
                default: break;
            }
        }
    }

    /// <summary>
    ///     Renames a file or folder at the specified path with a new name.
    /// </summary>
    public async Task<RenameFileResult> RenameFileAsync(string oldPath, string newPath, bool isFolder)
    {
        RuntimeCoreService.RenameFileResponse response = await RenameFileAsync(
            new RuntimeCoreService.RenameFileRequest
            {
                OldPath = oldPath,
                NewPath = newPath,
                IsFolder = isFolder
            });

        // Success and CustomMessage are copied unchanged into the result record; DeleteFileAsync
        // and CreateFolderAsync below follow the same pattern.
        return new RenameFileResult(response.Success, response.CustomMessage);
    }

    /// <summary>
    ///     Deletes a file or folder at the specified path.
    /// </summary>
    public async Task<DeleteFileResult> DeleteFileAsync(string path, bool isFolder)
    {
        RuntimeCoreService.DeleteFileResponse response = await DeleteFileAsync(
            new RuntimeCoreService.DeleteFileRequest
            {
                Path = path,
                IsFolder = isFolder
            });

        return new DeleteFileResult(response.Success, response.CustomMessage);
    }

    /// <summary>
    ///     Creates a folder at the specified path with the given name.
    ///     The folder will overwrite an existing folder depending on the value of the overwriteOrResume parameter.
    /// </summary>
    public async Task<CreateFolderResult> CreateFolderAsync(string path, string name,
        bool overwriteOrResume)
    {
        // OverwriteOrResume is forwarded as is; the folder itself is created by the server.
        RuntimeCoreService.CreateFolderResponse response = await CreateFolderAsync(
            new RuntimeCoreService.CreateFolderRequest
            {
                Path = path,
                Name = name,
                OverwriteOrResume = overwriteOrResume
            });
        return new CreateFolderResult(response.Success, response.CustomMessage);
    }

    /// <summary>
    ///     Checks the existence of a file at the specified path.
    /// </summary>
    public async Task<CheckFileExistenceResult> CheckFileExistenceAsync(string path, string name)
    {
        RuntimeCoreService.CheckFileExistenceResponse response = await CheckFileExistenceAsync(
            new RuntimeCoreService.CheckFileExistenceRequest
            {
                Path = path,
                FileName = name
            });

        // IsExists from the response becomes the result's first value; path and file name are sent
        // as separate fields rather than combined here.
        return new CheckFileExistenceResult(response.IsExists, response.CustomMessage);
    }

    /// <summary>
    ///     Sets the file information for a specified file.
    /// </summary>
    public async Task SetFileInformationAsync(FileInformation fileInformation)
    {
        // Each field of the model FileInformation is copied one for one into the protobuf message,
        // with times kept as raw ticks.
        RuntimeCoreService.SetFileInformationRequest request = new()
        {
            FileInformation = new RuntimeCoreService.FileInformation
            {
                Name = fileInformation.Name,
                FullPath = fileInformation.FullPath,
                Size = fileInformation.Size,
                CreationTimeInTicks = fileInformation.CreationTimeInTicks,
                LastWriteTimeInTicks = fileInformation.LastWriteTimeInTicks,
                Extension = fileInformation.Extension
            }
        };

        // The response is discarded; only an RPC failure reaches the caller, as an exception from
        // the await.
        await SetFileInformationAsync(request);
    }

    /// <summary>
    ///     Determines which file the client can write to.
    /// </summary>
    public async Task<CanCreateFileResult> CanCreateFileAsync(string path, string name, bool overwrite,
        bool resume, CancellationToken cancellationToken)
    {
        RuntimeCoreService.CanCreateFileRequest request = new()
        {
            Path = path,
            Name = name,
            Overwrite = overwrite,
            Resume = resume
        };

        // The registration passes this call's completion source as state, so cancelling the token
        // cancels that exact instance even if the field is later replaced, and the await below
        // then throws TaskCanceledException. The using disposes the registration when the method
        // returns.
        canCreateFileCompletion = new TaskCompletionSource<RuntimeCoreService.CanCreateFileResponse>();
        using CancellationTokenRegistration registration = cancellationToken.Register(
            state => ((TaskCompletionSource<RuntimeCoreService.CanCreateFileResponse>)state!).TrySetCanceled(),
            canCreateFileCompletion);

        // Needs StartReceiveFile to have opened receiveFileCall; the token also aborts a write
        // still in progress.
        await receiveFileCall!.RequestStream.WriteAsync(
            new RuntimeCoreService.ReceiveFileRequest { CanCreateFileRequest = request },
            cancellationToken);

        RuntimeCoreService.CanCreateFileResponse result = await canCreateFileCompletion!.Task;

        return new CanCreateFileResult(result.Success, result.CustomMessage);
    }

    /// <summary>
    ///     Writes the content of a file to the server.
    /// </summary>
    public async IAsyncEnumerable<WriteFileContentChunkResult> WriteFileContentAsync(
        IAsyncEnumerable<FileContentChunk> fileContentStream,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        // Ids restart at zero for every enumeration and are stamped onto each chunk with a with
        // expression, leaving the caller's chunk objects unchanged. For chunks A, B and C the
        // server receives ids 0, 1 and 2, unless a result with NextChunk equal to -1 arrives
        // first; that result is still yielded and no further chunks are read.
        var currentId = 0;

        // WithCancellation forwards the token to the source enumerator, and the
        // EnumeratorCancellation attribute merges in a token supplied through this method's own
        // WithCancellation.
        await foreach (FileContentChunk? chunk in fileContentStream.WithCancellation(cancellationToken))
        {
            WriteFileContentChunkResult result = await WriteFileContentChunkAsync(
                chunk with { Id = currentId },
                cancellationToken);

            yield return result;

            if (result.NextChunk == -1)
                break;

            ++currentId;
        }
    }

    /// <summary>
    ///     Writes the content of a file chunk to the server.
    /// </summary>
    private async Task<WriteFileContentChunkResult> WriteFileContentChunkAsync(FileContentChunk fileContentStreamItem,
        CancellationToken cancellationToken)
    {
        // ByteString.CopyFrom copies the bytes, so the caller may reuse its buffer once this
        // method returns.
        var request = new RuntimeCoreService.WriteFileContentChunkRequest
        {
            Id = fileContentStreamItem.Id,
            FileContent = new RuntimeCoreService.FileContentChunk
            {
                Content = ByteString.CopyFrom(fileContentStreamItem.Chunk),
                IsLast = fileContentStreamItem.IsLast
            },
            AllowToMove = fileContentStreamItem.AllowToMove
        };

        // Same per-instance cancellation as CanCreateFileAsync: cancelling the token fails this
        // chunk's completion and the await throws.
        writeFileContentCompletion = new TaskCompletionSource<RuntimeCoreService.WriteFileContentResponse>();
        using CancellationTokenRegistration registration = cancellationToken.Register(
            state => ((TaskCompletionSource<RuntimeCoreService.WriteFileContentResponse>)state!).TrySetCanceled(),
            writeFileContentCompletion);

        await receiveFileCall!.RequestStream.WriteAsync(
            new RuntimeCoreService.ReceiveFileRequest { WriteFileContentChunkRequest = request },
            cancellationToken);

        RuntimeCoreService.WriteFileContentResponse result = await writeFileContentCompletion!.Task;

        // The result is built from Success and CustomMessage only.
        return new WriteFileContentChunkResult(result.Success, result.CustomMessage);
    }

    /// <summary>
    ///     Starts a duplex stream to write files from the client to the service.
    /// </summary>
    private void StartReceiveFile(CancellationToken cancellationToken)
    {
        // Opens the receive-file stream only while receiveFileCall is null; when a call already
        // exists the method returns before registering the new token, so only the token from the
        // opening call is tied to CancelReceiveFilesDuplexStream.
        lock (receiveFileLock)
        {
            if (receiveFileCall is not null)
                return;

            try
            {
                receiveFileStarted = false;
                receiveFileCancellation = new CancellationTokenSource();
                receiveFileCall =
                    ReceiveFile(cancellationToken: receiveFileCancellation.Token);
                receiveFileTask = Task.Run(StartSecondaryOperationAsync);

                cancellationToken.Register(CancelReceiveFilesDuplexStream);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; if ReceiveFile throws, receiveFileCall stays
                // null and a later call tries to open again.
                clientLogger.LogError(ex, "Exception occured in starting receive files stream");
            }
        }
    }

    /// <summary>
    ///     Cancels the receive files duplex stream.
    /// </summary>
    private void CancelReceiveFilesDuplexStream()
    {
        // Sets receiveFileStarted and nothing else: the call, its token source and the reader task
        // are left running.
        receiveFileStarted = true;
    }

    /// <summary>
    ///     Gets the system temporary directory path of the client
    /// </summary>
    public async Task<string> GetSystemTemporaryDirectoryAsync()
    {
        // Unary call with an Empty request; returns the DirPath string from the response as is.
        RuntimeCoreService.GetTempDirPathResponse response = await GetSystemTemporaryDirectoryAsync(new Empty());
        return response.DirPath;
    }

    /// <summary>
    ///     Executes a program with the specified program path, arguments, and session ID in the operating system.
    /// </summary>
    public async Task<ExecuteProgramResult> ExecuteProgramAsync(string programPath, string arguments
        , int sessionID)
    {
        // Program path, arguments and target session ID go in one unary request; Success and
        // CustomMessage come back in the result.
        RuntimeCoreService.ExecuteProgramResponse response = await ExecuteProgramAsync(
            new RuntimeCoreService.ExecuteProgramRequest
            {
                ProgramPath = programPath,
                Arguments = arguments,
                SessionID = sessionID
            });

        return new ExecuteProgramResult(response.Success, response.CustomMessage);
    }

    /// <summary>
    ///     Schedules a pc restart.
    /// </summary>
    public async Task<bool> ScheduleRestartAsync()
    {
        RuntimeCoreService.ScheduleRestartResponse response = await ScheduleRestartAsync(new Empty());
        return response.Success;
    }

    /// <summary>
    ///     Starts the SEC service remote.
    /// </summary>
    public async Task<bool> StartSECServiceAsync()
    {
        RuntimeCoreService.StartSecServiceResponse response = await StartSECServiceAsync(new Empty());
        return response.Success;
    }

    /// <summary>
    ///     Reboots the operating system.
    /// </summary>
    public async Task RebootAsync()
    {
        // Unary call; the response is ignored, so only an RPC failure reaches the caller.
        await RebootAsync(new Empty());
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    ///     Cancels all ongoing operations and disposes the client.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        // Shuts the three duplex streams down in a fixed order, remote desktop, then send files,
        // then receive file, and waits for each background task before moving on to the next.
        clientLogger.LogInformation("Cancelling all ongoing operations...");

        if (remoteDesktopCancellation != null)
        {
            // CompleteAsync half-closes the request stream before the token is cancelled, telling
            // the server no more requests follow; the field is then cleared, so a second dispose
            // skips this block.
            if (remoteDesktopCall != null)
                await remoteDesktopCall.RequestStream.CompleteAsync();
            await remoteDesktopCancellation.CancelAsync();
            remoteDesktopCancellation = null;
        }

        // Awaited without a catch: a faulted pump task rethrows here and ends DisposeAsync before
        // the later blocks run.
        if (remoteDesktopTask != null)
            await remoteDesktopTask;

        // If the reader already saw the server end the stream, it cleared sendFilesCancellation
        // and sendFilesCall, so this block is skipped and only the finished task is awaited.
        if (sendFilesCancellation != null)
        {
            if (sendFilesCall != null)
                await sendFilesCall.RequestStream.CompleteAsync();
            await sendFilesCancellation.CancelAsync();
            sendFilesCancellation = null;
        }

        if (sendFilesTask != null)
        {
            try
            {
                // Cancelling the call makes the reader's MoveNext throw; those cancellation
                // exceptions are expected here and swallowed, while any other failure propagates.
                await sendFilesTask;
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.Cancelled)
            {
            }
            catch (OperationCanceledException)
            {
            }
        }

        if (receiveFileCancellation != null)
        {
            if (receiveFileCall != null)
                await receiveFileCall.RequestStream.CompleteAsync();
            // Same shutdown sequence for the receive-file stream; its task is then awaited without
            // catching cancellation exceptions.
            await receiveFileCancellation.CancelAsync();
            receiveFileCancellation = null;
        }

        if (receiveFileTask != null)
            await receiveFileTask;

        clientLogger.LogInformation("All ongoing operations have been cancelled");
    }

    #endregion
}
