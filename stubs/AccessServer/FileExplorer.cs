// The stand-in's supervisor at work on the device: the file explorer, processes, remote desktop
// and reboot (the device's InteractiveFileExplorer; messages in FileExplorerMessages.cs). Each
// command acts as the supervisor connected last; a path ending in "/" names a folder.
using System.Collections;

internal static partial class Program
{
    private const string ExplorerUsage = "ls <folder> | stat <path>[/] | get <remote> <local> | put <local> <remote> | mv <old>[/] <new> | rm <path>[/] | " +
        "mkdir <folder> <name> | exists <folder> <name> | cancreate <folder> <name> [overwrite|resume] | tmp | kill <pid> | exec <program> [arguments] | rd-start [session] | rd-stop | reboot";
    private const int PieceSize = 64 * 1024;
    // Files being fetched with get: the device's path and the local file.
    private static readonly Dictionary<string, (string Local, FileStream File)> Downloads = new();

    /// <summary>A supervisor's command; false when the words are none of them.</summary>
    private static bool SupervisorCommand(string[] words)
    {
        string Arg(int i) => words.ElementAtOrDefault(i) ?? throw new InvalidOperationException(ExplorerUsage);
        string[] rest = (words.ElementAtOrDefault(2) ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "ls":
                Ask(RemoteControlMessageType.RequestFolderContent, new FilePathRequest { Path = Arg(1) });
                break;
            case "stat":
                Ask(RemoteControlMessageType.DirectoryContentRequest, new FilePathRequest { Path = Entry(Arg(1), out bool folder), IsFolder = folder });
                break;
            case "get":
                Downloads[Arg(1)] = (Arg(2), null);
                Ask(RemoteControlMessageType.SendFile, new FilePathRequest { Path = Arg(1) });
                break;
            case "put":
                byte[] content = File.ReadAllBytes(Arg(1));
                int count = Math.Max(1, (content.Length + PieceSize - 1) / PieceSize);
                for (int i = 0; i < count; i++)
                    Ask(RemoteControlMessageType.SendFileV2, new FileChunk
                    {
                        Path = Arg(2), TotalSize = content.Length, Sequence = i,
                        Actions = (i == 0 ? "Create," : "") + "Append" + (i == count - 1 ? ",Close" : ""),
                        Data = content.Skip(i * PieceSize).Take(PieceSize).ToArray()
                    });
                break;
            case "mv":
                Ask(RemoteControlMessageType.RenameFile, new FileRenameRequest { OldPath = Entry(Arg(1), out folder), NewPath = Entry(Arg(2), out _), IsFolder = folder });
                break;
            case "rm":
                Ask(RemoteControlMessageType.DeleteFile, new FilePathRequest { Path = Entry(Arg(1), out folder), IsFolder = folder });
                break;
            case "mkdir" or "exists" or "cancreate":
                var name = new FileNameRequest { Path = Arg(1), Name = rest.FirstOrDefault() ?? Arg(2), Overwrite = rest.Contains("overwrite"), Resume = rest.Contains("resume") };
                Ask(words[0] == "mkdir" ? RemoteControlMessageType.CreateFolderRequest
                    : words[0] == "exists" ? RemoteControlMessageType.ResolveFolderPathRequest : RemoteControlMessageType.FileCopyRequest, name);
                break;
            case "tmp":
                Ask(RemoteControlMessageType.SystemTemporaryDirectoryRequest, null);
                break;
            case "kill":
                Ask(RemoteControlMessageType.KillProcess, new ProgramRequest { Id = int.Parse(Arg(1)) });
                break;
            case "exec":
                Ask(RemoteControlMessageType.ExecuteCommand, new ProgramRequest { Path = Arg(1), Arguments = words.ElementAtOrDefault(2) ?? "" });
                break;
            case "rd-start":
                Ask(RemoteControlMessageType.RequestScreenRefreshV2, new ProgramRequest { Id = int.Parse(words.ElementAtOrDefault(1) ?? "0") });
                break;
            case "rd-stop":
                Ask(RemoteControlMessageType.Disconnect, null);
                break;
            case "reboot":
                Ask(RemoteControlMessageType.Reboot, null);
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>The device's answer to a supervisor's request; false when the message is none of them.</summary>
    private static bool SupervisorReply(RemoteControlMessageType type, ProtectedBlob blob)
    {
        switch (type)
        {
            case RemoteControlMessageType.ReplyFolderContentV2:
                var list = ObjectSerializer.Deserialize<FolderContentReply>(blob.Payload);
                Print($"< {type} {list.Path}: {list.Entries.Count} entries" + string.Concat(list.Entries.Select(e =>
                    $"\n  {(e.IsFolder ? "d" : "-")} {e.Size,10} {e.Modified:yyyy-MM-dd HH:mm:ss} {e.Name}")));
                break;
            case RemoteControlMessageType.DirectoryContentReplyV2:
                Print($"< {type} {Text(ObjectSerializer.Deserialize<FileInfoMessage>(blob.Payload))}");
                break;
            case RemoteControlMessageType.SendFileReply:
                var piece = ObjectSerializer.Deserialize<FileChunk>(blob.Payload);
                Print($"< {type} {Text(piece)}");
                if (!Downloads.TryGetValue(piece.Path, out var download))
                    break;
                if (piece.Result != "Success")
                    Downloads.Remove(piece.Path);
                else
                {
                    download.File ??= File.Create(download.Local);
                    download.File.Write(piece.Data ?? []);
                    Downloads[piece.Path] = download;
                    if (piece.Actions.Contains("Close"))
                    {
                        Downloads.Remove(piece.Path);
                        Print($"saved {download.Local} ({download.File.Length} bytes)");
                        download.File.Dispose();
                    }
                }
                break;
            case RemoteControlMessageType.SendFileV2:
                Print($"< {type} {Text(ObjectSerializer.Deserialize<FileChunk>(blob.Payload))}");
                break;
            case RemoteControlMessageType.CreateFolderReply or RemoteControlMessageType.ResolveFolderPathReply or RemoteControlMessageType.FileCopyReply
                or RemoteControlMessageType.RenameFile or RemoteControlMessageType.DeleteFile or RemoteControlMessageType.SystemTemporaryDirectoryReply
                or RemoteControlMessageType.KillProcessReply or RemoteControlMessageType.ExecuteCommandReply
                or RemoteControlMessageType.ReplyScreenRefreshV2 or RemoteControlMessageType.DisconnectReply or RemoteControlMessageType.RebootReply:
                Print($"< {type} {Text(ObjectSerializer.Deserialize<FileResultReply>(blob.Payload))}");
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>A path ending in "/" names a folder (sent without the "/").</summary>
    private static string Entry(string path, out bool folder)
    {
        folder = path.Length > 1 && path.EndsWith('/');
        return folder ? path.TrimEnd('/') : path;
    }

    /// <summary>Sends a request as the supervisor connected last, named in the frame header.</summary>
    private static void Ask(RemoteControlMessageType type, object body)
    {
        Visitor visitor = Supervisors.LastOrDefault() ?? throw new InvalidOperationException("no supervisor is connected (supervisor-connect <name>)");
        byte[] payload = body == null ? null : ObjectSerializer.Serialize(body, false);
        visitor.Device.Stream?.Write(PacketFrame.Encode(new ProtectedBlob(visitor.Id.ToByteArray(), null, type, payload)));
        Print($"> {type} {Text(body)}");
    }

    /// <summary>Fields as Describe gives them, with a byte count for data and lists written out.</summary>
    private static string Text(object body) => body == null ? "" : string.Join(" ", body.GetType().GetFields().Select(field => field.Name + "=" + field.GetValue(body) switch
    {
        byte[] bytes => $"{bytes.Length} bytes",
        IList list and not Array => string.Join(",", list.Cast<object>()),
        var value => value
    }));
}
