using System.Diagnostics;
using System.Net.Sockets;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Runtime.API.Notifications;
using Runtime.GrpcServices;
using RuntimeConnector;
using Torvaza.Ftra.Copc.V1;
using Xunit;

namespace Runtime.Tests;

/// <summary>
/// The service process as its user starts it, its settings naming the access server stand-in and
/// turning COPC on, with the connector client built from the project's own ServiceContract client
/// (TLS, 127.0.0.1:5931) and a COPC client on the Unix socket in the data folder.
/// </summary>
public sealed class GrpcHost : IDisposable
{
    internal readonly AccessServerProcess Server = new();
    internal readonly ServiceProcess Service;
    internal readonly ServiceContract.ServiceContractClient Connector;
    internal readonly CallInvoker Copc;
    /// <summary>The notifications from before the first connection on.</summary>
    internal readonly Received<Notification> FromStart;

    public GrpcHost()
    {
        string directory = ServiceProcess.NewDirectory();
        // the stand-in's address (primary and secondary host, port), COPC on, not connected at start
        ServiceProcess.WriteSettings(directory, (ObfuscatedStrings.GetString(1865678119), "127.0.0.1"), (ObfuscatedStrings.GetString(1865678091), "127.0.0.1"),
            (ObfuscatedStrings.GetString(1865651659), Server.Port.ToString()), (ObfuscatedStrings.GetString(1865632016), "1"), ("RuntimeMode", Runtime.Internal.RuntimeMode.LOCAL));
        Service = ServiceProcess.Start(directory);
        Service.WaitForTls(5931);
        var tls = new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator };
        Connector = new ServiceContract.ServiceContractClient(GrpcChannel.ForAddress("https://127.0.0.1:5931", new GrpcChannelOptions { HttpHandler = tls }));
        string socket = Path.Combine(directory, ".copc", "runtime-copc-service-pipe");
        var unix = new SocketsHttpHandler { ConnectCallback = async (_, token) =>
            { var s = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified); await s.ConnectAsync(new UnixDomainSocketEndPoint(socket), token); return new NetworkStream(s, true); } };
        Copc = GrpcChannel.ForAddress("http://localhost", new GrpcChannelOptions { HttpHandler = unix }).CreateCallInvoker();
        Connector.GetStatus(new Empty());
        Thread.Sleep(2000); // the service subscribes streams on its thread pool, which is busy while it starts
        var call = Connector.NotificationSubscribe(new Empty());
        FromStart = new Received<Notification>(call.ResponseStream, call);
    }

    public void Dispose()
    {
        FromStart.Dispose();
        Service.Interrupt();
        Service.WaitForExit();
        Service.Dispose();
        Server.Dispose();
    }
}

/// <summary>The messages a server stream delivers, read in the background.</summary>
internal sealed class Received<T> : IDisposable where T : class
{
    private readonly List<T> _items = new();
    private readonly IDisposable _call;

    public Received(IAsyncStreamReader<T> stream, IDisposable call)
    {
        _call = call;
        _ = Task.Run(async () => { try { await foreach (var m in stream.ReadAllAsync()) lock (_items) _items.Add(m); } catch (RpcException) { } });
        Thread.Sleep(700); // the service subscribes the stream in the background
    }

    public T Wait(Func<T, bool> match)
    {
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < 10000)
        {
            lock (_items) if (_items.FirstOrDefault(match) is T found) return found;
            Thread.Sleep(20);
        }
        lock (_items) Assert.Fail($"not received; got:\n{string.Join("\n", _items)}");
        return default;
    }

    public void Dispose() => _call.Dispose();
}

[Collection("service")]
public sealed class GrpcTests(GrpcHost host) : IClassFixture<GrpcHost>
{
    private readonly ServiceContract.ServiceContractClient _client = host.Connector;
    private readonly Empty _ = new();

