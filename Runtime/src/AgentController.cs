using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Runtime.API.Notifications;
using Runtime.Internal;
using Runtime.Internal.Supervisors;
using Serilog;

internal delegate void PasswordProtectionStatusHandler(object sender, WebUIPasswordProtectionStatus status);

/// <summary>
/// The remote-access agent: the device's identity on
/// the access server, its anonymous credentials, the assistance request state, the supervisors
/// connected to it, and the requests it sends over its connection to the access server. Replies
/// and notifications reach listeners through <see cref="ico"/>.
/// </summary>
internal sealed partial class AgentController : INotifyPropertyChanged, IDisposable
{
    public enum ConnectionMode
    {
        Always,
        DigitalIOOnly,
        DigitalIOAndSMS,
        SMSOnly
    }

    public static readonly string ServiceName = BrandingResources.AppResources.RuntimeAccountServiceName;

    private readonly Serilog.ILogger _logger = Log.ForContext<AgentController>();
    private readonly IServiceHost _host;
    private readonly object _passwordProtectionLock = new object();
    private PasswordProtectionStatusHandler _passwordProtectionChanged;
    private bool _isAnonymous = true;
    private string _anonymousId;
    private string _anonymousPassword;
    private byte[] _deviceId;
    private byte[] _domainGuid;
    private byte[] _tenantGuid;
    private string _deviceName;
    private string _domainName;
    private string _licenseSerialNumber;
    private LicenseKind _licenseType;
    private RegistrationStatus _lastRegistrationStatus;
    private SslErrorCode _sslErrorStatus;
    private bool _requireInfoForAssistanceRequest;
    private bool _canRequestAssistance;
    private bool _assistanceRequested;
    private WebUIPasswordProtectionStatus _passwordProtectionStatus;

    /// <summary>Delay before the link is opened again after it dropped while a connection is requested.</summary>
    internal static TimeSpan RetryDelay = TimeSpan.FromSeconds(5);
    private readonly object _linkLock = new object();
    private PacketReceiver _link;
    private PeerSession2 _session;
    private Timer _retryTimer;
    private int _attempt;
    private string _exportFilePath;

    public AgentController(IServiceHost host)
    {
        _host = host;
        ServerConn = new ConnectionInfoFactory().BuildPacket(AppConfiguration.GetInstance(), host, nameof(ServerConn));
        // The identity kept from an earlier run; the device registers with it.
        var state = StateFileStore.GetInstance().Load();
        _deviceId = state?.DeviceId;
        _anonymousId = state?.AnonymousId;
        _anonymousPassword = state?.AnonymousPassword;
    }

    /// <summary>Replies from the access server and notifications, with their payload.</summary>
    public event AgentMessageHandler ico;

    public event AgentMessageHandler OnAgentNotificationEvent
    {
        add => ico += value;
        remove => ico -= value;
    }

    public event AgentMessageHandler MessageReceived { add => ico += value; remove => ico -= value; }
    public event AgentMessageHandler AgentMessageReceived { add => ico += value; remove => ico -= value; }
    public event AgentMessageHandler NotificationReceived { add => ico += value; remove => ico -= value; }

    public event PropertyChangedEventHandler PropertyChanged;

    public FailoverConnection ServerConn { get; }

    /// <summary>Connected supervisors keyed by their id in byte form (compared by content).</summary>
    public Dictionary<byte[], Supervisor> SupervisorListeners { get; } = new Dictionary<byte[], Supervisor>(new ByteKeyComparer());

    public Dictionary<byte[], Supervisor> Sessions => SupervisorListeners;

    public AgentOperationLog OperationLog { get; } = new AgentOperationLog();

    /// <summary>Network parts of the agent (VPN addresses, LAN discovery, internet sharing).</summary>
    public AgentNetworkPart NetconControl { get; } = new AgentNetworkPart("VPN");
    public AgentNetworkPart LanDiscoveryListener { get; } = new AgentNetworkPart("LAN discovery");
    public AgentNetworkPart ProxyControl { get; } = new AgentNetworkPart("internet sharing");
    public AgentNetworkPart networkInfo => ProxyControl;

    public ConnectionMode ConnectionPolicy { get; set; } = ConnectionMode.Always;

    public bool DIO_connect_enabled;

