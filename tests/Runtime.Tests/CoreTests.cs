using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Microsoft.Extensions.Hosting;
using Runtime.CoreOperations;
using Runtime.FileExplorer;
using Runtime.FileExplorer.Model;
using Runtime.Internal;
using Xunit;
using Chunk = Runtime.FileExplorer.Model.FileContentChunk;

namespace Runtime.Tests;

/// <summary>
/// A supervisor's file explorer, processes and remote desktop: the access server stand-in (its own
/// process) plays the supervisor, the agent hands its requests to InteractiveFileExplorer and the
/// real in-process core, joined as Program joins them (AddCoreServices). The folder supervisors may
/// reach is the data folder (AppDataPaths.ProgramDataPath, under the test's working directory).
/// </summary>
[Collection("service")]
public sealed class CoreTests : IDisposable
{
    private readonly AccessServerProcess _server = new();
    private readonly string _previousDirectory = Directory.GetCurrentDirectory();
    private readonly ServiceProvider _services;
    private readonly string _root;
    private readonly System.Collections.Concurrent.ConcurrentQueue<string> _log = new();

    public CoreTests()
    {
        AgentTests.PointAgentAt(_server.Port, RuntimeMode.LOCAL);
        _root = Directory.CreateDirectory(Path.GetFullPath(AppDataPaths.ProgramDataPath)).FullName;
        Directory.CreateDirectory(Path.Combine(_root, "sub"));
        File.WriteAllText(Path.Combine(_root, "a.txt"), "alpha");
        File.WriteAllText(Path.Combine(_root, "sub", "b.txt"), "beta");
        _services = AgentTests.AgentServices()
            .AddLogging(b => b.AddSerilog(new LoggerConfiguration().WriteTo.Sink(new ZENSATIA.Common.PostLogEventSink(_log.Enqueue)).CreateLogger()))
            .AddCoreServices()
            .BuildServiceProvider();
        _services.GetRequiredService<InteractiveFileExplorer>().StartAsync(CancellationToken.None).Wait();
    }

    public void Dispose()
    {
        _services.Dispose();
        _server.Dispose();
        Directory.SetCurrentDirectory(_previousDirectory);
    }

    private string R(string name) => Path.Combine(_root, name);

    /// <summary>Connects the agent and a supervisor, then gives each command (null: none) and the stand-in's line it must print.</summary>
    private void Supervise(params string[] commandsAndLines)
    {
        var session = _services.GetRequiredService<IDataSource>();
        session.Refresh();
        var clock = Stopwatch.StartNew();
        while (session.GetPrimaryKey() != ConnectionState.ConnectedAndValidated && clock.ElapsedMilliseconds < 5000) Thread.Sleep(20);
        _server.Send("supervisor-connect Ann");
        while (_services.GetRequiredService<AgentController>().GetSessionCount() == 0 && clock.ElapsedMilliseconds < 5000) Thread.Sleep(20);
        for (int i = 0; i < commandsAndLines.Length; i += 2)
        {
            if (commandsAndLines[i] != null) _server.Send(commandsAndLines[i]);
            _server.Expect(commandsAndLines[i + 1]);
        }
    }

