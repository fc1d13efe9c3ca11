/*
 * Adapts an agent controller and a runtime host service to the IDataSource interface. Most getters
 * read the controller or its server connection directly, and Refresh and Reset forward to the host
 * service's Connect and Disconnect. The five Load methods turn one-way send calls into awaitable
 * request and reply exchanges: each sends through the controller, then waits on its own
 * TaskCompletionSourceSync. The message handler, attached to the controller's ico event, completes
 * that source when the matching reply code arrives. A wait longer than 2000 ms is cancelled and
 * throws TimeoutException.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime;
using Runtime.Grpc;

internal sealed class AssistanceSession : IDataSource
{
    private readonly RuntimeHostService _runtimeHostService;
    private readonly AgentController _prirozaAgentService;
    private readonly AgentMessageHandler _callbackHandler;
    private readonly ILogger<AssistanceSession> _logger;
    private string _anonymousId;
    private string _anonymousPassword;
    /// <summary>
    /// Wait limit in milliseconds, shared by all five Load methods and not only by
    /// LoadAccountAsync.
    /// </summary>
    private readonly int _waitForRegistrationTimeout = 2000;
    /// <summary>
    /// One source per request kind, so at most one request of each kind waits at a time, while
    /// requests of different kinds can be pending together.
    /// </summary>
    private readonly TaskCompletionSourceSync<ValueHolder> _deviceOpenRequestReplySource = new TaskCompletionSourceSync<ValueHolder>(TaskCreationOptions.None);
    private readonly TaskCompletionSourceSync<ArtHolder> _deviceCloseRequestReplySource = new TaskCompletionSourceSync<ArtHolder>(TaskCreationOptions.None);
    private readonly TaskCompletionSourceSync<ConnectionLogsExportReply> _exportConnectionLogsReplySource = new TaskCompletionSourceSync<ConnectionLogsExportReply>(TaskCreationOptions.None);
    private readonly TaskCompletionSourceSync<DeviceTokenReply> _copcDeviceTokenReplySource = new TaskCompletionSourceSync<DeviceTokenReply>(TaskCreationOptions.None);
    private readonly TaskCompletionSourceSync<SessionHolder> _checkRuntimeUpdateSetupReplySource = new TaskCompletionSourceSync<SessionHolder>(TaskCreationOptions.None);

    public AssistanceSession(RuntimeHostService runtimeHostService, AgentController prirozaAgentService, IServiceHost serviceHost, ILogger<AssistanceSession> logger)
    {
        this._runtimeHostService = runtimeHostService;
        this._prirozaAgentService = prirozaAgentService;
        // The handler instance is kept in a field, and that same delegate object is the one added
        // to ico on the next line.
        this._callbackHandler = new AgentMessageHandler(AgentMessageHandlerDelegate);
        this._prirozaAgentService.ico += _callbackHandler;
        this._logger = logger;

        // The setter names differ from what they store: SetSessionKey writes the anonymous id that
        // GetHostName returns, and SetUserEmail writes the anonymous password that GetUserName
        // returns.
        SetSessionKey(serviceHost.GetServerEntry().GetAnonymousId());
        SetUserEmail(serviceHost.GetServerEntry().GetAnonymousPassword());
    }

    public string GetHostName() => _anonymousId;

    public void SetSessionKey(string value)
    {
        _anonymousId = value;
    }

    public string GetUserName() => _anonymousPassword;

    public void SetUserEmail(string value)
    {
        _anonymousPassword = value;
    }

    /// <summary>
    /// True whenever the controller does not report itself as anonymous.
    /// </summary>
    public bool HasAccess() => !_prirozaAgentService.IsAnonymous;

    public bool IsRuntimeConnected()
    {
        // Both Connected and ConnectedAndValidated count as connected; every other status yields
        // false.
        if (_prirozaAgentService.ServerConn.ConnectionStatus != ConnectionState.Connected)
        {
            return _prirozaAgentService.ServerConn.ConnectionStatus == ConnectionState.ConnectedAndValidated;
        }

        return true;
    }

    /// <summary>
    /// True only while the status is Disconnected.
    /// </summary>
    public bool IsDisconnected() => _prirozaAgentService.ServerConn.ConnectionStatus == ConnectionState.Disconnected;

    public bool IsExpired() => _prirozaAgentService.RequireInfoForAssistanceRequest;

    public bool IsLocked() => _prirozaAgentService.CanRequestAssistance;

    public bool IsValid() => _prirozaAgentService.AssistanceRequested;

    /// <summary>
    /// A null id or password from the controller becomes an empty string, so these two getters
    /// never return null.
    /// </summary>
    public string GetVersionText() => _prirozaAgentService.AnonymousID ?? string.Empty;

    public string GetRegionName() => _prirozaAgentService.AnonymousPassword ?? string.Empty;

    public int GetRemoteAccessSessionCount() => _prirozaAgentService.GetSessionCount();

    /// <summary>
    /// The byte arrays are passed back exactly as the controller's properties give them, without
    /// the null mapping used by the two string getters.
    /// </summary>
    public byte[] GetKeyBytes() => _prirozaAgentService.DeviceID;

    public byte[] GetDomainId() => _prirozaAgentService.DomainGuid;

    public byte[] GetTenantId() => _prirozaAgentService.TenantGuid;

    public ConnectionState GetPrimaryKey() => _prirozaAgentService.ServerConn.ConnectionStatus;

    /// <summary>
    /// GetPrimaryKey gives the current status, while this gives the status the connection was asked
    /// to reach; the two can differ while a change is in progress.
    /// </summary>
    public ConnectionState GetSecondaryKey() => _prirozaAgentService.ServerConn.RequestedServerConnectionStatus;

    public void Refresh()
    {
        _runtimeHostService.Connect();
    }

    public void Reset()
    {
        _runtimeHostService.Disconnect();
    }

    /// <summary>
    /// RunWithTimeout sends the request and waits for the reply. Once it returns without throwing,
    /// the source's task has completed, so reading Result returns the reply at once instead of
    /// blocking.
    /// </summary>
    public async Task<ValueHolder> LoadAccountAsync(string deviceId, string sessionKey, string userEmail)
    {
        await RunWithTimeout(() =>
        {
            _prirozaAgentService.SendUpdate(deviceId, sessionKey, userEmail);
        }, _deviceOpenRequestReplySource, _waitForRegistrationTimeout);

        return _deviceOpenRequestReplySource.Task.Result;
    }

    public async Task<ArtHolder> LoadStatusAsync()
    {
        await RunWithTimeout(() =>
        {
            _prirozaAgentService.RequestAssistanceClose();
        }, _deviceCloseRequestReplySource, _waitForRegistrationTimeout);

        return _deviceCloseRequestReplySource.Task.Result;
    }

    public async Task<ConnectionLogsExportReply> LoadRangeAsync(DateTimeOffset from, DateTimeOffset to)
    {
        await RunWithTimeout(() =>
        {
            // The third argument is always an empty string, so callers can set only the time
            // range.
            _prirozaAgentService.RequestConnectionLogExport(from, to, string.Empty);
        }, _exportConnectionLogsReplySource, _waitForRegistrationTimeout);

        return _exportConnectionLogsReplySource.Task.Result;
    }

    public async Task<DeviceTokenReply> LoadProfileAsync(string dataChangeCallbackUri)
    {
        await RunWithTimeout(() =>
        {
            _prirozaAgentService.SendCredentialText(dataChangeCallbackUri);
        }, _copcDeviceTokenReplySource, _waitForRegistrationTimeout);

        return _copcDeviceTokenReplySource.Task.Result;
    }

    public async Task<SessionHolder> LoadTokenAsync(string updateUser)
    {
        await RunWithTimeout(() =>
        {
            _prirozaAgentService.SendAnonymousText(updateUser);
        }, _checkRuntimeUpdateSetupReplySource, _waitForRegistrationTimeout);

        return _checkRuntimeUpdateSetupReplySource.Task.Result;
    }

    /// <summary>
    /// Unlike the Load methods, Save and Flush send their request and return at once, without
    /// waiting for any reply.
    /// </summary>
    public void Save()
    {
        _prirozaAgentService.RequestPasswordChange();
    }

    public void Flush()
    {
        _prirozaAgentService.ClearRegistration();
    }

    /// <summary>
    /// Checks that no earlier request of this kind is pending, runs the send action, then races the
    /// reply task against a timer.
    /// </summary>
    private static async Task<T> RunWithTimeout<T>(System.Action action, TaskCompletionSourceSync<T> replyObjectSource, int timeout)
    {
        // SafeInitialize fails while an earlier task for this source is still pending, so a second call
        // of the same kind is rejected rather than allowed to share the first call's reply.
        if (!replyObjectSource.SafeInitialize())
        {
            throw new InvalidOperationException("Previous operation is still running");
        }

        // If sending throws, the source is cancelled so it is no longer pending and a later call
        // can initialize it again. The original exception is then rethrown.
        try
        {
            action();
        }
        catch
        {
            replyObjectSource.SetCanceled();
            throw;
        }

        // For example, with the timeout of 2000, a reply at 500 ms wins the race and is returned.
        // With no reply, the delay finishes first at 2000 ms.
        if (await System.Threading.Tasks.Task.WhenAny(replyObjectSource.Task, System.Threading.Tasks.Task.Delay(timeout)) != replyObjectSource.Task)
        {
            // Cancelling marks the source as no longer pending, so the next request of this kind
            // is not rejected by SafeInitialize.
            replyObjectSource.SetCanceled();
            throw new TimeoutException();
        }

        // Awaiting the task here, rather than reading Result, makes a cancelled or faulted source
        // throw its own exception.
        return await replyObjectSource.Task;
    }

    /// <summary>
    /// Handles agent messages.
    /// </summary>
    /// <param name="messageCode">Agent message.</param>
    /// <param name="message">Associated message.</param>
    private void AgentMessageHandlerDelegate(AgentMessageCode messageCode, object message)
    {
        // If a message is not of the type its code expects, the cast throws before SetResult. The
        // error is logged and not rethrown, so the caller waiting on that source ends with a
        // timeout instead.
        try
        {
            switch (messageCode)
            {
                // Each reply completes only the source for its own request kind. Whether a reply
                // with no request waiting is dropped or fails depends on TaskCompletionSourceSync, and any
                // failure is caught and logged below.
                case AgentMessageCode.DeviceOpenRequestAssistanceReply:
                    _deviceOpenRequestReplySource.SetResult((ValueHolder)message);
                    break;

                case AgentMessageCode.DeviceCloseRequestedAssistanceReply:
                    _deviceCloseRequestReplySource.SetResult((ArtHolder)message);
                    break;

                case AgentMessageCode.ConnectionLogsExportReply:
                    _exportConnectionLogsReplySource.SetResult((ConnectionLogsExportReply)message);
                    break;

                case AgentMessageCode.COPCDeviceTokenReply:
                    _copcDeviceTokenReplySource.SetResult((DeviceTokenReply)message);
                    break;

                case AgentMessageCode.CheckRuntimeUpdateSetupReply:
                    _checkRuntimeUpdateSetupReplySource.SetResult((SessionHolder)message);
                    break;

                // The two notify codes are accepted and ignored. Their state is read on demand
                // through IsLocked and IsExpired, and codes with no case fall through the switch
                // with no effect.
                case AgentMessageCode.DeviceCanRequestAssistanceNotify:
                    break;

                case AgentMessageCode.DeviceRequireInfoForAssistanceRequestNotify:
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }
    }
}