    /// <summary>True once a connection was requested and until a disconnect is requested.</summary>
    public bool WasConnected { get; private set; }

    public RemoteControlMode ControlMode { get; set; } = RemoteControlMode.Undefined;

    public uint DisplayIndex { get; set; }

    public bool CanRemoteDesktop { get; set; }

    public bool IsAnonymous { get => _isAnonymous; set => Set(ref _isAnonymous, value); }
    public string AnonymousID { get => _anonymousId; set => Set(ref _anonymousId, value); }
    public string AnonymousPassword { get => _anonymousPassword; set => Set(ref _anonymousPassword, value); }
    public byte[] DeviceID { get => _deviceId; set => Set(ref _deviceId, value); }
    public byte[] DomainGuid { get => _domainGuid; set => Set(ref _domainGuid, value); }
    public byte[] TenantGuid { get => _tenantGuid; set => Set(ref _tenantGuid, value); }
    public string DeviceName { get => _deviceName; set => Set(ref _deviceName, value); }
    public string DomainName { get => _domainName; set => Set(ref _domainName, value); }
    public string LicenseSerialNumber { get => _licenseSerialNumber; set => Set(ref _licenseSerialNumber, value); }
    public LicenseKind LicenseType { get => _licenseType; set => Set(ref _licenseType, value); }
    public RegistrationStatus LastRegistrationStatus { get => _lastRegistrationStatus; set => Set(ref _lastRegistrationStatus, value); }
    public SslErrorCode SSLErrorStatus { get => _sslErrorStatus; set => Set(ref _sslErrorStatus, value); }
    public bool RequireInfoForAssistanceRequest { get => _requireInfoForAssistanceRequest; set => Set(ref _requireInfoForAssistanceRequest, value); }
    public bool CanRequestAssistance { get => _canRequestAssistance; set => Set(ref _canRequestAssistance, value); }
    public bool AssistanceRequested { get => _assistanceRequested; set => Set(ref _assistanceRequested, value); }

    public WebUIPasswordProtectionStatus PasswordProtectionStatus
    {
        get => _passwordProtectionStatus;
        set
        {
            _passwordProtectionStatus = value;
            _passwordProtectionChanged?.Invoke(this, value);
        }
    }

    public void AddPasswordProtectionStatusChanged(PasswordProtectionStatusHandler handler)
    {
        lock (_passwordProtectionLock)
            _passwordProtectionChanged += handler;
    }

    public void RemovePasswordProtectionStatusChanged(PasswordProtectionStatusHandler handler)
    {
        lock (_passwordProtectionLock)
            _passwordProtectionChanged -= handler;
    }

    public int GetSessionCount()
    {
        lock (SupervisorListeners)
            return SupervisorListeners.Count;
    }

    /// <summary>
    /// Asks for the server connection: the requested state becomes ConnectedAndValidated and the link is opened
    /// to the hosts and port read again from the settings. ServerConn stays the same object, since
    /// listeners keep it.
    /// </summary>
    public void Connect()
    {
        WasConnected = true;
        ServerConn.RequestedServerConnectionStatus = ConnectionState.ConnectedAndValidated;
        SetConnectionStatus(ConnectionState.Connecting);
        var target = new ConnectionInfoFactory().BuildPacket(AppConfiguration.GetInstance(), _host, nameof(ServerConn));
        if (!OpenLink(target))
            SetConnectionStatus(ConnectionState.Disconnected);
    }

    public void Disconnect()
    {
        WasConnected = false;
        ServerConn.RequestedServerConnectionStatus = ConnectionState.Disconnected;
        CloseLink();
        SetConnectionStatus(ConnectionState.Disconnected);
        lock (SupervisorListeners)
            SupervisorListeners.Clear();
        OnSupervisorsChanged();
    }

    /// <summary>Opens an assistance request with the requester's name, contact and description.</summary>
    public void SendUpdate(string requestName, string requestContactInfo, string requestDescription)
    {
        Send(RemoteControlMessageType.DeviceOpenRequestAssistanceRequest, new AssistanceTicket { Name = requestName, ContactInfo = requestContactInfo, Description = requestDescription });
    }

    public void RequestAssistanceClose()
    {
        Send(RemoteControlMessageType.DeviceCloseRequestedAssistanceRequest, null);
    }

