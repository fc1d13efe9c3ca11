/*
 * Runs the agent runtime as a hosted service and sits between the agent controller, the UI and
 * desktop helpers over an IPC channel, and an optional local gRPC server. StartService loads
 * settings, opens the IPC channel, subscribes MessageCallback to agent events and reconnects if
 * the saved mode asks for it. MessageCallback turns agent events into IPC messages and keeps the
 * shared counters (supervisors, input masters, refresh mode) that CanUserRemoteDesktop reads to
 * decide whether the desktop helper runs. The local connection server is built when a password is
 * enabled and disposed when it is disabled. A restart works in two steps: RestartAsync sets a flag
 * and stops the host, and the ApplicationStopped callback then exits the process with code 1.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

using Microsoft.Extensions.Hosting;

using Runtime;
using Runtime.API;
using Runtime.API.Data;
using Runtime.Internal;
using Runtime.Internal.Helpers;
using Runtime.Internal.IPC;
using Runtime.Internal.Server;
using Runtime.Internal.Sessions;
using Runtime.Internal.Supervisors;
using Runtime.Internal.UI;

using Serilog;

using RuntimeGrpcServer = Runtime.Server.RuntimeServer;

namespace Runtime;

internal partial class RuntimeHostService : IHostedService, IAccessServer, ISupervisors, IAgentControl, ILanguageUpdater, IRestartRuntime
{
    #region Static members

    /// <summary>
    /// Win32 imports from user32; SetLastError lets the failure reason be read with
    /// Marshal.GetLastWin32Error after a call.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr OpenInputDesktop(uint dwFlags, bool fInherit, uint dwDesiredAccess);
    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool CloseDesktop(IntPtr hDesktop);

    #endregion

    #region Members
    /// <summary>
    /// Injected agent controller: its ico event feeds MessageCallback, nearly every access-server
    /// call goes through it, and StopAsync disposes it.
    /// </summary>
    internal AgentController m_AccessCtx;
    private AppConfiguration? m_appSettings;
    private IPCChannel? m_IPCChannel;
    /// <summary>
    /// Replaced as a whole by each SupervisorsList message; readers copy it under
    /// m_supervisorsListLock, so iteration never sees it change.
    /// </summary>
    private List<Supervisor> m_supervisorsList = new List<Supervisor>();
    private object m_supervisorsListLock = new object();
    private int m_isConnected;
    /// <summary>
    /// Last value from an InputFilterControl message. It is sent to the helper as FilterInput, and
    /// the value 2 lets CanUserRemoteDesktop allow control even with no supervisors.
    /// </summary>
    private int m_activeInputMasterCount;
    /// <summary>
    /// Count of the last supervisors list, set to 0 when that list is null; CanUserRemoteDesktop
    /// refuses control at 0.
    /// </summary>
    private int m_activeSupervisorsCount;
    /// <summary>
    /// Refresh mode from the last ScreenRefreshControl message, sent as refreshType; it is 2 until
    /// the first such message.
    /// </summary>
    private uint m_refreshFrequency = 2;
    private readonly IHostApplicationLifetime _hostApplicationLifetime;
    private readonly Serilog.ILogger _logger;
    /// <summary>
    /// Set only by RestartAsync and read when ApplicationStopped fires.
    /// </summary>
    private bool m_IsRestartRequested = false;
    /// <summary>
    /// Null until a local connection is enabled, and set back to null by DisableLocalConnection;
    /// IsRunning reports false while it is null.
    /// </summary>
    private RuntimeGrpcServer? serverListener;
    private ILocalConnectionAuth? m_localConnectionAuth;
    #endregion

    /// <summary>
    /// Only stores the dependencies and registers the stop callbacks; all real setup happens in
    /// StartService when the host calls StartAsync.
    /// </summary>
    public RuntimeHostService(IHostApplicationLifetime _hostApplicationLifetime, AgentController agentController, Serilog.ILogger logger)
    {
        this._hostApplicationLifetime = _hostApplicationLifetime;
        this.m_AccessCtx = agentController;
        _logger = logger;

        // The Linux shutdown handler is registered only on Linux.
        if (OperatingSystem.IsLinux())
            this._hostApplicationLifetime.ApplicationStopped
                .Register(ProgramLinux.OnShutdown);

        // Registered on ApplicationStopped rather than ApplicationStopping, so a requested restart
        // exits only after the host has finished stopping.
        this._hostApplicationLifetime.ApplicationStopped
                .Register(RestartIfRequested);

    }
    /// <summary>
    /// Any exception is logged as fatal and swallowed, so later steps are skipped but the host
    /// keeps running with whatever was already set up.
    /// </summary>
    public void StartService()
    {
        try
        {
            // Settings are loaded first because the settings file update and the local connection
            // auth read from this instance.
            this.m_appSettings = AppConfiguration.GetInstance();
            // Initialized before UpdateRuntimeSettingsFile, which calls ReplaceRuntimeSettingsFile
            // on this same helper.
            RemoteDesktopDaemonHelper.GetInstance().Initialize();
            UpdateRuntimeSettingsFile();

            // The pipe name is "runtime" followed by the branded app name, so each branding gets
            // its own pipe.
            this.m_IPCChannel = IPCChannelFactory.Create();
            this.m_IPCChannel.SetPipeName(string.Concat("runtime", BrandingResources.AppResources.RuntimeAppName));

            // Both handlers are attached before Start, so messages that arrive as soon as the
            // channel opens are not missed.
            this.m_AccessCtx.ico += MessageCallback;
            this.m_IPCChannel.SetMessageHandler(sclient_MessageReceived);
            this.m_IPCChannel.Start();
            StartLocalLinks();

            // The mode saved by the last Connect or Disconnect decides whether the agent connects
            // to the access server at start.
            if (this.m_appSettings.GetStringSetting("RuntimeMode", RuntimeMode.LOCAL) == RuntimeMode.SERVICE)
                Connect();

            // The X11 watcher runs only when the host has a systemd service manager; otherwise it
            // is closed.
            if (OperatingSystem.IsLinux())
                SetupLinuxX11(RuntimeService.IsControlAvailable(AgentController.ServiceName));

            // The local connection stays off until it is enabled with a password.
            this.m_localConnectionAuth = new LocalConnectionAuth(this.m_appSettings);
            // Helpers begin stopped; they start later only when SendSupervisorsList or an
            // InputFilterControl or ScreenRefreshControl message finds CanUserRemoteDesktop true.
            InputFilterHelper.CloseHelper(m_IPCChannel);
            DesktopSessionManager.GetInstance().StopHelper();
        }
        catch (Exception e)
        {
            _logger.Fatal(e, "Error while starting runtime service");
        }
    }
    /// <summary>
    /// StartService runs synchronously and handles its own errors, so a failed start never faults
    /// the host's startup.
    /// </summary>
    public Task StartAsync(CancellationToken stoppingToken)
    {
        StartService();
        return Task.CompletedTask;
    }

    /// <summary>
    /// With control available, each X11 property change with a nonzero session id goes to the
    /// control desktop notifier. Session 0 is ignored.
    /// </summary>
    [SupportedOSPlatform("linux")]
    static void SetupLinuxX11(bool control_available)
    {
        if (!control_available)
        {
            X11DesktopWatcher.Close();
            return;
        }

        X11DesktopWatcher watcher = X11DesktopWatcher.GetWatcher();
        watcher.SetProperyChanged((sessionId, display, window) =>
        {
            if (sessionId != 0)
                ControlDesktopNotifier.GetInstance().ControlDesktopActive((int)sessionId, display, window);
        });
    }

    /// <summary>
    /// Any earlier listener is disposed before a new one is built on LocalConnectionPort. If Start
    /// returns false, the failure is only logged and the listener is still kept. Exceptions are
    /// logged, not rethrown.
    /// </summary>
    private void SetupRuntimeServer(ILocalConnectionAuth localConnectionAuth)
    {
        try
        {
            _logger.Information("Setting up server listener");

            this.serverListener?.Dispose();
            this.serverListener = new RuntimeGrpcServer(m_AccessCtx, new ServerSettings(LocalConnectionPort), localConnectionAuth);

            bool hasListener = this.serverListener.Start();
            if (!hasListener)
                _logger.Error("The runtime service could not listen for commands.");
        }
        catch (Exception err)
        {
            _logger.Error(err, "Error during server listener setup");
        }
    }

    /// <summary>
    /// Shuts down in order: gRPC listener, IPC channel, desktop helpers, then the agent controller.
    /// Each step is skipped when its object was never created.
    /// </summary>
    public Task StopAsync(CancellationToken token)
    {
        if (this.serverListener is not null)
            this.serverListener.Dispose();

        if (this.m_IPCChannel is not null)
            this.m_IPCChannel.Dispose();

        InputFilterHelper.CloseHelper(m_IPCChannel);
        DesktopSessionManager.GetInstance().StopHelper();
        m_AccessCtx?.Dispose();

        return Task.CompletedTask;
    }


    #region Channel API: Service and UI

    /// <summary>
    /// Moves the input filter helper and the session helper to the current desktop session, but
    /// only while remote desktop use is allowed.
    /// </summary>
    public void RestartHelper()
    {
        if (CanUserRemoteDesktop())
        {
            var sessionId = DesktopSessionManager.GetInstance().GetSessionId();
            InputFilterHelper.RestartHelper(sessionId, m_IPCChannel);
            SessionHelper.GetInstance().SetSession(sessionId);
        }
    }

    /// <summary>
    /// Set by IRestartRuntime.RestartAsync; exiting with code 1 instead of 0 makes a requested restart
    /// visible as a nonzero exit.
    /// </summary>
    private void RestartIfRequested()
    {
        if (this.m_IsRestartRequested)
        {
            // Environment.Exit ends the process at once with code 1. When no restart was
            // requested, this returns and the host exits normally.
            System.Environment.Exit(1);
        }
    }

    /// <summary>
    /// Reloads settings from disk and hands the daemon helper a temp file in the data directory
    /// named after the config file. For example, a config file "runtime.json" gives "&lt;data
    /// dir&gt;/runtime.temp". A stored language that is not supported is then reset to English and
    /// saved.
    /// </summary>
    private void UpdateRuntimeSettingsFile()
    {
        this.m_appSettings.LoadSettings();
        var runtimeTempSettingsFile = Path.Combine(this.m_appSettings.GetDataDirectory(), $"{Path.GetFileNameWithoutExtension(this.m_appSettings.GetConfigFilePath())}.temp");
        RemoteDesktopDaemonHelper.GetInstance().ReplaceRuntimeSettingsFile(runtimeTempSettingsFile);
        var language = this.m_appSettings.GetStringSetting(ObfuscatedStrings.GetString(1865658230), RuntimeLanguage.ENGLISH);
        if (!RuntimeLanguage.IsSupported(language))
        {
            m_appSettings.SetStringSetting(ObfuscatedStrings.GetString(1865658230), RuntimeLanguage.ENGLISH);
            m_appSettings.SaveSettings();
        }
    }

    /// <summary>
    /// A disable request always proceeds. An enable request without a password is logged and
    /// dropped. A valid enable either updates the password or builds a new server.
    /// </summary>
    private void EnableDisableLocalConnection(EnableDisableLocalConnectionPipeMsg msg)
    {
        if (!msg.Enabled)
        {
            _logger.Information("Disabling local connection");
            DisableLocalConnection();
            return;
        }
        if (string.IsNullOrEmpty(msg.Password))
        {
            _logger.Error("Cannot Enable Local connection, password is null or empty");
            return;
        }
        // A null listener counts as not registered. The running listener is kept and only the
        // password changes, so open local sessions are not dropped.
        if (serverListener?.IsLocalConnectionRegistered() ?? false)
        {
            _logger.Information("Keep local connection, updating password");
            m_localConnectionAuth.UpdatePassword(msg.Password);
        }
        else
            EnableLocalConnection(msg.Password);
    }

    /// <summary>
    /// Disposes and clears the listener, wipes the stored password and tells the controller. After
    /// this, IsRunning is false.
    /// </summary>
    public void DisableLocalConnection()
    {
        this.serverListener?.Dispose();
        this.serverListener = null;
        this.m_localConnectionAuth.ClearPassword();
        this.m_AccessCtx.DisableLocalConnection();
    }
    /// <summary>
    /// The password is set before the server is built, so the new server's auth already holds it.
    /// </summary>
    public void EnableLocalConnection(string password)
    {
        this.m_localConnectionAuth.UpdatePassword(password);
        SetupRuntimeServer(this.m_localConnectionAuth);
    }

    #endregion
    #region Channel API: UI and  RuntimeCore

    /// <summary>
    /// Combines the controller's current control mode and display index with the last refresh mode
    /// and the caller's screen hash.
    /// </summary>
    private void SendDesktopRefresh(byte[] prevScreenHash, bool autoDetect)
    {
        m_IPCChannel.SendMessage(IPCMessageType.DesktopRefresh, new ScreenRefreshPipeMsg()
        {
            controlMode = m_AccessCtx.ControlMode,
            displayIndex = m_AccessCtx.DisplayIndex,
            refreshType = m_refreshFrequency,
            prevScreenHash = prevScreenHash,
            autoDetect = autoDetect
        });
    }
    /// <summary>
    /// Reports the current input master count to the helper.
    /// </summary>
    private void SendFilterInput()
    {
        m_IPCChannel.SendMessage(IPCMessageType.FilterInput, new IntValuePipeMsg()
        {
            value = m_activeInputMasterCount
        });
    }

    #endregion

    #region IAccessServer wrapper methods

    /// <summary>
    /// Does nothing while the connection is connecting or connected. Otherwise it reloads settings,
    /// saves SERVICE mode so the next StartService reconnects, and then connects.
    /// </summary>
    public void Connect()
    {
        if (this.m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.Connecting ||
            this.m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.Connected ||
            this.m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.ConnectedAndValidated)
            return;
        AppConfiguration.GetInstance().LoadSettings();
        AppConfiguration.GetInstance().SetStringSetting("RuntimeMode", RuntimeMode.SERVICE);
        AppConfiguration.GetInstance().SaveSettings();
        m_AccessCtx.Connect();
    }
    /// <summary>
    /// Acts only while connecting or connected. It saves LOCAL mode so the next start stays
    /// offline, then disconnects.
    /// </summary>
    public void Disconnect()
    {
        if (this.m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.Connecting ||
            this.m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.Connected ||
            this.m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.ConnectedAndValidated)
        {
            AppConfiguration.GetInstance().SetStringSetting("RuntimeMode", RuntimeMode.LOCAL);
            AppConfiguration.GetInstance().SaveSettings();
            m_AccessCtx.Disconnect();
        }
    }
    public void OpenAssistanceRequest(string requestName, string requestContactInfo,
        string requestDescription)
    {
        this.m_AccessCtx.SendUpdate(requestName, requestContactInfo, requestDescription);
    }
    public void CloseAssistanceRequest()
    {
        this.m_AccessCtx.RequestAssistanceClose();
    }
    public void RequestPasswordChange()
    {
        this.m_AccessCtx.RequestPasswordChange();
    }
    /// <summary>
    /// Passes an empty string as the third argument to the controller's export request.
    /// </summary>
    public void RequestConnectionLogsExport(DateTimeOffset from, DateTimeOffset to)
    {
        this.m_AccessCtx.RequestConnectionLogExport(from, to, string.Empty);
    }

    public void ResetIdentity()
    {
        this.m_AccessCtx.ClearRegistration();
    }

    #endregion


    #region Private methods
    /// <summary>
    /// Checks in order: the controller must allow remote desktop; an input master count of 2 always
    /// allows; no supervisors refuses; in any mode other than Undefined or Unattended, a count of 0
    /// or less refuses. Traces: 1 supervisor, Unattended, count 0 gives true; 1 supervisor, another
    /// mode, count 0 gives false; 0 supervisors, count 2 gives true.
    /// </summary>
    private bool CanUserRemoteDesktop()
    {
        if (!m_AccessCtx.CanRemoteDesktop)
            return false;
        if (this.m_activeInputMasterCount == 2)
            return true;
        if (this.m_activeSupervisorsCount == 0)
            return false;
        if (m_AccessCtx.ControlMode != RemoteControlMode.Undefined &&
            m_AccessCtx.ControlMode != RemoteControlMode.Unattended)
        {
            if (this.m_activeInputMasterCount <= 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Copies the list under the lock so helper work and IPC sends happen outside it. A null or
    /// empty list gives an empty client list. It also starts or stops the desktop helper from
    /// CanUserRemoteDesktop before posting the list to the UI.
    /// </summary>
    private void SendSupervisorsList()
    {
        List<Supervisor> sList = new List<Supervisor>();

        lock (this.m_supervisorsListLock)
        {
            // Create local copy
            if (this.m_supervisorsList != null && this.m_supervisorsList.Count > 0)
                sList = new List<Supervisor>(this.m_supervisorsList);
        }

        if (CanUserRemoteDesktop())
        {
            DesktopSessionManager.GetInstance().StartHelper();
            // FilterInput is sent only once the helper for the current session reports ready.
            if (InputFilterHelper.IsHelperReady(DesktopSessionManager.GetInstance().GetSessionId()))
                SendFilterInput();
        }
        else
        {
            InputFilterHelper.CloseHelper(m_IPCChannel);
            DesktopSessionManager.GetInstance().StopHelper();
        }

        List<RuntimeConnClientInfo> clientList = new List<RuntimeConnClientInfo>();

        if (sList.Count > 0)
        {
            foreach (Supervisor s in sList)
            {
                clientList.Add(new RuntimeConnClientInfo()
                {
                    uid = s.GetUid(),
                    machineName = s.GetMachineName(),
                    userName = s.GetUserName(),
                    remoteEndPoint = s.GetRemoteEndPoint()
                });
            }
        }

        m_IPCChannel.PostMessage(IPCMessageType.SupervisorsList, new SupervisorListIPCMsg()
        {
            list = clientList
        });
    }

    /// <summary>
    /// Each message code carries data of a fixed type, which is cast here. A mismatched type
    /// throws, and the exception is caught and logged as fatal. Codes with no case are ignored.
    /// </summary>
    private void MessageCallback(AgentMessageCode action, object data)
    {
        try
        {
            switch (action)
            {
                // A reply has been obtained for a device openRequestAssistance REST
                // Let's send to the UI
                case AgentMessageCode.DeviceOpenRequestAssistanceReply:
                    var oReqReply = (ValueHolder)data;
                    this.m_IPCChannel.PostMessage(IPCMessageType.DeviceOpenRequestAssistanceReply, oReqReply);
                    break;

                // A reply has been obtained for a device closeRequestAssistance REST
                // Let's send to the UI
                case AgentMessageCode.DeviceCloseRequestedAssistanceReply:
                    var cReqReply = (ArtHolder)data;
                    this.m_IPCChannel.PostMessage(IPCMessageType.DeviceCloseRequestAssistanceReply, cReqReply);
                    break;

                // A reply has been obtained for a device notifyRequestAssistance REST
                // Let's send to the UI
                case AgentMessageCode.RequestAssistanceNotify:
                    var daArReq = (DaRequestAssitReqMessage)data;
                    this.m_IPCChannel.PostMessage(IPCMessageType.RequestAssistanceNotify, daArReq);
                    break;
                case AgentMessageCode.DeviceCanRequestAssistanceNotify:
                    var canReqA = (DeviceCanRequestAssistanceNotify)data;
                    this.m_IPCChannel.PostMessage(IPCMessageType.DeviceCanRequestAssistanceNotify, canReqA);
                    break;

                case AgentMessageCode.DeviceRequireInfoForAssistanceRequestNotify:
                    var reqInfoA = (RequireInfoForAssistanceRequestNotify)data;
                    this.m_IPCChannel.PostMessage(IPCMessageType.DeviceRequireInfoForAssistanceRequestNotify, reqInfoA);
                    break;

                case AgentMessageCode.ClipboardSetText:
                    var msg = new ClipboardSetTextPipeMsg();
                    msg.text = (string)data;
                    msg.sessionId = DesktopSessionManager.GetInstance().GetSessionId();
                    this.m_IPCChannel.SendMessage(IPCMessageType.ClipboardSetText, msg);
                    break;

                case AgentMessageCode.ClipboardGetTextRequest:
                    var msgGetText = new ClipboardGetTextRequestPipeMsg();
                    msgGetText.fromLocal = (bool)data;
                    msgGetText.sessionId = DesktopSessionManager.GetInstance().GetSessionId();
                    this.m_IPCChannel.SendMessage(IPCMessageType.ClipboardGetTextRequest, msgGetText);
                    break;

                case AgentMessageCode.ClipboardSetPushRequest:
                    var msgSet = (ClipboardSetPushRequestPipeMsg)data;
                    this.m_IPCChannel.SendMessage(IPCMessageType.ClipboardSetPushRequest,
                        msgSet);
                    break;

                // Only on Linux does this stop the host; on other platforms the message is
                // ignored.
                case AgentMessageCode.QuitRuntime:
                    if (OperatingSystem.IsLinux())
                        _hostApplicationLifetime.StopApplication();
                    break;

                // Caller has a chat message to send
                // Let's forward the notification to the client UI
                case AgentMessageCode.Chat:
                    var chat = (LoginPair)data;
                    var chatDt = new ChatPipeMsg();
                    chatDt.sessionId = DesktopSessionManager.GetInstance().GetSessionId();
                    chatDt.operatorName = chat.Login;
                    chatDt.message = chat.Secret;
                    this.m_IPCChannel.SendMessage(IPCMessageType.Chat, chatDt);
                    break;

                // A connection status change message received, send to the UI
                case AgentMessageCode.ServerConnection:
                    // The status is stored before it is forwarded, so m_isConnected always holds
                    // the last value sent to the UI.
                    this.m_isConnected = (int)data;
                    IntValuePipeMsg srvConn = new IntValuePipeMsg()
                    {
                        value = this.m_isConnected
                    };
                    this.m_IPCChannel.SendMessage(IPCMessageType.ServerConnection, srvConn);
                    break;
                // The list and its count are updated together under the lock, so
                // CanUserRemoteDesktop never pairs a new list with an old count.
                case AgentMessageCode.SupervisorsList:
                    // We need to send the list of supervisors connected
                    // Update the current
                    lock (this.m_supervisorsListLock)
                    {
                        this.m_supervisorsList = (List<Supervisor>)data;
                        if (this.m_supervisorsList != null)
                            this.m_activeSupervisorsCount = this.m_supervisorsList.Count;
                        else
                            this.m_activeSupervisorsCount = 0;
                    }

                    SendSupervisorsList();
                    break;

                case AgentMessageCode.AnonymousChanged:
                    AnonymousChangedPipeMsg id = new AnonymousChangedPipeMsg()
                    {
                        state = (bool)data,
                        id = m_AccessCtx.AnonymousID,
                        password = m_AccessCtx.AnonymousPassword
                    };
                    this.m_IPCChannel.SendMessage(IPCMessageType.AnonymousChanged, id);
                    break;

                case AgentMessageCode.ErrorWithoutTimestamp:
                    _logger.Error((string)data);
                    break;

                // The raw value is forwarded as a FilterInputRequest before it is stored. The
                // stored count then decides whether the helper starts or stops.
                case AgentMessageCode.InputFilterControl:
                    this.m_IPCChannel.SendMessage(IPCMessageType.FilterInputRequest,
                        new IntValuePipeMsg() { value = (int)data });
                    this.m_activeInputMasterCount = (int)data;
                    if (CanUserRemoteDesktop())
                    {
                        DesktopSessionManager.GetInstance().StartHelper();
                        if (InputFilterHelper.IsHelperReady(DesktopSessionManager.GetInstance().GetSessionId()))
                            SendFilterInput();
                    }
                    else
                    {
                        InputFilterHelper.CloseHelper(m_IPCChannel);
                        DesktopSessionManager.GetInstance().StopHelper();
                    }
                    break;

                case AgentMessageCode.ScreenRefreshControl:
                    var scrRefr = (ScreenRefresh)data;
                    // The new mode is stored before the check below, so SendDesktopRefresh already
                    // sends it.
                    this.m_refreshFrequency = scrRefr.refreshMode;

                    if (CanUserRemoteDesktop())
                    {
                        DesktopSessionManager.GetInstance().StartHelper();
                        if (InputFilterHelper.IsHelperReady(DesktopSessionManager.GetInstance().GetSessionId()))
                            SendDesktopRefresh(scrRefr.prevScreenHash, scrRefr.autoGetPrevScreenHash);
                    }
                    else
                    {
                        InputFilterHelper.CloseHelper(m_IPCChannel);
                        DesktopSessionManager.GetInstance().StopHelper();
                    }
                    break;

                case AgentMessageCode.SelectDisplay:
                    var displaySelect = (SelectDisplay)data;
                    this.m_IPCChannel.SendMessage(IPCMessageType.SelectDisplay, displaySelect);
                    break;

                case AgentMessageCode.MouseMessage:
                    var mMsg = (MouseMessage)data;
                    this.m_IPCChannel.SendMessage(IPCMessageType.MouseMessage, new MouseMessagePipeMsg()
                    {
                        mouseX = (int)mMsg.mouseX,
                        mouseY = mMsg.mouseY,
                        mouseState = mMsg.mouseState
                    });
                    break;

                // At OS major version 6 or above the sequence is raised in this process; below
                // that it is delegated over IPC with a null payload.
                case AgentMessageCode.SendCAD:
                    if (OSVersionInfo.GetMajorVersion() >= 6)
                        SecurityAttentionSequence.SendSAS();
                    else
                        this.m_IPCChannel.SendMessage(IPCMessageType.SendCAD, null);
                    break;

                case AgentMessageCode.KeyMessage:
                    var kMsg = (KeyMessage)data;
                    this.m_IPCChannel.SendMessage(IPCMessageType.KeyMessage, new KeyboardMessagePipeMsg()
                    {
                        keyVal = kMsg.delphiKey,
                        flags = kMsg.flags
                    });
                    break;

                // Acts only on a real session change: it records the session, moves the helpers
                // onto it and clears the capture module.
                case AgentMessageCode.SetActiveDesktopSession:
                    var sessionId = (int)data;
                    if (sessionId != DesktopSessionManager.GetInstance().GetActiveUserSession())
                    {
                        DesktopSessionManager.GetInstance().SetActiveUserSession(sessionId);
                        this.RestartHelper();
                        DesktopSessionManager.GetInstance().SetCaptureModule(null);
                    }
                    break;

                case AgentMessageCode.RegisterDeviceReply:
                    var registerDeviceReply = (RegisterDeviceReply)data;
                    this.m_IPCChannel.SendMessage(IPCMessageType.RegisterDeviceReply, registerDeviceReply);
                    break;

                case AgentMessageCode.RuntimeAccessAuthorizationRequest:
                    var accessAuthorizationRequest = (SignedMessage)data;
                    this.m_IPCChannel.SendMessage(IPCMessageType.RuntimeAccessAuthorizationRequest, accessAuthorizationRequest);
                    break;

                // Only the status, as an int, reaches the UI; the rest of the reply is not
                // forwarded.
                case AgentMessageCode.ConnectionLogsExportReply:
                    var connectionLogsExportReply = (ConnectionLogsExportReply)data;
                    this.m_IPCChannel.SendMessage(IPCMessageType.ConnectionLogsExportReply, new IntValuePipeMsg()
                    {
                        value = (int)connectionLogsExportReply.Status
                    });
                    break;
            }
        }
        catch (Exception e)
        {
            _logger.Fatal(e, "Error while processing message callback");
        }
    }
    #endregion


    public void UpdateLanguage(string language)
    {
        // The language is saved even when the channel is not running (under the key
        // RuntimeLanguageQuery reads); the UI is only told when a channel exists.
        m_appSettings.SetStringSetting(ObfuscatedStrings.GetString(1865658230), language);
        m_appSettings.SaveSettings();
        if (m_IPCChannel is not null)
        {
            m_IPCChannel.SendMessage(IPCMessageType.UpdateLanguage, new UpdateLanguageIpcMessage()
            {
                language = language
            });
        }
    }

    /// <summary>
    /// Applies the virtual IP assigned by the server through the controller's network control.
    /// </summary>
    public void UpdateVPNConfig()
    {
        m_AccessCtx.NetconControl.ApplyVirtIpFromServer();
    }

    public void ForceLanDiscovery()
    {
        m_AccessCtx.LanDiscoveryListener.UpdateAndBroadcastIdentity();
    }

    public void UpdateInternetSharing()
    {
        m_AccessCtx.ProxyControl.Update();
    }

    #region IAgentControl (ILocalConnectionControl)
    /// <summary>
    /// True only while a listener exists and reports the local connection as registered.
    /// </summary>
    bool IAgentControl.IsRunning()
    {
        return serverListener?.IsLocalConnectionRegistered() ?? false;
    }

    void IAgentControl.Stop()
    {
        DisableLocalConnection();
    }

    /// <summary>
    /// Always rebuilds the server through EnableLocalConnection, even when one is already
    /// registered.
    /// </summary>
    void IAgentControl.ChangeLocalConnectionPassword(string password)
    {
        EnableLocalConnection(password);
    }

    /// <summary>
    /// Changes only the stored password; the listener is left as it is.
    /// </summary>
    void IAgentControl.Notify(string password)
    {
        m_localConnectionAuth.UpdatePassword(password);
    }
    #endregion

    #region ISupervisors
    /// <summary>
    /// Supervisors are keyed by the Guid's byte form, so the lookup uses the same conversion.
    /// </summary>
    bool ISupervisors.IsSupervisorConnected(Guid uid)
    {
        return m_AccessCtx.SupervisorListeners.ContainsKey(uid.ToByteArray());
    }

    /// <summary>
    /// Accepting and denying send the same response message and differ only in the accepted flag.
    /// </summary>
    void ISupervisors.AuthorizeConnection(Guid uid)
    {
        m_AccessCtx.SupervisorResponse(uid.ToByteArray(),
            new SupervisorResponseMessage()
            {
                accepted = true
            });
    }

    void ISupervisors.DenyConnection(Guid uid)
    {
        m_AccessCtx.SupervisorResponse(uid.ToByteArray(),
            new SupervisorResponseMessage()
            {
                accepted = false
            });
    }

    void ISupervisors.SendDeviceChatMessage(string operatorName, string message)
    {
        m_AccessCtx.SendDeviceChatMessage(operatorName, message);
    }
    #endregion

    #region IAccessServer
    /// <summary>
    /// A device counts as registered whenever the controller is not anonymous.
    /// </summary>
    bool IAccessServer.IsRegistered => !m_AccessCtx.IsAnonymous;
    /// <summary>
    /// Connecting counts as neither connected nor disconnected, so both properties can be false at
    /// the same time.
    /// </summary>
    bool IAccessServer.IsConnected => m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.Connected || m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.ConnectedAndValidated;
    bool IAccessServer.IsDisconnected => m_AccessCtx.ServerConn.ConnectionStatus == ConnectionState.Disconnected;
    bool IAccessServer.RequiresInfoAssistanceRequest => m_AccessCtx.RequireInfoForAssistanceRequest;
    bool IAccessServer.CanOpenAssistanceRequest => m_AccessCtx.CanRequestAssistance;
    bool IAccessServer.HasOpenAssistanceRequest => m_AccessCtx.AssistanceRequested;
    /// <summary>
    /// Null credentials are reported as empty strings.
    /// </summary>
    string IAccessServer.AnonymousId => m_AccessCtx.AnonymousID ?? string.Empty;
    string IAccessServer.AnonymousPassword => m_AccessCtx.AnonymousPassword ?? string.Empty;
    int IAccessServer.RemoteAccessSessionCount => m_AccessCtx.GetSessionCount();
    int IAccessServer.ConnectionStatus => (int)m_AccessCtx.ServerConn.ConnectionStatus;

    // Restart
    bool IRestartRuntime.CanRestart => RuntimeService.CanRestartService(AgentController.ServiceName);
    /// <summary>
    /// The flag is set before StopApplication, so RestartIfRequested sees it when
    /// ApplicationStopped fires. The task completes at once, while the host stops asynchronously.
    /// </summary>
    Task IRestartRuntime.RestartAsync()
    {
        m_IsRestartRequested = true;
        _hostApplicationLifetime.StopApplication();
        return Task.CompletedTask;
    }
    #endregion
}