    private Received<Notification> Notifications() { var call = _client.NotificationSubscribe(_); return new Received<Notification>(call.ResponseStream, call); }

    private Received<NotificationSubscribeResponse> CopcNotifications()
    {
        var call = host.Copc.AsyncServerStreamingCall(CopcMethod<NotificationSubscribeRequest, NotificationSubscribeResponse>("NotificationSubscribe", MethodType.ServerStreaming), null, new CallOptions(), new NotificationSubscribeRequest());
        return new Received<NotificationSubscribeResponse>(call.ResponseStream, call);
    }

    private static Method<TRequest, TReply> CopcMethod<TRequest, TReply>(string name, MethodType type = MethodType.Unary) where TRequest : class, IMessage<TRequest>, new() where TReply : class, IMessage<TReply>, new()
    {
        static Marshaller<T> Of<T>() where T : class, IMessage<T>, new() => Marshallers.Create(m => m.ToByteArray(), new MessageParser<T>(() => new T()).ParseFrom);
        return new Method<TRequest, TReply>(type, CopcContractService.Descriptor.FullName, name, Of<TRequest>(), Of<TReply>());
    }

    private Task<TReply> CopcCall<TRequest, TReply>(string name, TRequest request) where TRequest : class, IMessage<TRequest>, new() where TReply : class, IMessage<TReply>, new()
        => host.Copc.AsyncUnaryCall(CopcMethod<TRequest, TReply>(name), null, new CallOptions(), request).ResponseAsync;

    private Task<GetSingleUseJWTResponse> Token(string application) => CopcCall<GetSingleUseJWTRequest, GetSingleUseJWTResponse>("GetSingleUseJWT", new() { ApplicationName = application });