    public void RequestConnectionLogExport(DateTimeOffset from, DateTimeOffset to, string exportFilePath)
    {
        _exportFilePath = exportFilePath;
        Send(RemoteControlMessageType.ConnectionLogsExportRequest, new ConnectionLogRange { From = from, To = to });
    }

    /// <summary>Asks for a single-use token for the named application.</summary>
    public void SendCredentialText(string applicationName)
    {
        Send(RemoteControlMessageType.COPCDeviceTokenRequest, new TextValue { Text = applicationName });
    }

    /// <summary>Asks whether a runtime update setup is available for this file hash.</summary>
    public void SendAnonymousText(string setupHash)
    {
        Send(RemoteControlMessageType.CheckRuntimeUpdateSetupRequest, new TextValue { Text = setupHash });
    }

    public void RequestPasswordChange()
    {
        Send(RemoteControlMessageType.AnonymousPasswordChangeRequest, null);
    }

    /// <summary>Drops the domain registration and asks the server for a new device identity.</summary>
    public void ClearRegistration()
    {
        DeviceID = null;
        DomainGuid = null;
        TenantGuid = null;
        DomainName = null;
        IsAnonymous = true;
        Send(RemoteControlMessageType.GenerateRuntimeDomainIdentityRequest, null);
    }

    /// <summary>Answers a supervisor's access request (approved or denied).</summary>
    public void SupervisorResponse(byte[] uid, SupervisorResponseMessage response)
    {
        Supervisor supervisor;
        lock (SupervisorListeners)
            SupervisorListeners.TryGetValue(uid, out supervisor);
        if (supervisor == null)
        {
            _logger.Warning("No supervisor with this id is connected");
            return;
        }
        Send(RemoteControlMessageType.RegisterSupervisorReply, response, uid);
    }

    public void SendDeviceChatMessage(string operatorName, string message)
    {
        Send(RemoteControlMessageType.ChatMessage, new LoginPair { Login = operatorName, Secret = message });
    }

    /// <summary>Local connections end when the local listener is switched off.</summary>
    public void DisableLocalConnection()
    {
        lock (SupervisorListeners)
        {
            var local = new List<byte[]>();
            foreach (var pair in SupervisorListeners)
                if (string.IsNullOrEmpty(pair.Value.GetAlias()))
                    local.Add(pair.Key);
            foreach (var key in local)
                SupervisorListeners.Remove(key);
        }
        OnSupervisorsChanged();
    }

    /// <summary>Runtime options the local HMI runtime sent (RHC_UPDATE_RUNTIME_OPTIONS).</summary>
    public uint ProtocolFlags { get; private set; }

    public void HandleProtocolFlags(uint flags)
    {
        ProtocolFlags = flags;
    }

    public void SetExportResult(int result)
    {
        Raise(AgentMessageCode.ConnectionLogsExportReply, new ConnectionLogsExportReply
        {
            Status = (ConnectionLogsExportReply.Types.ReplyStatus)result
        });
    }

    public void Dispose()
    {
        if (ServerConn.ConnectionStatus != ConnectionState.Disconnected)
            Disconnect();
    }

    /// <summary>Passes a reply or notification to every listener.</summary>
    internal void Raise(AgentMessageCode code, object message)
    {
        ico?.Invoke(code, message);
    }

    private void SetConnectionStatus(ConnectionState state)
    {
        ServerConn.ConnectionStatus = state;
        Raise(AgentMessageCode.ServerConnection, (int)state);
    }

