using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using Runtime.Internal;
using Xunit;
using ExportStatus = ConnectionLogsExportReply.Types.ReplyStatus;

namespace Runtime.Tests;

/// <summary>
/// The agent's jobs through AssistanceSession and RuntimeHostService, joined as Program joins them,
/// against the access server stand-in (stubs/AccessServer) started as its own process. The settings
/// name the stand-in's address, in a working directory of the test's own.
/// </summary>
[Collection("service")]
public sealed class AgentTests : IDisposable
{
    private readonly AccessServerProcess _server = new();
    private readonly string _previousDirectory = Directory.GetCurrentDirectory();
    private readonly ServiceProvider _services;
    private readonly RuntimeHostService _service;
    private readonly IDataSource _session;
    private readonly List<(AgentMessageCode Code, object Message)> _messages = new();

    public AgentTests()
    {
        PointAgentAt(_server.Port, RuntimeMode.LOCAL);
        AgentController.RetryDelay = TimeSpan.FromMilliseconds(200);
        _services = Build();
        _service = _services.GetRequiredService<RuntimeHostService>();
        _session = _services.GetRequiredService<IDataSource>();
        _services.GetRequiredService<AgentController>().ico += (code, message) => { lock (_messages) _messages.Add((code, message)); };
    }

    /// <summary>
    /// In a new working directory of its own, the in-process settings store names the stand-in as
    /// the agent's primary and secondary host.
    /// </summary>
    internal static void PointAgentAt(int port, string runtimeMode)
    {
        Directory.SetCurrentDirectory(ServiceProcess.NewDirectory());
        var settings = AppConfiguration.GetInstance();
        settings.SetStringSetting(ObfuscatedStrings.GetString(1865678119), "127.0.0.1");
        settings.SetStringSetting(ObfuscatedStrings.GetString(1865678091), "127.0.0.1");
        settings.SetStringSetting(ObfuscatedStrings.GetString(1865651659), port.ToString());
        settings.SetStringSetting("RuntimeMode", runtimeMode);
        settings.SaveSettings();
    }

    /// <summary>The agent's part of Program's services.</summary>
    internal static IServiceCollection AgentServices() => new ServiceCollection().AddLogging()
        .AddSingleton<IHostApplicationLifetime>(new ApplicationLifetime(NullLogger<ApplicationLifetime>.Instance))
        .AddSingleton(Serilog.Log.Logger)
        .AddSingleton<IServiceHost, RuntimeEnvironment>()
        .AddSingleton<AgentController>()
        .AddSingleton<RuntimeHostService>()
        .AddSingleton<IDataSource, AssistanceSession>();

    private static ServiceProvider Build() => AgentServices().BuildServiceProvider();

    public void Dispose()
    {
        _services.Dispose();
        _server.Dispose();
        Directory.SetCurrentDirectory(_previousDirectory);
    }