    private void Until(Func<bool> condition, string what)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.ElapsedMilliseconds < 10000) Thread.Sleep(50);
        Assert.True(condition(), what + "; the stand-in printed:\n" + host.Server.Output);
    }

    private StatusReply Status() => _client.GetStatus(_);

    /// <summary>Connected and registered to the access server; registered to a domain if one is named, else anonymous.</summary>
    private void Ready(string domain = null)
    {
        _client.ConnectToServer(_);
        Until(() => Status().ServerConnection == ServerConnection.ConnectedAndValidated, "connected");
        Until(() => _client.GetAnonymousID(_) is { AnonymousResult: AnonymousResult.RuntimeAlreadyRegistered } or { AnonymousID.Length: > 0 }, "identity received");
        if (domain != null == Status().IsRegisteredToDomain) return;
        host.Server.Send(domain == null ? "unenroll" : "enroll " + domain);
        Until(() => Status().IsRegisteredToDomain == (domain != null), "enrollment " + domain);
    }

    private Notification AskAccess(Received<Notification> notes, string name)
    {
        host.Server.Send("supervisor-ask " + name);
        return notes.Wait(n => n.IncomingRemoteConnectionApprovalRequest?.Username == name);
    }

    [Fact]
    public void ConnectToServer_and_DisconnectFromServer_change_the_connection_as_the_stream_tells()
    {
        Ready();
        using var notes = Notifications();
        _client.DisconnectFromServer(_);
        notes.Wait(n => n.ServerConnectionChanged?.ServerConnection == ServerConnection.Disconnected);
        Assert.Equal(ServerConnection.Disconnected, Status().ServerConnection);
        host.Server.Expect("device connection closed");
        _client.ConnectToServer(_);
        notes.Wait(n => n.ServerConnectionChanged?.ServerConnection == ServerConnection.Connecting);
        notes.Wait(n => n.ServerConnectionChanged?.ServerConnection == ServerConnection.ConnectedAndValidated);
        host.Server.Expect("< RegisterDeviceAgentV6");
    }

    [Fact]
    public void GetStatus_and_GetAnonymousID_tell_the_registration()
    {
        Ready();
        var status = Status();
        Assert.Equal((VersionInfo.VersionText, false, AssistanceRequestMode.Disabled, 0), (status.Version, status.IsRegisteredToDomain, status.AssistanceRequestMode, status.RemoteAccessSessionCount));
        var anonymous = _client.GetAnonymousID(_);
        Assert.Equal(AnonymousResult.Success, anonymous.AnonymousResult);
        Assert.Contains($"AnonymousId={anonymous.AnonymousID} AnonymousPassword={anonymous.Password}", host.Server.Output);
        Ready("plant-a");
        Assert.Equal((true, AssistanceRequestMode.Enabled), (Status().IsRegisteredToDomain, Status().AssistanceRequestMode));
        Assert.Equal(AnonymousResult.RuntimeAlreadyRegistered, _client.GetAnonymousID(_).AnonymousResult);
    }

    [Fact]
    public void OpenAssistanceRequest_and_CloseAssistanceRequest_give_the_codes_results()
    {
        Ready("plant-a");
        if (Status().IsAssistanceRequested) _client.CloseAssistanceRequest(_);
        Until(() => !Status().IsAssistanceRequested, "no request open");
        Assert.Equal(CloseAssistanceRequestResult.NoAssistanceToClose, _client.CloseAssistanceRequest(_).CloseAssistanceRequestResult);
        foreach (var (name, problem) in new[] { ("Ann", "pump 3 stops"), ("Bo", "valve 7 leaks") })
        {
            Assert.Equal(OpenAssistanceRequestResult.Success, _client.OpenAssistanceRequest(new AssistanceRequestInfo { Name = name, ContactInformation = name + "@example.com", Description = problem }).OpenAssistanceRequestResult);
            host.Server.Expect($"Name={name} ContactInfo={name}@example.com Description={problem}");
            Until(() => Status().IsAssistanceRequested, "request open");
            Assert.Equal(CloseAssistanceRequestResult.Success, _client.CloseAssistanceRequest(_).CloseAssistanceRequestResult);
            Until(() => !Status().IsAssistanceRequested, "request closed");
        }
    }

    [Fact]
    public void ApproveIncomingRemoteConnection_lets_the_asking_supervisor_in()
    {
        Ready();
        using var notes = Notifications();
        var ask = AskAccess(notes, "Bob").IncomingRemoteConnectionApprovalRequest;
        Assert.Equal("127.0.0.1", ask.IpAddress);
        var sessions = Status().RemoteAccessSessionCount;
        Assert.Equal(IncomingRemoteConnectionApprovalResult.Success, _client.ApproveIncomingRemoteConnection(new() { SupervisorId = ask.SupervisorId }).ApproveIncomingRemoteConnectionResult);
        host.Server.Expect("Bob approved");
        Assert.Equal(IncomingRemoteConnectionApprovalResult.NoConnectionToApprove, _client.ApproveIncomingRemoteConnection(new() { SupervisorId = ByteString.CopyFrom(Guid.NewGuid().ToByteArray()) }).ApproveIncomingRemoteConnectionResult);
        Assert.Equal(sessions, Status().RemoteAccessSessionCount);
    }

    [Fact]
    public void DenyIncomingRemoteConnection_sends_the_asking_supervisor_away()
    {
        Ready();
        using var notes = Notifications();
        var ask = AskAccess(notes, "Eve").IncomingRemoteConnectionApprovalRequest;
        int sessions = notes.Wait(n => n.RemoteAccessSessionChanged != null).RemoteAccessSessionChanged.RemoteAccessSessionCount;
        Assert.Equal(IncomingRemoteConnectionApprovalResult.Success, _client.DenyIncomingRemoteConnection(new() { SupervisorId = ask.SupervisorId }).DenyIncomingRemoteConnectionResult);
        host.Server.Expect("Eve denied");
        notes.Wait(n => n.RemoteAccessSessionChanged?.RemoteAccessSessionCount == sessions - 1);
        Assert.Equal(IncomingRemoteConnectionApprovalResult.NoConnectionToApprove, _client.DenyIncomingRemoteConnection(new() { SupervisorId = ask.SupervisorId }).DenyIncomingRemoteConnectionResult);
    }

    [Fact]
    public void NotificationSubscribe_tells_the_anonymous_credentials_and_the_registration()
    {
        Ready();
        var anonymous = _client.GetAnonymousID(_);
        host.FromStart.Wait(n => n.AnonymousInfoChanged?.AnonymousID == anonymous.AnonymousID && n.AnonymousInfoChanged.Password == anonymous.Password);
        using var notes = Notifications();
        Ready("plant-b");
        notes.Wait(n => n.RegistrationToDomainChanged?.IsRegisteredToDomain == true);
        notes.Wait(n => n.AssistanceRequestModeChanged?.AssistanceRequestMode == AssistanceRequestMode.Enabled);
        Ready();
        notes.Wait(n => n.RegistrationToDomainChanged?.IsRegisteredToDomain == false);
    }

    [Fact]
    public void GetApplicationLogs_streams_new_log_lines()
    {
        Ready();
        var call = _client.GetApplicationLogs(_);
        using var logs = new Received<ApplicationLog>(call.ResponseStream, call);
        // A supervisor id that is not 16 bytes is logged as an error and answered RuntimeNotConnected.
        Assert.Equal(IncomingRemoteConnectionApprovalResult.RuntimeNotConnected, _client.ApproveIncomingRemoteConnection(new() { SupervisorId = ByteString.CopyFrom(1, 2, 3) }).ApproveIncomingRemoteConnectionResult);
        Assert.Contains("[ERROR]", logs.Wait(l => l.Log.Contains("16 bytes")).Log);
        // The agent's and the web host's lines, through the loggers they took at start.
        host.Server.Send("drop-device");
        logs.Wait(l => l.Log.Contains("[WARNING] No link to the access server, next try"));
        using var web = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true });
        web.GetAsync("https://127.0.0.1:5161/RuntimeInfo").Wait();
        logs.Wait(l => l.Log.Contains("Request finished") && l.Log.Contains("/RuntimeInfo"));
    }

    [Fact]
    public async Task Chat_carries_messages_both_ways()
    {
        Ready();
        using var notes = Notifications();
        _client.ApproveIncomingRemoteConnection(new() { SupervisorId = AskAccess(notes, "Carl").IncomingRemoteConnectionApprovalRequest.SupervisorId });
        int number = int.Parse(host.Server.Expect("Carl approved").Split("supervisor ")[1].Split(' ')[0]);
        using var chat = _client.Chat();
        var replies = new Received<ChatMessage>(chat.ResponseStream, chat);
        await chat.RequestStream.WriteAsync(new ChatMessage { Sender = "Operator", Message = "hello Carl" });
        host.Server.Expect("< ChatMessage Login=Operator Secret=hello Carl");
        host.Server.Send($"chat {number} hello device");
        Assert.Equal("Carl", replies.Wait(m => m.Message == "hello device").Sender);
    }

    [Fact]
    public async Task GetSingleUseJWT_gives_one_token_a_second_and_needs_an_enrolled_device()
    {
        Ready();
        Thread.Sleep(1100);
        Assert.Equal(GetSingleUseJWTResult.DeviceNotEnrolled, (await Token("historian")).Result);
        Ready("plant-a");
        Thread.Sleep(1100);
        var first = await Token("opcua-client");
        Assert.Equal(GetSingleUseJWTResult.TooManyRequests, (await Token("historian")).Result);
        Thread.Sleep(1100);
        var second = await Token("historian");
        Assert.Equal((GetSingleUseJWTResult.Success, GetSingleUseJWTResult.Success), (first.Result, second.Result));
        Assert.Equal(3, second.Jwt.Split('.').Length);
        Assert.NotEqual(first.Jwt, second.Jwt);
        host.Server.Expect("< COPCDeviceTokenRequest Text=historian");
    }

    [Fact]
    public async Task GetConnectionState_and_its_notifications_follow_the_connection()
    {
        Ready();
        using var notes = CopcNotifications();
        var state = await CopcCall<GetConnectionStateRequest, GetConnectionStateResponse>("GetConnectionState", new());
        Assert.Equal(ActualConnectionState.Connected, state.ActualConnectionState);
        _client.DisconnectFromServer(_);
        notes.Wait(n => n.GetConnectionStateChanged?.ActualConnectionState == ActualConnectionState.Disconnected && n.GetConnectionStateChanged.RequestedState == RequestedState.Disconnected);
        Ready();
        notes.Wait(n => n.GetConnectionStateChanged?.ActualConnectionState == ActualConnectionState.Connected);
    }

    [Fact]
    public async Task GetEnrollmentState_and_its_notifications_follow_the_enrollment()
    {
        Ready();
        using var notes = CopcNotifications();
        Assert.Equal(EnrollmentState.NotEnrolled, (await CopcCall<GetEnrollmentStateRequest, GetEnrollmentStateResponse>("GetEnrollmentState", new())).EnrollmentState);
        Ready("plant-c");
        var enrolled = await CopcCall<GetEnrollmentStateRequest, GetEnrollmentStateResponse>("GetEnrollmentState", new());
        Assert.Equal((EnrollmentState.Enrolled, 16, 16), (enrolled.EnrollmentState, enrolled.DomainId.Length, enrolled.DeviceId.Length));
        Assert.Equal(enrolled.DomainId, notes.Wait(n => n.GetEnrollmentStateChanged?.EnrollmentState == EnrollmentState.Enrolled).GetEnrollmentStateChanged.DomainId);
    }
}