    /// <summary>
    /// Opens the link to the access server: a framed message connection (PacketReceiver over TLS)
    /// to the primary host, or to the secondary host on every second retry, directly or through
    /// the proxy the settings name. The state moves on when the link connects or drops.
    /// </summary>
    private bool OpenLink(FailoverConnection target)
    {
        string host = _attempt % 2 == 1 && !string.IsNullOrEmpty(target.SecondaryHost) ? target.SecondaryHost : target.PrimaryHost;
        if (string.IsNullOrEmpty(host))
        {
            _logger.Error("Cannot connect: no access server host is set");
            return false;
        }
        var conn = new PacketReceiver(new TcpConnection(target.Name, TransportKind.SSL, ConnectionFlags3.NoDelay | ConnectionFlags3.ContinuousReceive));
        conn.AddConnectedHandler((sender, e) => OnLinkConnected(conn));
        conn.AddDisconnectedHandler((sender, e) => OnLinkDisconnected(conn));
        conn.Subscribe(OnFrame);
        PacketReceiver previous;
        lock (_linkLock)
        {
            previous = _link;
            _link = conn;
            _session = new PeerSession2(conn);
        }
        previous?.Dispose();
        _logger.Information("Connecting to the access server {Host}:{Port}", host, target.Port);
        target.UseHost(host, string.IsNullOrEmpty(target.ProxyHost) ? FailoverConnection.ConnectionMode.Direct : FailoverConnection.ConnectionMode.Proxy);
        conn.Connect(host, target.Port, target.Settings, target.ProxyHost, target.ProxyPort, target.ProxyUser, target.ProxyPassword);
        return true;
    }

    private void CloseLink()
    {
        PacketReceiver conn;
        lock (_linkLock)
        {
            conn = _link;
            _link = null;
            _session = null;
            _retryTimer?.Dispose();
            _retryTimer = null;
        }
        conn?.Dispose();
    }

    /// <summary>
    /// The link is up: the device registers with the device id its state file keeps (none after the
    /// file was deleted, for a fresh identity), and the server answers with its identity.
    /// </summary>
    private void OnLinkConnected(PacketReceiver conn)
    {
        if (conn != _link)
            return;
        _attempt = 0;
        SetConnectionStatus(ConnectionState.Connected);
        Send(RemoteControlMessageType.RegisterDeviceAgentV6, new NamedBlob { Name = DeviceName ?? Environment.MachineName, Data = StateFileStore.GetInstance().Load()?.DeviceId });
    }

    /// <summary>
    /// The link dropped or could not be opened. While a connection is requested the state stays
    /// Connecting and the link is opened again after RetryDelay; otherwise it is Disconnected.
    /// </summary>
    private void OnLinkDisconnected(PacketReceiver conn)
    {
        lock (_linkLock)
        {
            if (conn != _link)
                return;
            _link = null;
            _session = null;
        }
        lock (SupervisorListeners)
            SupervisorListeners.Clear();
        OnSupervisorsChanged();
        if (ServerConn.RequestedServerConnectionStatus != ConnectionState.ConnectedAndValidated)
        {
            SetConnectionStatus(ConnectionState.Disconnected);
            return;
        }
        _logger.Warning("No link to the access server, next try in {Delay}", RetryDelay);
        SetConnectionStatus(ConnectionState.Connecting);
        lock (_linkLock)
        {
            _retryTimer?.Dispose();
            _retryTimer = new Timer(_ => Retry(), null, RetryDelay, Timeout.InfiniteTimeSpan);
        }
    }

    private void Retry()
    {
        if (ServerConn.RequestedServerConnectionStatus != ConnectionState.ConnectedAndValidated || _link != null)
            return;
        _attempt++;
        if (!OpenLink(new ConnectionInfoFactory().BuildPacket(AppConfiguration.GetInstance(), _host, nameof(ServerConn))))
            SetConnectionStatus(ConnectionState.Disconnected);
    }

