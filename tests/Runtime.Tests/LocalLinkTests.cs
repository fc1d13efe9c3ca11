using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging.Abstractions;
using Runtime.CoreOperations.InProcessCore;
using Runtime.Internal.IPC;
using Runtime.Internal.Server;
using Xunit;

namespace Runtime.Tests;

/// <summary>
/// The local links of a running service (its own process, its agent on the access server stand-in):
/// a second start's --version and --dump, the local connection server enabled through the web UI,
/// the HMI runtime's message queue (stubs/hmi-runtime) and the refreshes of the web UI's network
/// edits. Then the rules under them.
/// </summary>
[Collection("service")]
public sealed class LocalLinkTests(LocalLinkTests.RunningService service) : IClassFixture<LocalLinkTests.RunningService>
{
    [Fact]
    public void A_second_start_prints_the_version_and_dumps_the_connection_logs_of_two_ranges()
    {
        var (code, output) = service.SecondStart("--version");
        Assert.Equal(1, code);
        Assert.Contains(VersionInfo.VersionText, output);

        Assert.Equal(0, service.SecondStart("--dump", "1", "today", "today.txt").Code);
        Assert.Matches("^time;event\n.*;device .* connected\n", File.ReadAllText(Path.Combine(service.Directory, "today.txt")));
        Assert.Equal(0, service.SecondStart("--dump", "2020-01-01", "2020-01-02", "past.txt").Code);
        Assert.Equal("time;event\n", File.ReadAllText(Path.Combine(service.Directory, "past.txt")));

        // The start after the end: the access server's InvalidRequestValue is the exit code.
        Assert.Equal((int)ConnectionLogsExportReply.Types.ReplyStatus.InvalidRequestValue, service.SecondStart("--dump", "2030-01-02", "2030-01-01", "wrong.txt").Code);
        Assert.False(File.Exists(Path.Combine(service.Directory, "wrong.txt")));
    }

    [Fact]
    public async Task The_local_client_is_refused_with_a_wrong_password_served_with_the_right_one_and_closed_when_switched_off()
    {
        Assert.Equal(HttpStatusCode.BadRequest, (await service.Patch("EditLocalConnectionConfiguration", new { isEnabled = true, password = "short" })).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await service.Patch("EditLocalConnectionConfiguration", new { isEnabled = true, password = "pass1234" })).StatusCode);

        using (var wrong = await LocalClient.ConnectAsync())
        {
            Assert.Equal((int)ResultCode.GenericError, (await wrong.AuthenticateAsync("wrongpw1")).Code);
            await Assert.ThrowsAnyAsync<Exception>(() => wrong.ReceiveAsync());
        }
        using var client = await LocalClient.ConnectAsync();
        Assert.Equal((int)ResultCode.Success, (await client.AuthenticateAsync("pass1234")).Code);
        await client.SendAsync(RemoteControlMessageType.LocalConnectionDeviceInfoRequest, new TextValue());
        var (type, info) = await client.ReceiveAsync();
        Assert.Equal(RemoteControlMessageType.LocalConnectionDeviceInfoReply, type);
        Assert.EndsWith(VersionInfo.VersionText, PeerSession2.Read<StatusReport>(info).Message);

        // A settings reload (the file written anew with the log level Debug, whose lines show it) leaves it on.
        ServiceProcess.WriteSettings(service.Directory, (ObfuscatedStrings.GetString(1865678534), "Debug"));
        Until(() => service.LocalConnectionEnabled().Result && service.Service.Output.Contains(" DBG] "), () => service.Service.Output);
        // Switched off: the client gets a close frame.
        Assert.Equal(HttpStatusCode.NoContent, (await service.Patch("EditLocalConnectionConfiguration", new { isEnabled = false })).StatusCode);
        await Assert.ThrowsAsync<WebSocketException>(client.ReceiveAsync);
        Assert.Equal(WebSocketCloseStatus.NormalClosure, client.CloseStatus);