/// <summary>
/// The rules under the two services: the agent and its event hub joined as the program joins them,
/// the streams' writers over them writing to a list.
/// </summary>
[Collection("service")]
public sealed class GrpcRuleTests : IDisposable
{
    private readonly ServiceProvider _services = AgentTests.AgentServices()
        .AddSingleton(new FeatureFlags2(false, false, false, true, true, true, false, true))
        .AddTransient<ISessionEvents, StatusNotifier>()
        .BuildServiceProvider();

    private AgentController Agent => _services.GetRequiredService<AgentController>();

    public void Dispose() => _services.Dispose();

    private sealed class ListStream<T> : IServerStreamWriter<T>
    {
        public readonly List<T> Items = new();
        public WriteOptions WriteOptions { get; set; }
        public Task WriteAsync(T message) { lock (Items) Items.Add(message); return Task.CompletedTask; }
    }

    private static List<T> Written<T>(IGrpcStreamWriter<T> writer) { var stream = new ListStream<T>(); writer.InitializeStream(stream); return stream.Items; }

    [Fact]
    public void The_agent_tells_registration_credentials_and_identity_errors_under_its_names_and_the_hubs()
    {
        var names = new List<string>();
        var heard = new List<string>();
        Agent.PropertyChanged += (_, e) => names.Add(e.PropertyName);
        var hub = _services.GetRequiredService<ISessionEvents>();
        hub.SubscribeDomainRegistrationChanged((_, e) => heard.Add("registered " + e.IsRegistered));
        hub.SubscribeAnonymousCredentialChanged((_, e) => heard.Add("password " + e.AnonymousPassword));
        hub.SubscribeIdentityValidationError((_, e) => heard.Add("error " + e.ErrorCode));
        Agent.IsAnonymous = false;
        Agent.AnonymousPassword = "pw1";
        Agent.LastRegistrationStatus = RegistrationStatus.BlobDecodeException;
        Assert.Equal(["registered True", "password pw1", "error 3"], heard);
        Assert.Equal([nameof(Agent.IsAnonymous), ObfuscatedStrings.GetString(1865653301), nameof(Agent.AnonymousPassword), ObfuscatedStrings.GetString(1865653469),
            nameof(Agent.LastRegistrationStatus), ObfuscatedStrings.GetString(1865653570)], names);
    }