    /// <summary>
    /// Maps each frame from the access server to the agent's state and raises the matching agent
    /// message. Runs on the link's receive worker; a frame that cannot be read is logged.
    /// </summary>
    private void OnFrame(object sender, ProtectedBlob blob)
    {
        if (sender != _link)
            return;
        try
        {
            switch (blob.Header.messageType)
            {
                case RemoteControlMessageType.RegisterDeviceReply:
                    var registered = PeerSession2.Read<RegisterDeviceReply>(blob);
                    LastRegistrationStatus = (RegistrationStatus)registered.status;
                    if (registered.status == 0)
                        SetConnectionStatus(ConnectionState.ConnectedAndValidated);
                    Raise(AgentMessageCode.RegisterDeviceReply, registered);
                    break;
                case RemoteControlMessageType.DeviceRegistrationInfo:
                case RemoteControlMessageType.GenerateRuntimeDomainIdentityReply:
                    var identity = PeerSession2.Read<DeviceIdentityInfo>(blob);
                    DeviceID = identity.DeviceId;
                    DomainGuid = identity.DomainId;
                    TenantGuid = identity.TenantId;
                    DomainName = identity.DomainName;
                    SetAnonymousCredentials(identity.AnonymousId, identity.AnonymousPassword, identity.DomainId is not { Length: > 0 });
                    break;
                case RemoteControlMessageType.AnonymousPasswordChangeReply:
                case RemoteControlMessageType.NotifyAnonymousPasswordChange:
                    var credentials = PeerSession2.Read<LoginPair>(blob);
                    SetAnonymousCredentials(credentials.Login, credentials.Secret, IsAnonymous);
                    break;
                case RemoteControlMessageType.DeviceOpenRequestAssistanceReply:
                    Raise(AgentMessageCode.DeviceOpenRequestAssistanceReply, PeerSession2.Read<ValueHolder>(blob));
                    break;
                case RemoteControlMessageType.DeviceCloseRequestedAssistanceReply:
                    Raise(AgentMessageCode.DeviceCloseRequestedAssistanceReply, PeerSession2.Read<ArtHolder>(blob));
                    break;
                case RemoteControlMessageType.RequestAssistanceNotify:
                    var requested = PeerSession2.Read<DaRequestAssitReqMessage>(blob);
                    AssistanceRequested = requested.requested;
                    Raise(AgentMessageCode.RequestAssistanceNotify, requested);
                    break;
                case RemoteControlMessageType.DeviceCanRequestAssistanceNotify:
                    var canRequest = PeerSession2.Read<DeviceCanRequestAssistanceNotify>(blob);
                    CanRequestAssistance = canRequest.canRequestAssistance;
                    Raise(AgentMessageCode.DeviceCanRequestAssistanceNotify, canRequest);
                    break;
                case RemoteControlMessageType.DeviceRequireInfoForAssistanceRequestNotify:
                    var requireInfo = PeerSession2.Read<RequireInfoForAssistanceRequestNotify>(blob);
                    RequireInfoForAssistanceRequest = requireInfo.requireInfo;
                    Raise(AgentMessageCode.DeviceRequireInfoForAssistanceRequestNotify, requireInfo);
                    break;
                case RemoteControlMessageType.ConnectionLogsExportReply:
                    var export = PeerSession2.Read<ConnectionLogsExportReply>(blob);
                    // An export asked for from the command line (--dump) goes to the file it named.
                    if (!string.IsNullOrEmpty(_exportFilePath) && export.Status is ConnectionLogsExportReply.Types.ReplyStatus.Success or ConnectionLogsExportReply.Types.ReplyStatus.NotAllDataReturned)
                        System.IO.File.WriteAllText(_exportFilePath, export.Content ?? string.Empty);
                    Raise(AgentMessageCode.ConnectionLogsExportReply, export);
                    break;
                case RemoteControlMessageType.COPCDeviceTokenReply:
                    Raise(AgentMessageCode.COPCDeviceTokenReply, PeerSession2.Read<DeviceTokenReply>(blob));
                    break;
                case RemoteControlMessageType.CheckRuntimeUpdateSetupReply:
                    Raise(AgentMessageCode.CheckRuntimeUpdateSetupReply, PeerSession2.Read<SessionHolder>(blob));
                    break;
                case RemoteControlMessageType.ClientConnected:
                    AddSupervisor(PeerSession2.Read<SignedMessage>(blob));
                    break;
                case RemoteControlMessageType.RuntimeAccessAuthorization:
                    var access = PeerSession2.Read<SignedMessage>(blob);
                    AddSupervisor(access);
                    Raise(AgentMessageCode.RuntimeAccessAuthorizationRequest, access);
                    break;
                case RemoteControlMessageType.ClientDisconnected:
                    lock (SupervisorListeners)
                        SupervisorListeners.Remove(Guid.Parse(PeerSession2.Read<TextValue>(blob).Text).ToByteArray());
                    OnSupervisorsChanged();
                    break;
                case RemoteControlMessageType.ChatMessage:
                    Raise(AgentMessageCode.Chat, PeerSession2.Read<LoginPair>(blob));
                    break;
                case RemoteControlMessageType.NotifyDeviceLicenseUpdate:
                    // One change for both, under LicenseType: its listeners read the serial too.
                    var license = PeerSession2.Read<DeviceLicenseInfo>(blob);
                    _licenseSerialNumber = license.SerialNumber;
                    _licenseType = (LicenseKind)license.LicenseType;
                    OnPropertyChanged(nameof(LicenseType));
                    break;
                case RemoteControlMessageType.ServerDevicePing:
                    Send(RemoteControlMessageType.DeviceServerPong, null);
                    break;
                default:
                    if (!OnSupervisorRequest(blob))
                        _logger.Debug("Ignored {Type} from the access server", blob.Header.messageType);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Cannot handle {Type} from the access server", blob.Header.messageType);
        }
    }

    /// <summary>Takes the anonymous credentials and keeps them, with the device id, in the state file.</summary>
    private void SetAnonymousCredentials(string id, string password, bool anonymous)
    {
        AnonymousID = id;
        AnonymousPassword = password;
        IsAnonymous = anonymous;
        StateFileStore.GetInstance().Save(new StateFileStore.DeviceState { DeviceId = DeviceID, AnonymousId = id, AnonymousPassword = password });
        Raise(AgentMessageCode.AnonymousChanged, anonymous);
    }

    /// <summary>A supervisor (SignedMessage: connection id, name, address) joins the device's sessions.</summary>
    private void AddSupervisor(SignedMessage supervisor)
    {
        byte[] uid = Guid.Parse(supervisor.Body).ToByteArray();
        lock (SupervisorListeners)
            SupervisorListeners[uid] = new Supervisor(uid, supervisor.Recipient, supervisor.Sender, supervisor.Recipient);
        OnSupervisorsChanged();
    }

    private void OnSupervisorsChanged()
    {
        List<Supervisor> list;
        lock (SupervisorListeners)
            list = new List<Supervisor>(SupervisorListeners.Values);
        OnPropertyChanged(nameof(Sessions));
        Raise(AgentMessageCode.SupervisorsList, list);
    }

    /// <summary>
    /// Sends one request to the access server; a request about one supervisor names it in the
    /// frame header. Without a link nothing is sent and the request gets no reply, so a caller
    /// waiting for one sees its timeout.
    /// </summary>
    private bool Send(RemoteControlMessageType type, object body, byte[] target = null)
    {
        PacketReceiver link;
        PeerSession2 session;
        lock (_linkLock)
        {
            link = _link;
            session = _session;
        }
        if (!ServerConn.IsConnected || link == null)
        {
            _logger.Warning("{Request} not sent: not connected to the access server", type);
            return false;
        }
        return target == null
            ? session.SendFrame(type, body, SendOptions2.None)
            : link.Verify(target, null, type, body, SendOptions.None);
    }

    private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;
        field = value;
        OnPropertyChanged(name);
    }