    private void Until(Func<bool> condition, string what)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 5000) Thread.Sleep(20);
        Assert.True(condition(), what + "; the stand-in printed:\n" + _server.Output);
    }

    /// <summary>The first payload the agent raised with this code that matches.</summary>
    private T Message<T>(AgentMessageCode code, Func<T, bool> match)
    {
        List<T> Raised() { lock (_messages) return _messages.Where(m => m.Code == code).Select(m => (T)m.Message).Where(match).ToList(); }
        Until(() => Raised().Count > 0, code.ToString());
        return Raised()[0];
    }

    private List<ConnectionState> States() { lock (_messages) return _messages.Where(m => m.Code == AgentMessageCode.ServerConnection).Select(m => (ConnectionState)(int)m.Message).ToList(); }

    /// <summary>
    /// Awaits a reply, then leaves the agent's receive thread (the reply completes the call there)
    /// and gives the reply source the moment it needs to be freed for the next call of its kind.
    /// </summary>
    private static async Task<T> Ask<T>(Task<T> call)
    {
        T reply = await call;
        await Task.Delay(50);
        return reply;
    }

    private void Connect(string domain = null)
    {
        _session.Refresh();
        Until(() => _session.GetPrimaryKey() == ConnectionState.ConnectedAndValidated && _session.GetVersionText() != "", "connected and registered");
        if (domain == null) return;
        _server.Send("enroll " + domain);
        Until(() => _session.HasAccess() && _session.IsLocked(), "registered to " + domain);
    }

    [Fact]
    public void Connects_on_request_registers_and_disconnects()
    {
        Assert.True(_session.IsDisconnected());
        Connect();
        _server.Expect("< RegisterDeviceAgentV6 Name=" + Environment.MachineName);
        Assert.Equal(16, _session.GetKeyBytes().Length);
        Assert.True(_session.IsRuntimeConnected());
        Assert.False(_session.IsDisconnected());
        Assert.Equal(ConnectionState.ConnectedAndValidated, _session.GetSecondaryKey());
        Assert.Equal([ConnectionState.Connecting, ConnectionState.Connected, ConnectionState.ConnectedAndValidated], States());
        _session.Reset();
        Assert.Equal(ConnectionState.Disconnected, _session.GetPrimaryKey());
        Assert.Equal(ConnectionState.Disconnected, _session.GetSecondaryKey());
        _server.Expect("device connection closed");
    }

    [Fact]
    public void An_unregistered_device_gets_anonymous_credentials_and_a_registered_one_its_domain()
    {
        Connect();
        Assert.Matches("^[0-9]{9}$", _session.GetVersionText());
        Assert.Contains($"AnonymousId={_session.GetVersionText()} AnonymousPassword={_session.GetRegionName()}", _server.Expect("> DeviceRegistrationInfo"));
        Assert.False(_session.HasAccess());
        Assert.Null(_session.GetDomainId());
        _server.Send("enroll plant-a");
        Until(() => _session.HasAccess(), "registered");
        Assert.Contains("DomainName=plant-a", _server.Expect("> DeviceRegistrationInfo"));
        Assert.Equal(16, _session.GetDomainId().Length);
        Assert.Equal(16, _session.GetTenantId().Length);
    }

    [Fact]
    public void Save_renews_the_anonymous_password_and_Flush_resets_the_identity()
    {
        Connect("plant-a");
        string id = _session.GetVersionText(), password = _session.GetRegionName();
        byte[] device = _session.GetKeyBytes();
        _session.Save();
        Until(() => _session.GetRegionName() != password, "new password");
        Assert.Contains($"Secret={_session.GetRegionName()}", _server.Expect("> AnonymousPasswordChangeReply"));
        Assert.Equal(id, _session.GetVersionText());
        _session.Flush();
        _server.Expect("< GenerateRuntimeDomainIdentityRequest");
        Until(() => _session.GetKeyBytes() != null && !_session.GetKeyBytes().SequenceEqual(device), "new device id");
        Assert.False(_session.HasAccess());
        Assert.NotEqual(id, _session.GetVersionText());
    }

    [Fact]
    public async Task Opens_and_closes_assistance_requests_once_registered()
    {
        Connect();
        Assert.Equal(2, (int)(await Ask(_session.LoadAccountAsync("Ann", "ann@example.com", "help"))).Source);
        _server.Send("enroll plant-a");
        Until(() => _session.IsLocked(), "may request assistance");
        Assert.Equal(ValueSource.Success, (await Ask(_session.LoadAccountAsync("Ann", "ann@example.com", "pump 3 stops"))).Source);
        _server.Expect("< DeviceOpenRequestAssistanceRequest Name=Ann ContactInfo=ann@example.com Description=pump 3 stops");
        Until(() => _session.IsValid(), "assistance requested");
        Assert.Equal(ValueSource.Failed, (await Ask(_session.LoadAccountAsync("Bo", "bo@example.com", "again"))).Source);
        Assert.Equal(0, (await Ask(_session.LoadStatusAsync())).Status);
        Until(() => !_session.IsValid(), "assistance closed");
        Assert.Equal(1, (await Ask(_session.LoadStatusAsync())).Status);
        Assert.Equal(ValueSource.Success, (await Ask(_session.LoadAccountAsync("Bo", "bo@example.com", "valve 7 leaks"))).Source);
        _server.Expect("Name=Bo ContactInfo=bo@example.com Description=valve 7 leaks");
    }

    [Fact]
    public async Task Exports_the_connection_logs_of_a_range()
    {
        Connect("plant-a");
        var now = DateTimeOffset.Now;
        var recent = await Ask(_session.LoadRangeAsync(now.AddMinutes(-5), now.AddMinutes(5)));
        Assert.Equal(ExportStatus.Success, recent.Status);
        Assert.Contains($"device {Environment.MachineName} connected", recent.Content);
        Assert.Contains("enrolled plant-a", recent.Content);
        Assert.Equal("time;event\n", (await Ask(_session.LoadRangeAsync(now.AddDays(-2), now.AddDays(-1)))).Content);
        Assert.Equal(ExportStatus.InvalidRequestValue, (await Ask(_session.LoadRangeAsync(now, now.AddDays(-1)))).Status);
    }

    [Fact]
    public async Task Gives_a_single_use_token_for_a_named_application()
    {
        Connect("plant-a");
        var first = await Ask(_session.LoadProfileAsync("opcua-client"));
        var second = await Ask(_session.LoadProfileAsync("historian"));
        Assert.Equal(ResultCode.Success, first.Result);
        Assert.Equal(3, first.Jwt.Split('.').Length);
        Assert.NotEqual(first.Jwt, second.Jwt);
        _server.Expect("< COPCDeviceTokenRequest Text=historian");
        Assert.Equal(ResultCode.InvalidApplicationName, (await Ask(_session.LoadProfileAsync("no such/app"))).Result);
    }

    [Fact]
    public async Task Checks_for_an_update_setup()
    {
        Connect();
        string hash = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData("setup"u8)).ToLowerInvariant();
        Assert.Equal(SessionToken.Success, (await Ask(_session.LoadTokenAsync(hash))).Session);
        _server.Expect("< CheckRuntimeUpdateSetupRequest Text=" + hash);
        Assert.Equal(SessionToken.Failed, (await Ask(_session.LoadTokenAsync("not-a-hash"))).Session);
    }

    [Fact]
    public void Supervisors_ask_for_access_are_approved_or_denied_listed_and_chat()
    {
        Connect();
        ISupervisors supervisors = _service;
        _server.Send("supervisor-ask Bob");
        var bob = Message<SignedMessage>(AgentMessageCode.RuntimeAccessAuthorizationRequest, m => m.Sender == "Bob");
        Assert.Equal("127.0.0.1", bob.Recipient);
        Assert.True(supervisors.IsSupervisorConnected(new Guid(bob.Body)));
        supervisors.AuthorizeConnection(new Guid(bob.Body));
        _server.Expect("supervisor 1 Bob approved");
        _server.Send("supervisor-connect Carl");
        Message<List<Runtime.Internal.Supervisors.Supervisor>>(AgentMessageCode.SupervisorsList, l => l.Count == 2);
        Assert.Equal(2, _session.GetRemoteAccessSessionCount());
        _server.Send("supervisor-ask Eve");
        var eve = Message<SignedMessage>(AgentMessageCode.RuntimeAccessAuthorizationRequest, m => m.Sender == "Eve");
        supervisors.DenyConnection(new Guid(eve.Body));
        _server.Expect("supervisor 3 Eve denied");
        Until(() => !supervisors.IsSupervisorConnected(new Guid(eve.Body)) && _session.GetRemoteAccessSessionCount() == 2, "Eve dropped");
        _server.Send("chat 1 hello device");
        Assert.Equal("Bob", Message<LoginPair>(AgentMessageCode.Chat, c => c.Secret == "hello device").Login);
        supervisors.SendDeviceChatMessage("Operator", "hello Bob");
        _server.Expect("< ChatMessage Login=Operator Secret=hello Bob");
        _server.Send("supervisor-drop 2");
        Until(() => _session.GetRemoteAccessSessionCount() == 1, "Carl dropped");
    }

    [Fact]
    public async Task Connects_at_start_after_a_Connect_and_not_after_a_Disconnect()
    {
        await _service.StartAsync(CancellationToken.None);
        Thread.Sleep(300);
        Assert.Equal(ConnectionState.Disconnected, _session.GetPrimaryKey());
        Connect();
        using (var next = Build())
        {
            await next.GetRequiredService<RuntimeHostService>().StartAsync(CancellationToken.None);
            var session = next.GetRequiredService<IDataSource>();
            Until(() => session.GetPrimaryKey() == ConnectionState.ConnectedAndValidated, "connected at start");
            session.Reset();
        }
        using var last = Build();
        await last.GetRequiredService<RuntimeHostService>().StartAsync(CancellationToken.None);
        Thread.Sleep(300);
        Assert.Equal(ConnectionState.Disconnected, last.GetRequiredService<IDataSource>().GetPrimaryKey());
    }

    [Fact]
    public async Task A_request_while_disconnected_times_out_and_one_of_a_kind_runs_at_a_time()
    {
        var first = _session.LoadRangeAsync(DateTimeOffset.Now.AddHours(-1), DateTimeOffset.Now);
        await Assert.ThrowsAsync<InvalidOperationException>(() => _session.LoadRangeAsync(DateTimeOffset.Now.AddHours(-1), DateTimeOffset.Now));
        await Assert.ThrowsAsync<TimeoutException>(() => first);
        Connect();
        Assert.Equal(ExportStatus.Success, (await Ask(_session.LoadRangeAsync(DateTimeOffset.Now.AddHours(-1), DateTimeOffset.Now))).Status);
    }

    [Fact]
    public void A_lost_link_is_opened_again_with_the_same_identity_and_a_refused_one_is_retried()
    {
        Connect();
        byte[] device = _session.GetKeyBytes();
        _server.Expect("< RegisterDeviceAgentV6");
        _server.Send("drop-device");
        Assert.Contains("Data=" + Convert.ToHexString(device), _server.Expect("< RegisterDeviceAgentV6"));
        Until(() => States().Count(s => s == ConnectionState.ConnectedAndValidated) == 2, "registered again");
        Assert.Equal(device, _session.GetKeyBytes());
        Assert.Equal(ConnectionState.Connecting, States().SkipWhile(s => s != ConnectionState.ConnectedAndValidated).Skip(1).First());
        _session.Reset();
        _server.Dispose();
        _session.Refresh();
        Thread.Sleep(1000);
        Assert.Equal(ConnectionState.Connecting, _session.GetPrimaryKey());
        _session.Reset();
        Assert.Equal(ConnectionState.Disconnected, _session.GetPrimaryKey());
    }
}

