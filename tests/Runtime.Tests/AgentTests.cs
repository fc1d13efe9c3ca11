using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using Runtime.Internal;
using Xunit;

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
    private readonly AgentController _agent;
    private readonly RuntimeHostService _service;
    private readonly IDataSource _session;
    private readonly List<(AgentMessageCode Code, object Message)> _messages = new();

    public AgentTests()
    {
        Directory.SetCurrentDirectory(ServiceProcess.NewDirectory());
        var settings = AppConfiguration.GetInstance();
        settings.SetStringSetting(ObfuscatedStrings.GetString(1865678119), "127.0.0.1");
        settings.SetStringSetting(ObfuscatedStrings.GetString(1865678091), "127.0.0.1");
        settings.SetStringSetting(ObfuscatedStrings.GetString(1865651659), _server.Port.ToString());
        settings.SetStringSetting("RuntimeMode", RuntimeMode.LOCAL);
        settings.SaveSettings();
        _services = Build();
        _agent = _services.GetRequiredService<AgentController>();
        _service = _services.GetRequiredService<RuntimeHostService>();
        _session = _services.GetRequiredService<IDataSource>();
        _agent.ico += (code, message) => { lock (_messages) _messages.Add((code, message)); };
    }

    /// <summary>The agent's part of Program's services.</summary>
    private static ServiceProvider Build() => new ServiceCollection().AddLogging()
        .AddSingleton<IHostApplicationLifetime>(new ApplicationLifetime(NullLogger<ApplicationLifetime>.Instance))
        .AddSingleton(Serilog.Log.Logger)
        .AddSingleton<IServiceHost, RuntimeEnvironment>()
        .AddSingleton<AgentController>()
        .AddSingleton<RuntimeHostService>()
        .AddSingleton<IDataSource, AssistanceSession>()
        .BuildServiceProvider();

    public void Dispose()
    {
        _services.Dispose();
        _server.Dispose();
        Directory.SetCurrentDirectory(_previousDirectory);
    }

    private static void Until(Func<bool> condition, string what)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 5000) Thread.Sleep(20);
        Assert.True(condition(), what);
    }

    private T Message<T>(AgentMessageCode code, Func<T, bool> match = null)
    {
        T found = default;
        Until(() =>
        {
            lock (_messages)
                foreach (var m in _messages)
                    if (m.Code == code && m.Message is T t && (match == null || match(t))) { found = t; return true; }
            return false;
        }, code.ToString());
        return found;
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
        Assert.True(_session.IsConnected(), "disconnected before Refresh (IsConnected means disconnected)");
        Connect();
        _server.Expect("< RegisterDeviceAgentV6 Name=" + Environment.MachineName);
        Assert.Equal(16, _session.GetKeyBytes().Length);
        Assert.True(_session.IsRuntimeConnected());
        Assert.False(_session.IsConnected());
        Assert.Equal(ConnectionState.Connected, _session.GetSecondaryKey());
        lock (_messages)
            Assert.Equal(new[] { ConnectionState.Connecting, ConnectionState.Connected, ConnectionState.ConnectedAndValidated },
                _messages.Where(m => m.Code == AgentMessageCode.ServerConnection).Select(m => (ConnectionState)(int)m.Message).Distinct());
        _session.Reset();
        Assert.Equal(ConnectionState.Disconnected, _session.GetPrimaryKey());
        _server.Expect("device connection closed");
    }

    [Fact]
    public void An_unregistered_device_gets_anonymous_credentials_and_a_registered_one_its_domain()
    {
        Connect();
        string sent = _server.Expect("> DeviceRegistrationInfo");
        Assert.Matches("^[0-9]{9}$", _session.GetVersionText());
        Assert.Contains($"AnonymousId={_session.GetVersionText()} AnonymousPassword={_session.GetRegionName()}", sent);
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
        Assert.Contains($"AnonymousPassword={_session.GetRegionName()}", _server.Expect("> AnonymousPasswordChangeReply"));
        Assert.Equal(id, _session.GetVersionText());
        _session.Flush();
        Until(() => _session.GetKeyBytes() != null && !_session.GetKeyBytes().SequenceEqual(device), "new device id");
        _server.Expect("< GenerateRuntimeDomainIdentityRequest");
        Assert.False(_session.HasAccess());
        Assert.NotEqual(id, _session.GetVersionText());
    }

    [Fact]
    public async Task Opens_and_closes_assistance_requests()
    {
        Connect("plant-a");
        Assert.Equal(ValueSource.Success, (await _session.LoadAccountAsync("Ann", "ann@example.com", "pump 3 stops")).Source);
        _server.Expect("< DeviceOpenRequestAssistanceRequest Name=Ann ContactInfo=ann@example.com Description=pump 3 stops");
        Until(() => _session.IsValid(), "assistance requested");
        Assert.Equal(ValueSource.Failed, (await _session.LoadAccountAsync("Bo", "bo@example.com", "again")).Source);
        Assert.Equal(0, (await _session.LoadStatusAsync()).Status);
        Until(() => !_session.IsValid(), "assistance closed");
        Assert.Equal(1, (await _session.LoadStatusAsync()).Status);
        Assert.Equal(ValueSource.Success, (await _session.LoadAccountAsync("Bo", "bo@example.com", "valve 7 leaks")).Source);
        _server.Expect("Name=Bo ContactInfo=bo@example.com Description=valve 7 leaks");
    }

    [Fact]
    public async Task An_unregistered_device_may_not_open_an_assistance_request()
    {
        Connect();
        Assert.False(_session.IsLocked());
        Assert.Equal(2, (int)(await _session.LoadAccountAsync("Ann", "ann@example.com", "help")).Source);
    }

    [Fact]
    public async Task Exports_the_connection_logs_of_a_range()
    {
        Connect("plant-a");
        var now = DateTimeOffset.Now;
        var recent = await _session.LoadRangeAsync(now.AddMinutes(-5), now.AddMinutes(5));
        Assert.Equal(ConnectionLogsExportReply.Types.ReplyStatus.Success, recent.Status);
        Assert.Contains($"device {Environment.MachineName} connected", recent.Content);
        Assert.Contains("enrolled plant-a", recent.Content);
        var older = await _session.LoadRangeAsync(now.AddDays(-2), now.AddDays(-1));
        Assert.Equal("time;event\n", older.Content);
        var reversed = await _session.LoadRangeAsync(now, now.AddDays(-1));
        Assert.Equal(ConnectionLogsExportReply.Types.ReplyStatus.InvalidRequestValue, reversed.Status);
    }

    [Fact]
    public async Task Gives_a_single_use_token_for_a_named_application()
    {
        Connect("plant-a");
        var first = await _session.LoadProfileAsync("opcua-client");
        var second = await _session.LoadProfileAsync("historian");
        Assert.Equal(ResultCode.Success, first.Result);
        Assert.Equal(3, first.Jwt.Split('.').Length);
        Assert.NotEqual(first.Jwt, second.Jwt);
        _server.Expect("< COPCDeviceTokenRequest Text=historian");
        Assert.Equal(ResultCode.InvalidApplicationName, (await _session.LoadProfileAsync("no such/app")).Result);
    }

    [Fact]
    public async Task Checks_for_an_update_setup()
    {
        Connect();
        string hash = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData("setup"u8)).ToLowerInvariant();
        Assert.Equal(SessionToken.Success, (await _session.LoadTokenAsync(hash)).Session);
        _server.Expect("< CheckRuntimeUpdateSetupRequest Text=" + hash);
        Assert.Equal(SessionToken.Failed, (await _session.LoadTokenAsync("not-a-hash")).Session);
    }

    [Fact]
    public void Supervisors_ask_for_access_are_approved_or_denied_listed_and_chat()
    {
        Connect();
        ISupervisors supervisors = _service;
        _server.Send("supervisor-ask Bob");
        var bob = Message<SignedMessage>(AgentMessageCode.RuntimeAccessAuthorizationRequest);
        Assert.Equal(("Bob", "127.0.0.1"), (bob.Sender, bob.Recipient));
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
        Assert.Equal("hello device", Message<LoginPair>(AgentMessageCode.Chat).Secret);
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
        Assert.Equal(ConnectionLogsExportReply.Types.ReplyStatus.Success, (await _session.LoadRangeAsync(DateTimeOffset.Now.AddHours(-1), DateTimeOffset.Now)).Status);
    }

    [Fact]
    public void A_lost_link_is_opened_again_with_the_same_identity()
    {
        AgentController.RetryDelay = TimeSpan.FromMilliseconds(200);
        Connect();
        byte[] device = _session.GetKeyBytes();
        _server.Expect("< RegisterDeviceAgentV6");
        _server.Send("drop-device");
        _server.Expect("device connection closed");
        Assert.Contains("Data=" + Convert.ToHexString(device), _server.Expect("< RegisterDeviceAgentV6"));
        Until(() => _session.GetPrimaryKey() == ConnectionState.ConnectedAndValidated, "registered again");
        Assert.Equal(device, _session.GetKeyBytes());
        lock (_messages)
            Assert.Contains(ConnectionState.Connecting, _messages.Where(m => m.Code == AgentMessageCode.ServerConnection).Select(m => (ConnectionState)(int)m.Message).SkipWhile(c => c != ConnectionState.ConnectedAndValidated));
    }
}

/// <summary>The access server stand-in as its own process: its port, its printed lines, commands on its input.</summary>
internal sealed class AccessServerProcess : IDisposable
{
    private readonly Process _process;
    private readonly List<string> _lines = new();
    private int _cursor;

    public int Port { get; }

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

    public void Send(string command)
    {
        _process.StandardInput.WriteLine(command);
        _process.StandardInput.Flush();
    }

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
        lock (_lines) Assert.Fail($"the stand-in did not print \"{text}\":\n" + string.Join("\n", _lines));
        return null;
    }

    public void Dispose()
    {
        if (!_process.HasExited) _process.Kill();
        _process.Dispose();
    }
}