    private sealed class ByteKeyComparer : IEqualityComparer<byte[]>
    {
        public bool Equals(byte[] x, byte[] y) => x == null ? y == null : y != null && x.AsSpan().SequenceEqual(y);

        public int GetHashCode(byte[] obj)
        {
            var hash = new HashCode();
            hash.AddBytes(obj);
            return hash.ToHashCode();
        }
    }
}

/// <summary>Writes the start and stop of the servers a supervisor runs on the device to the log.</summary>
internal sealed class AgentOperationLog
{
    public void WriteStartText(object session, string label)
    {
        Log.Information("Server {Label} started for {Session}", label, session);
    }

    public void WriteStopText(object session, string label)
    {
        Log.Information("Server {Label} stopped for {Session}", label, session);
    }
}

/// <summary>
/// A network part of the agent. The network code that does the work subscribes to
/// <see cref="Requested"/>; each call asks it to apply the current configuration again.
/// </summary>
internal sealed class AgentNetworkPart
{
    private readonly string _name;

    public AgentNetworkPart(string name)
    {
        _name = name;
    }

    public event Action Requested;

    public void ApplyVirtIpFromServer() => Request();

    public void UpdateAndBroadcastIdentity() => Request();

    public void Update() => Request();

    /// <summary>False once the part was asked to stop its server, true after a start.</summary>
    public bool Enabled { get; private set; } = true;

    public void StartServer()
    {
        Enabled = true;
        Request();
    }

    public void StopServer()
    {
        Enabled = false;
        Request();
    }

    private void Request()
    {
        Log.Information("Update of {Part} requested", _name);
        Requested?.Invoke();
    }
}