/// <summary>The access server stand-in as its own process: its port, its printed lines, commands on its input.</summary>
internal sealed class AccessServerProcess : IDisposable
{
    private readonly Process _process;
    private readonly List<string> _lines = new();
    private int _cursor;

    public AccessServerProcess()
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AccessServer.dll"));
        info.ArgumentList.Add("0");
        _process = Process.Start(info);
        _process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
        _process.BeginOutputReadLine();
        Port = int.Parse(Expect("listening on 127.0.0.1:").Split(':').Last());
    }

    public int Port { get; }

    public string Output { get { lock (_lines) return string.Join("\n", _lines); } }

    public void Send(string command) => _process.StandardInput.WriteLine(command);

    /// <summary>The next printed line (after the last one expected) that contains the text.</summary>
    public string Expect(string text)
    {
        var clock = Stopwatch.StartNew();
        do
        {
            lock (_lines)
                for (int i = _cursor; i < _lines.Count; i++)
                    if (_lines[i].Contains(text)) { _cursor = i + 1; return _lines[i]; }
            Thread.Sleep(20);
        } while (clock.ElapsedMilliseconds < 5000);
        Assert.Fail($"the stand-in did not print \"{text}\":\n" + Output);
        return null;
    }

    public void Dispose()
    {
        if (!_process.HasExited) _process.Kill();
        _process.WaitForExit();
    }
}