        // On again, another setting saved, the service restarted: off, and its port closed.
        Assert.Equal(HttpStatusCode.NoContent, (await service.Patch("EditLocalConnectionConfiguration", new { isEnabled = true, password = "pass1234" })).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await service.Patch("EditRuntimeLanguage", new { language = "French" })).StatusCode);
        service.Stop();
        service.Start();
        Assert.False(await service.LocalConnectionEnabled());
        await Assert.ThrowsAnyAsync<Exception>(LocalClient.ConnectAsync);
    }

    [Fact]
    public void The_HMI_runtime_commands_reach_their_handlers_and_the_reboot_request_arrives()
    {
        using var listener = Hmi("listen", "20");
        using var pipe = service.PipeClient(out var replies);
        Thread.Sleep(500);

        // The queue is the machine's: a command another service took is sent again.
        void Command(Func<bool> done, params string[] args)
        {
            for (int i = 0; i < 5 && !done(); i++)
            {
                Hmi(["send", .. args]).WaitForExit();
                Wait(done, 2000);
            }
            Assert.True(done(), string.Join(" ", args) + ":\n" + listener.Output + service.Server.Output + service.Service.Output);
        }
        int Count(string text) => service.Server.Output.Split(text).Length - 1;

        Hmi("send", "99").WaitForExit(); // an unknown message id: ignored
        var version = new ZENSATIA.Common.ZENSATIAVersion(VersionInfo.VersionNumber);
        Command(() => listener.Output.Contains($"RHC_GET_RUNTIME_VERSION_MAJOR param={version.Major}") && listener.Output.Contains("RHC_GET_RUNTIME_VERSION_BUILD"), "RHC_GET_RUNTIME_VERSION");
        Command(() => service.Server.Output.Contains("< AnonymousPasswordChangeRequest"), "RHC_RENEW_ANONYMOUS_DEVICE_PASSWORD");
        Command(() => service.Service.Output.Contains("Internet sharing refreshed"), "RHC_INTERNET_SHARING_CONFIGURATION_UPDATED", "1");
        Command(() => { lock (replies) return replies.Contains(3); }, "RHC_LOG_FILE_EXPORT_REPLY", "3");
        int closed = Count("device connection closed"), registered = Count("< RegisterDeviceAgentV6");
        Command(() => Count("device connection closed") > closed, "RHC_USER_CONNECT", "0");
        Command(() => Count("< RegisterDeviceAgentV6") > registered, "RHC_USER_CONNECT", "1");
        Command(() => listener.Output.Contains("RHC_SERVER_CONNECTION param=0"), "RHC_RESET_DEVICE_IDENTITY");

        var reboot = new RebootSystemRequestProcessor(NullLogger<RebootSystemRequestProcessor>.Instance, LinuxPanel.Create());
        reboot.ProcessMessageAsync(new RebootSystemRequestMessage()).Wait();
        Until(() => listener.Output.Contains("RHC_REQUEST_REBOOT"), () => listener.Output);
    }

    [Fact]
    public async Task A_VPN_and_an_internet_sharing_edit_trigger_their_refresh()
    {
        var sharing = new { enabledAdapters = Array.Empty<Guid>(), useMacAddressAllowList = true, allowedMacAddresses = new[] { "zz" } };
        Assert.Equal(HttpStatusCode.BadRequest, (await service.Patch("EditInternetSharingConfiguration", sharing)).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await service.Patch("EditInternetSharingConfiguration", sharing with { allowedMacAddresses = new[] { "00-11-22-33-44-55" } })).StatusCode);
        Until(() => service.Service.Output.Contains("Internet sharing refreshed: adapters [], MAC policy Custom, allowed [00-11-22-33-44-55]"), () => service.Service.Output);

        var vpn = new { isStaticIpPoolEnabled = true, vpnStaticIpPools = Array.Empty<object>() };
        Assert.Equal(HttpStatusCode.BadRequest, (await service.Patch("EditVpnConfiguration", vpn)).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await service.Patch("EditVpnConfiguration", vpn with { vpnStaticIpPools = new object[] { new { from = "192.168.50.10", to = "192.168.50.20", mask = "255.255.255.0" } } })).StatusCode);
        Until(() => service.Service.Output.Contains("VPN addresses refreshed on"), () => service.Service.Output);
    }

    [Fact]
    public void Rules_the_dump_arguments_and_the_local_password()
    {
        DateTime end = PathAndDateHelper.ParseEndOfDay("2026-03-10");
        Assert.Equal(new DateTime(2026, 3, 11).AddTicks(-1), end);
        Assert.Equal(new DateTime(2026, 3, 8), PathAndDateHelper.ParseStartOfDay("3", end));
        Assert.Equal(new DateTime(2026, 3, 10), PathAndDateHelper.ParseStartOfDay("x", end));
        Assert.StartsWith("ConnectionLogs_", Path.GetFileName(PathAndDateHelper.PrepareTimestampedFile(Path.GetTempPath())));

        var auth = new LocalConnectionAuth(null);
        Assert.False(auth.Verify("pass1234"));
        auth.UpdatePassword("pass1234");
        Assert.True(auth.Verify("pass1234") && !auth.Verify("pass1235") && auth.HasPassword);
        auth.ClearPassword();
        Assert.False(auth.Verify("pass1234"));
    }

    private static void Until(Func<bool> condition, Func<string> what) => Assert.True(Wait(condition, 10000), what());

    private static bool Wait(Func<bool> condition, int milliseconds)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < milliseconds) Thread.Sleep(50);
        return condition();
    }

    private static Tool Hmi(params string[] args) => new Tool("python3", [Path.Combine(RunningService.Repo(), "stubs/hmi-runtime/hmi_runtime.py"), .. args]);

    /// <summary>A host whose IsLinuxPanel holds (an HMI panel); its other members are not used.</summary>
    public class LinuxPanel : DispatchProxy
    {
        internal static IServiceHost Create() => Create<IServiceHost, LinuxPanel>();

        protected override object Invoke(MethodInfo method, object[] args) => method.Name == "get_IsLinuxPanel" ? true : throw new NotSupportedException(method.Name);
    }

    /// <summary>A program run to its end or until disposed, with its output.</summary>
    internal sealed class Tool : IDisposable
    {
        private readonly Process _process;
        private readonly System.Text.StringBuilder _output = new();

        public Tool(string file, IEnumerable<string> args, string directory = "")
        {
            _process = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = directory });
            _process.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.ErrorDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        public string Output { get { lock (_output) return _output.ToString(); } }

        public int WaitForExit()
        {
            Assert.True(_process.WaitForExit(30000), "did not end: " + Output);
            _process.WaitForExit();
            return _process.ExitCode;
        }

        public void Dispose() { if (!_process.HasExited) _process.Kill(true); }
    }

    /// <summary>The wss client of the local connection: PacketFrame frames of ObjectSerializer messages.</summary>
    private sealed class LocalClient : IDisposable
    {
        private readonly ClientWebSocket _socket = new();

        public static async Task<LocalClient> ConnectAsync()
        {
            var client = new LocalClient();
            client._socket.Options.RemoteCertificateValidationCallback = (_, _, _, _) => true;
            await client._socket.ConnectAsync(new Uri("wss://127.0.0.1:5937/wtw-api"), CancellationToken.None);
            return client;
        }

        public async Task<StatusReport> AuthenticateAsync(string password)
        {
            await SendAsync(RemoteControlMessageType.LocalAuthenticateRequest, new TextValue { Text = password });
            var (type, reply) = await ReceiveAsync();
            Assert.Equal(RemoteControlMessageType.LocalAuthenticateReply, type);
            return PeerSession2.Read<StatusReport>(reply);
        }

        public Task SendAsync(RemoteControlMessageType type, object message) =>
            _socket.SendAsync(PacketFrame.Encode(new ProtectedBlob(null, null, type, ObjectSerializer.Serialize(message, false))), WebSocketMessageType.Binary, true, CancellationToken.None);

        public async Task<(RemoteControlMessageType, ProtectedBlob)> ReceiveAsync()
        {
            var buffer = new byte[65536];
            using var timeout = new CancellationTokenSource(10000);
            var result = await _socket.ReceiveAsync(buffer, timeout.Token);
            if (result.MessageType == WebSocketMessageType.Close) throw new WebSocketException("closed");
            var blob = PacketFrame.Decode(buffer[..result.Count], out _);
            return (blob.Header.messageType, blob);
        }

        public WebSocketCloseStatus? CloseStatus => _socket.CloseStatus;

        public void Dispose() => _socket.Dispose();
    }

    /// <summary>The access server stand-in and the service started once for these tests, signed in to the web UI.</summary>
    public sealed class RunningService : IDisposable
    {
        internal AccessServerProcess Server { get; } = new();
        internal ServiceProcess Service { get; private set; }
        public string Directory { get; } = ServiceProcess.NewDirectory();
        private readonly HttpClient _web = new(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true }) { BaseAddress = new Uri("https://127.0.0.1:5161/") };

        public RunningService()
        {
            Assert.Equal(0, new Tool("bash", [Path.Combine(Repo(), "stubs/AccessServer/settings.sh"), Server.Port.ToString()], Directory).WaitForExit());
            Start();
        }

        /// <summary>Starts the service and signs in with the anonymous password the stand-in gives it.</summary>
        public void Start()
        {
            int given = Server.Output.Split("AnonymousPassword=").Length;
            Service = ServiceProcess.Start(Directory);
            Until(() => Server.Output.Split("AnonymousPassword=").Length > given, () => Server.Output);
            string password = Server.Output.Split("AnonymousPassword=")[^1].Split('\n')[0];
            Service.WaitForTls(5161);
            Assert.True(_web.PostAsJsonAsync("AuthenticateByPassword", new { password }).Result.IsSuccessStatusCode);
            var socket = new UnixSocketConnection();
            socket.SetPipeName("runtime" + BrandingResources.AppResources.RuntimeAppName);
            Until(() => File.Exists(Path.Combine(Directory, socket.GetSocketPath())), () => "no pipe: " + Service.Output);
        }

        public static string Repo([CallerFilePath] string file = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "../.."));

        public (int Code, string Output) SecondStart(params string[] args)
        {
            using var start = ServiceProcess.Start(Directory, args);
            return (start.WaitForExit(), start.Output);
        }

        public Task<HttpResponseMessage> Patch(string command, object body) => _web.PatchAsJsonAsync(command, body);

        public async Task<bool> LocalConnectionEnabled() => (await _web.GetFromJsonAsync<System.Text.Json.JsonElement>("LocalConnectionConfiguration")).GetProperty("isEnabled").GetBoolean();

        /// <summary>A client of the service's pipe (in its working directory) that keeps the export replies.</summary>
        internal ConnectionClientBase PipeClient(out List<int> replies)
        {
            var client = PlatformServiceFactory2.CreateConnectionClient();
            client.SetPipeName("runtime" + BrandingResources.AppResources.RuntimeAppName);
            var list = replies = new();
            client.AddMessageReceived((type, payload) => { if (type == IPCMessageType.ConnectionLogsExportReply) lock (list) list.Add(ObjectSerializer.Deserialize<IntValuePipeMsg>(payload).value); });
            string previous = System.IO.Directory.GetCurrentDirectory();
            System.IO.Directory.SetCurrentDirectory(Directory); // the pipe's path is relative
            client.Start();
            System.IO.Directory.SetCurrentDirectory(previous);
            Assert.True(client.GetRunning());
            return client;
        }

        public void Stop()
        {
            Service.Interrupt();
            Service.WaitForExit();
            Service.Dispose();
        }

        public void Dispose()
        {
            Stop();
            Server.Dispose();
            _web.Dispose();
        }
    }
}
