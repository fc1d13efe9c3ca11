using System.Collections.Concurrent;
using System.Threading.Channels;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations;
using Runtime.FileExplorer.Model;
using Action = Runtime.FileExplorer.Model.FileContentChunk.FileContentActionType;
using Request = RemoteControlMessageType;

namespace Runtime.FileExplorer;

/// <summary>
/// The device's side of a supervisor's file explorer and remote control: takes the remote-control
/// requests of connected supervisors from the agent (AgentController.SupervisorRequest), runs each
/// through the core (ICoreFileTransfer, ICoreProcesses, ICoreRemoteDesktop, ICoreRebootSystem)
/// and answers the supervisor with the core's result. The messages are listed in
/// FileExplorerMessages.cs. It joins the agent when the host starts.
/// </summary>
internal sealed class InteractiveFileExplorer : IHostedService
{
    private static readonly HashSet<Request> Requests =
    [
        Request.RequestFolderContent, Request.DirectoryContentRequest, Request.SendFile, Request.SendFileNotify,
        Request.SetFileMetadata, Request.CreateFolderRequest, Request.ResolveFolderPathRequest, Request.FileCopyRequest,
        Request.RenameFile, Request.DeleteFile, Request.SystemTemporaryDirectoryRequest, Request.KillProcess,
        Request.ExecuteCommand, Request.RequestScreenRefreshV2, Request.Disconnect, Request.Reboot
    ];

    private readonly AgentController _agent;
    private readonly ICoreFileTransfer _files;
    private readonly ICoreProcesses _processes;
    private readonly ICoreRemoteDesktop _desktop;
    private readonly ICoreRebootSystem _reboot;
    private readonly ILogger<InteractiveFileExplorer> _logger;
    // The file each supervisor is sending, piece by piece, to the core's writer.
    private readonly ConcurrentDictionary<Guid, Channel<FileContentChunk>> _uploads = new();