    private static void Eventually(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 5000) Thread.Sleep(20);
        Assert.True(condition());
    }

    [Fact]
    public void Lists_two_folders() => Supervise(
        "ls " + _root, $"< ReplyFolderContentV2 {_root}: 2 entries", null, "d          0", null, "-          5", // folders first
        "ls " + R("sub"), $"< ReplyFolderContentV2 {R("sub")}: 1 entries", null, " b.txt");

    [Fact]
    public void Reads_a_files_and_a_folders_information() => Supervise(
        "stat " + R("a.txt"), $"Result=Success Path={R("a.txt")} LastAccessTime=",
        $"stat {_root}/", "SubFileNames=a.txt SubFolderNames=sub");

    [Fact]
    public void Downloads_a_file_in_pieces()
    {
        byte[] content = new byte[150_000];
        Random.Shared.NextBytes(content);
        File.WriteAllBytes(R("big.bin"), content);
        Supervise($"get {R("big.bin")} {R("copy.bin")}", "Sequence=2", null, $"saved {R("copy.bin")} (150000 bytes)");
        Assert.Equal(content, File.ReadAllBytes(R("copy.bin")));
    }

    [Fact]
    public void Uploads_a_file_in_pieces()
    {
        byte[] content = new byte[100_000];
        Random.Shared.NextBytes(content);
        string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
        File.WriteAllBytes(local, content);
        Supervise($"put {local} {R("sub/up.bin")}", $"< SendFileV2 Result=Success Path={R("sub/up.bin")}", null, "Sequence=1");
        Eventually(() => File.Exists(R("sub/up.bin")) && File.ReadAllBytes(R("sub/up.bin")).SequenceEqual(content));
        File.Delete(local);
    }

    [Fact]
    public void Renames_deletes_and_creates_a_folder()
    {
        Supervise($"mv {R("a.txt")} {R("c.txt")}", "< RenameFile Result=Success", $"mv {R("sub")}/ {R("sub2")}", "< RenameFile Result=Success",
            $"rm {R("c.txt")}", "< DeleteFile Result=Success", $"mkdir {_root} new", $"< CreateFolderReply Result=Success Path={R("new")}",
            $"rm {R("new")}/", "< DeleteFile Result=Success");
        Assert.Equal(["sub2"], Directory.GetFileSystemEntries(_root).Select(Path.GetFileName));
    }

    [Fact]
    public void Checks_a_files_existence_and_whether_one_can_be_created() => Supervise(
        $"exists {_root} a.txt", "< ResolveFolderPathReply Result=Success Path=" + R("a.txt") + " Size=5",
        $"exists {_root} none.txt", "< ResolveFolderPathReply Result=FileDoesNotExist",
        $"cancreate {_root} a.txt", "< FileCopyReply Result=FileAlreadyExists",
        $"cancreate {_root} a.txt resume", "< FileCopyReply Result=Success",
        $"cancreate {_root} new.txt", "< FileCopyReply Result=Success");

    [Fact]
    public void Gives_the_temporary_folder() => Supervise("tmp", "< SystemTemporaryDirectoryReply Result=Success Path=" + Path.GetTempPath());

    [Fact]
    public void Kills_a_process()
    {
        using var sleeper = Process.Start("sleep", "60");
        Supervise($"kill {sleeper.Id}", "< KillProcessReply Result=Success", $"kill {sleeper.Id}", "< KillProcessReply Result=Failed");
        Assert.True(sleeper.HasExited);
    }

    [Fact]
    public void Runs_a_program_and_the_remote_desktop_as_far_as_this_machine_allows()
    {
        Supervise($"exec /usr/bin/touch {R("made")}", "< ExecuteCommandReply Result=Success", "exec /no/such/program", "< ExecuteCommandReply Result=NotFound",
            "rd-start 1", "< ReplyScreenRefreshV2 Result=Failed", // no session agent program beside the service
            "rd-stop", "< DisconnectReply Result=Success");
        Eventually(() => File.Exists(R("made")));
    }

    [Fact]
    public void Reboots_with_the_cores_result() => Supervise("reboot", "< RebootReply Result=Success"); // no RebootSystem.sh here: the core logs it

    [Fact]
    public void Mistakes_get_the_cores_own_error_results()
    {
        Supervise("ls /etc", "< ReplyFolderContentV2 /etc: 0 entries", "stat /etc/passwd", "Result=NotAccessibleByFileTransfer Path=/etc/passwd",
            "get /etc/passwd /tmp/x", "< SendFileReply Result=NotAccessibleByFileTransfer", $"put {R("a.txt")} /etc/x", "< SendFileV2 Result=NotAccessibleByFileTransfer",
            $"mv {R("a.txt")} {R("sub")}/b.txt", "< RenameFile Result=GenericError", // onto an existing name
            $"mkdir {_root} sub", "< CreateFolderReply Result=DirectoryAlreadyExists",
            $"rm {R("none")}", "< DeleteFile Result=GenericError"); // the special-entry check cannot read a missing entry
        Assert.False(File.Exists("/etc/x"));
    }

    // The rules under them.

    [Fact]
    public void Path_access_and_special_entries_follow_the_strategy()
    {
        var strategy = _services.GetRequiredService<IFileSystemHelperStrategyFactory>().MakeFileSystemHelperStrategy();
        Assert.True(strategy.IsPathAccessibleByFileTransfer(_root));
        Assert.True(strategy.IsPathAccessibleByFileTransfer(R("sub/../a.txt")));
        Assert.False(strategy.IsPathAccessibleByFileTransfer(R("../outside")));
        Assert.False(strategy.IsPathAccessibleByFileTransfer("/etc"));
        Assert.False(strategy.IsPathAccessibleByFileTransfer(""));
        File.WriteAllText(R(".hidden"), "");
        Assert.True(strategy.IsSpecialFSEntry(R(".hidden"))); // a hidden entry counts as special
        File.CreateSymbolicLink(R("to-hidden"), ".hidden"); // a link is judged by its target, found beside it
        Assert.True(strategy.IsSpecialFSEntry(R("to-hidden")));
        File.CreateSymbolicLink(R("loop1"), R("loop2"));
        File.CreateSymbolicLink(R("loop2"), R("loop1"));
        Assert.True(strategy.IsSpecialFSEntry(R("loop1"))); // a cycle of links ends at the link
        Assert.False(strategy.IsSpecialFSEntry(R("a.txt")));
        Assert.False(strategy.IsSpecialFSEntry(R("sub")));
        Supervise($"rm {R(".hidden")}", "< DeleteFile Result=SpecialEntry", $"stat {R(".hidden")}", "Result=SpecialEntry");
    }

    [Fact]
    public async Task Files_are_read_and_written_in_pieces_of_64_KiB()
    {
        var files = _services.GetRequiredService<ICoreFileTransfer>();
        File.WriteAllBytes(R("big.bin"), new byte[150_000]);
        var pieces = await files.ReadFileContentAsync(R("big.bin"), 0).Select(r => ((ReadFileContentChunkSuccess)r).FileContentChunk).ToListAsync();
        Assert.Equal([65536, 65536, 18928], pieces.Select(p => p.Length));
        Assert.Equal(["Create,Append", "Append", "Append,Close"], pieces.Select(p => string.Join(",", p.Actions)));
        var rest = await files.ReadFileContentAsync(R("big.bin"), 100_000).Select(r => ((ReadFileContentChunkSuccess)r).FileContentChunk).ToListAsync();
        Assert.Equal((50_000, 50_000), (rest.Single().TotalSize, rest.Single().Length));
        Assert.Equal(ReadFileContentChunkErrorCode.NotFound, ((ReadFileContentChunkError)await files.ReadFileContentAsync(R("none"), 0).SingleAsync()).ErrorCode);
        // A second download replaces the first: the first ends, the second reads only its own file.
        File.WriteAllBytes(R("next.bin"), Enumerable.Repeat((byte)7, 150_000).ToArray());
        await using var first = files.ReadFileContentAsync(R("big.bin"), 0).GetAsyncEnumerator();
        await using var second = files.ReadFileContentAsync(R("next.bin"), 0).GetAsyncEnumerator();
        Assert.True(await first.MoveNextAsync() && await second.MoveNextAsync());
        Assert.False(await first.MoveNextAsync());
        var others = new List<Chunk>();
        while (await second.MoveNextAsync()) others.Add(((ReadFileContentChunkSuccess)second.Current).FileContentChunk);
        Assert.Equal([65536, 18928], others.Select(p => p.Length));

        Chunk Piece(string path, params Chunk.FileContentActionType[] actions) => new(path, 2, actions, 2, [1, 2], new Metadata(0, "x", path, false));
        async IAsyncEnumerable<Chunk> Stream(params Chunk[] chunks) { foreach (var c in chunks) { await Task.Yield(); yield return c; } }
        var written = await files.WriteFileContentAsync(Stream(Piece(R("w.bin"), Chunk.FileContentActionType.Create, Chunk.FileContentActionType.Append),
            Piece(R("other.bin"), Chunk.FileContentActionType.Append), Piece(R("w.bin"), Chunk.FileContentActionType.Append, Chunk.FileContentActionType.Close)), default).ToListAsync();
        Assert.Equal([typeof(WriteFileContentChunkSuccess), typeof(WriteFileContentChunkError), typeof(WriteFileContentChunkSuccess)], written.Select(w => w.GetType()));
        Assert.Equal(WriteFileContentChunkErrorCode.NotFound, ((WriteFileContentChunkError)written[1]).ErrorCode); // a piece of a file not being written
        Assert.Equal([1, 2, 1, 2], File.ReadAllBytes(R("w.bin")));
    }

    [Fact]
    public void Error_codes_map_to_the_core_contract()
    {
        foreach (FolderInformationErrorCode code in Enum.GetValues<FolderInformationErrorCode>())
            Assert.Equal(code, new FolderInformationError(new FolderInformationError(code).MapToFolderInformationResponse().Result).ErrorCode);
        foreach (FileInformationErrorCode code in Enum.GetValues<FileInformationErrorCode>())
            Assert.Equal(code, new FileInformationError(new FileInformationError(code).MapToFileInformationResponse().Result).ErrorCode);
    }

    [Fact]
    public async Task Jobs_whose_host_is_missing_end_in_their_own_results()
    {
        Assert.False(await _services.GetRequiredService<ICoreSECLauncher>().StartSECServiceAsync()); // no SecureRuntime beside the service
        Assert.False(await _services.GetRequiredService<ICoreRestartRuntime>().ScheduleRestartAsync()); // the marker's folder is the runtime's
        await _services.GetRequiredService<ICoreRebootSystem>().RebootAsync();
        Assert.Contains(_log, line => line.Contains("RebootSystem.sh")); // no RebootSystem.sh beside the service: logged
        Assert.False(await _services.GetRequiredService<ICoreRemoteDesktop>().StartRemoteDesktopAsync(1));
        Assert.True(await _services.GetRequiredService<ICoreRemoteDesktop>().StopRemoteDesktopAsync());
    }
}