    [Fact]
    public void The_connector_stream_sends_one_notification_per_event_until_reset()
    {
        var forwarder = ActivatorUtilities.CreateInstance<NotificationForwarder>(_services);
        var sent = Written(forwarder);
        Agent.AnonymousPassword = ""; // no id and no password: not sent
        Agent.ServerConn.ConnectionStatus = ConnectionState.Connecting;
        Agent.IsAnonymous = false;
        Agent.AnonymousID = "123456789";
        Agent.AnonymousPassword = "pw2";
        forwarder.ResetStream();
        Agent.ServerConn.ConnectionStatus = ConnectionState.Disconnected;
        Assert.Equal([$"{{ \"serverConnectionChanged\": {{ \"serverConnection\": \"ServerConnection_Connecting\" }} }}",
            "{ \"registrationToDomainChanged\": { \"isRegisteredToDomain\": true } }", "{ \"assistanceRequestChanged\": { } }",
            "{ \"assistanceRequestModeChanged\": { } }", "{ \"remoteAccessSessionChanged\": { } }", "{ \"anonymousInfoChanged\": { \"anonymousID\": \"123456789\", \"password\": \"pw2\" } }"],
            sent.Select(n => n.ToString()));
    }

    [Fact]
    public void The_copc_stream_sends_enrollment_and_only_changed_connection_states()
    {
        var sent = Written(ActivatorUtilities.CreateInstance<SubscriptionNotifier>(_services));
        Agent.ServerConn.ConnectionStatus = ConnectionState.Connecting;
        Agent.ServerConn.ConnectionStatus = ConnectionState.Connected; // also Connecting to COPC: not sent again
        Agent.ServerConn.ConnectionStatus = ConnectionState.ConnectedAndValidated;
        Agent.ServerConn.RequestedServerConnectionStatus = ConnectionState.ConnectedAndValidated;
        Agent.DomainGuid = new byte[16];
        Agent.IsAnonymous = false;
        Assert.Equal([(ActualConnectionState.Connecting, RequestedState.Disconnected), (ActualConnectionState.Connected, RequestedState.Disconnected), (ActualConnectionState.Connected, RequestedState.Connected)],
            sent.Where(n => n.GetConnectionStateChanged != null).Select(n => (n.GetConnectionStateChanged.ActualConnectionState, n.GetConnectionStateChanged.RequestedState)));
        var enrolled = sent.Single(n => n.GetEnrollmentStateChanged != null).GetEnrollmentStateChanged;
        Assert.Equal((EnrollmentState.Enrolled, 16), (enrolled.EnrollmentState, enrolled.DomainId.Length));
    }

    [Fact]
    public void Connection_states_map_to_the_copc_states_and_cast_to_the_connector_state_of_the_same_name()
    {
        var table = new Dictionary<ConnectionState, (ActualConnectionState, RequestedState)>
        {
            [ConnectionState.ConnectedAndValidated] = (ActualConnectionState.Connected, RequestedState.Connected),
            [ConnectionState.Connected] = (ActualConnectionState.Connecting, RequestedState.Unspecified),
            [ConnectionState.Connecting] = (ActualConnectionState.Connecting, RequestedState.Unspecified),
            [ConnectionState.Disconnected] = (ActualConnectionState.Disconnected, RequestedState.Disconnected),
            [ConnectionState.Failed] = (ActualConnectionState.Unspecified, RequestedState.Unspecified),
        };
        foreach (var (state, copc) in table)
        {
            Assert.Equal(copc, (state.ToActualConnectionState(), state.ToRequestedState()));
            Assert.Equal(state.ToString(), ((ServerConnection)state).ToString());
        }
    }
}