    public InteractiveFileExplorer(AgentController agent, ICoreFileTransfer files, ICoreProcesses processes, ICoreRemoteDesktop desktop, ICoreRebootSystem reboot, ILogger<InteractiveFileExplorer> logger)
    {
        _agent = agent;
        _files = files;
        _processes = processes;
        _desktop = desktop;
        _reboot = reboot;
        _logger = logger;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _agent.SupervisorRequest += OnRequest;
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _agent.SupervisorRequest -= OnRequest;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs on the link's receive worker: a piece of a file the supervisor sends is queued at once,
    /// in order; every other request runs on its own and is answered when the core has answered.
    /// </summary>
    private bool OnRequest(byte[] supervisor, ProtectedBlob blob)
    {
        Request type = blob.Header.messageType;
        if (type == Request.SendFileV2)
            Receive(supervisor, PeerSession2.Read<FileChunk>(blob));
        else if (Requests.Contains(type))
            Run(() => HandleAsync(supervisor, type, blob));
        else
            return false;
        return true;
    }

    private async Task HandleAsync(byte[] supervisor, Request type, ProtectedBlob blob)
    {
        _logger.LogDebug("{Request} from a supervisor", type);
        switch (type)
        {
            case Request.RequestFolderContent:
                string folder = PeerSession2.Read<FilePathRequest>(blob).Path;
                var items = await _files.GetFolderContentAsync(folder);
                Answer(supervisor, Request.ReplyFolderContentV2, new FolderContentReply
                {
                    Path = folder,
                    Entries = items.Select(i => new FolderEntry { Name = i.Path, IsFolder = i.IsFolder, Size = i.Size, Modified = i.DateModified }).ToList()
                });
                break;
            case Request.DirectoryContentRequest:
                var entry = PeerSession2.Read<FilePathRequest>(blob);
                Answer(supervisor, Request.DirectoryContentReplyV2, entry.IsFolder
                    ? Information(await _files.GetFolderInformationAsync(entry.Path), entry.Path)
                    : Information(await _files.GetFileInformationAsync(entry.Path), entry.Path));
                break;
            case Request.SendFile:
                await SendAsync(supervisor, PeerSession2.Read<FilePathRequest>(blob));
                break;
            case Request.SendFileNotify:
                await _files.StopSendFilesAsync();
                break;
            case Request.SetFileMetadata:
                var times = PeerSession2.Read<FileInfoMessage>(blob);
                await _files.SetFileInformationAsync(new FileInformation(times.Path, times.LastAccessTime, times.LastWriteTime, times.CreationTime));
                break;
            case Request.CreateFolderRequest:
                var name = PeerSession2.Read<FileNameRequest>(blob);
                Answer(supervisor, Request.CreateFolderReply, Result(await _files.CreateFolderAsync(name.Path, name.Name, name.Overwrite), Path.Combine(name.Path, name.Name)));
                break;
            case Request.ResolveFolderPathRequest:
                name = PeerSession2.Read<FileNameRequest>(blob);
                var found = await _files.CheckFileExistenceAsync(name.Path, name.Name);
                Answer(supervisor, Request.ResolveFolderPathReply, Result(found, Path.Combine(name.Path, name.Name), (found as CheckFileExistenceSuccess)?.Size ?? 0));
                break;
            case Request.FileCopyRequest:
                name = PeerSession2.Read<FileNameRequest>(blob);
                Answer(supervisor, Request.FileCopyReply, Result(await _files.CanCreateFileAsync(name.Path, name.Name, name.Overwrite, name.Resume, CancellationToken.None), Path.Combine(name.Path, name.Name)));
                break;
            case Request.RenameFile:
                var rename = PeerSession2.Read<FileRenameRequest>(blob);
                Answer(supervisor, Request.RenameFile, Result(await _files.RenameFileAsync(rename.OldPath, rename.NewPath, rename.IsFolder), rename.NewPath));
                break;
            case Request.DeleteFile:
                entry = PeerSession2.Read<FilePathRequest>(blob);
                Answer(supervisor, Request.DeleteFile, Result(await _files.DeleteFileAsync(entry.Path, entry.IsFolder), entry.Path));
                break;
            case Request.SystemTemporaryDirectoryRequest:
                string temporary = await _files.GetSystemTemporaryDirectoryAsync();
                Answer(supervisor, Request.SystemTemporaryDirectoryReply, new FileResultReply { Result = temporary == "" ? "GenericError" : "Success", Path = temporary });
                break;
            case Request.KillProcess:
                Answer(supervisor, Request.KillProcessReply, Done(await _processes.KillProcessAsync(PeerSession2.Read<ProgramRequest>(blob).Id)));
                break;
            case Request.ExecuteCommand:
                var program = PeerSession2.Read<ProgramRequest>(blob);
                Answer(supervisor, Request.ExecuteCommandReply, Result(await _files.ExecuteProgramAsync(program.Path, program.Arguments, program.Id), program.Path));
                break;
            case Request.RequestScreenRefreshV2:
                Answer(supervisor, Request.ReplyScreenRefreshV2, Done(await _desktop.StartRemoteDesktopAsync(PeerSession2.Read<ProgramRequest>(blob).Id)));
                break;
            case Request.Disconnect:
                Answer(supervisor, Request.DisconnectReply, Done(await _desktop.StopRemoteDesktopAsync()));
                break;
            case Request.Reboot:
                // The core gives no result of its own: it logs a reboot it cannot start.
                await _reboot.RebootAsync();
                Answer(supervisor, Request.RebootReply, Done(true));
                break;
        }
    }

    /// <summary>
    /// Sends a file in pieces. The core reads any file it is given, so only a file whose
    /// information the core gives (a file the strategy lets a supervisor reach) is read.
    /// </summary>
    private async Task SendAsync(byte[] supervisor, FilePathRequest request)
    {
        FileInformationResult information = await _files.GetFileInformationAsync(request.Path);
        if (information is not FileInformationSuccess)
        {
            Answer(supervisor, Request.SendFileReply, new FileChunk { Result = Code(information), Path = request.Path, Actions = "" });
            return;
        }
        int sequence = 0;
        await foreach (ReadFileContentChunkResult result in _files.ReadFileContentAsync(request.Path, request.Offset))
        {
            FileContentChunk chunk = (result as ReadFileContentChunkSuccess)?.FileContentChunk;
            Answer(supervisor, Request.SendFileReply, new FileChunk
            {
                Result = Code(result), Path = request.Path, TotalSize = chunk?.TotalSize ?? 0,
                Actions = chunk == null ? "" : string.Join(",", chunk.Actions), Data = chunk?.ContentChunk, Sequence = sequence++
            });
        }
    }

    /// <summary>
    /// Queues a piece of the file a supervisor sends. A piece that creates a file opens a new
    /// queue for the core's writer; the piece that closes it ends the queue.
    /// </summary>
    private void Receive(byte[] supervisor, FileChunk piece)
    {
        Action[] actions = piece.Actions.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(Enum.Parse<Action>).ToArray();
        var chunk = new FileContentChunk(piece.Path, piece.TotalSize, actions, piece.Data?.Length ?? 0, piece.Data ?? [],
            new Metadata(piece.Sequence, Path.GetFileName(piece.Path), piece.Path, actions.Contains(Action.Close)));
        var key = new Guid(supervisor);
        if (!_uploads.TryGetValue(key, out var queue))
        {
            if (!actions.Contains(Action.Create))
            {
                Answer(supervisor, Request.SendFileV2, new FileChunk { Result = nameof(WriteFileContentChunkErrorCode.NotFound), Path = piece.Path, Sequence = piece.Sequence });
                return;
            }
            _uploads[key] = queue = Channel.CreateUnbounded<FileContentChunk>();
            Run(() => WriteAsync(supervisor, queue, chunk));
        }
        queue.Writer.TryWrite(chunk);
        if (actions.Contains(Action.Close))
        {
            _uploads.TryRemove(key, out _);
            queue.Writer.TryComplete();
        }
    }

    /// <summary>
    /// Writes the queued pieces with the core and answers each. The core writes wherever it is
    /// told, so the file must first be one the strategy lets a supervisor reach (the existence
    /// check refuses the others); pieces left once the writer stops get the refusal or NotFound.
    /// </summary>
    private async Task WriteAsync(byte[] supervisor, Channel<FileContentChunk> queue, FileContentChunk first)
    {
        string refusal = Code(await _files.CheckFileExistenceAsync(Path.GetDirectoryName(first.Path), Path.GetFileName(first.Path)));
        if (refusal is "Success" or nameof(CheckFileExistenceErrorCode.FileDoesNotExist))
        {
            await foreach (WriteFileContentChunkResult result in _files.WriteFileContentAsync(queue.Reader.ReadAllAsync(), CancellationToken.None))
            {
                Metadata metadata = (result as WriteFileContentChunkSuccess)?.Metadata ?? ((WriteFileContentChunkError)result).Metadata;
                Answer(supervisor, Request.SendFileV2, new FileChunk { Result = Code(result), Path = metadata.MsgPath, Sequence = metadata.MsgSeq });
            }
            refusal = nameof(WriteFileContentChunkErrorCode.NotFound);
        }
        await foreach (FileContentChunk chunk in queue.Reader.ReadAllAsync())
            Answer(supervisor, Request.SendFileV2, new FileChunk { Result = refusal, Path = chunk.Path, Sequence = chunk.Metadata.MsgSeq });
    }

    private void Run(Func<Task> job) => Task.Run(async () =>
    {
        try
        {
            await job();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Cannot handle a supervisor's request");
        }
    });

    private void Answer(byte[] supervisor, Request type, object body)
    {
        if (!_agent.SendToSupervisor(supervisor, type, body))
            _logger.LogWarning("{Reply} not sent to the supervisor", type);
    }

    /// <summary>"Success", or the name of the error code of the core's result.</summary>
    private static string Code(object result) => result?.GetType().GetProperty("ErrorCode")?.GetValue(result)?.ToString() ?? "Success";

    private static FileResultReply Result(object result, string path, long size = 0) => new() { Result = Code(result), Path = path, Size = size };

    private static FileResultReply Done(bool done) => new() { Result = done ? "Success" : "Failed" };

    private static FileInfoMessage Information(object result, string path)
    {
        var message = new FileInfoMessage { Result = Code(result), Path = path, SubFileNames = [], SubFolderNames = [] };
        if (result is FolderInformationSuccess { FolderInfo: var folder })
            (message.LastAccessTime, message.LastWriteTime, message.CreationTime, message.SubFileNames, message.SubFolderNames) =
                (folder.LastAccessTime, folder.LastWriteTime, folder.CreationTime, folder.SubFileNames.ToList(), folder.SubFolderNames.ToList());
        else if (result is FileInformationSuccess { FileInfo: var file })
            (message.LastAccessTime, message.LastWriteTime, message.CreationTime) = (file.LastAccessTime, file.LastWriteTime, file.CreationTime);
        return message;
    }
}
