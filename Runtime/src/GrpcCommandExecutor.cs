/*
 * Bridges requests arriving through the gRPC connector to the runtime. Connect, disconnect and
 * assistance calls go to injected command handlers, status and registration queries read the data
 * source, and remote-connection and chat calls go to the supervisors. Each method builds a fresh
 * handler request or connector reply and translates runtime result enums into connector enums,
 * with unmatched values falling to a generic failure code. No state is kept beyond the injected
 * collaborators. The status, approval, denial and chat calls catch and log exceptions, while the
 * connect, disconnect and assistance methods let handler exceptions reach the caller.
 */
using System;
using System.Threading.Tasks;

using Serilog;

using RuntimeConnector;
using GaltatiaRuntimeService.Ipc.Handlers;
using Runtime.GrpcServices.Connector;

using Runtime.API;
using Runtime.API.Commands;

using RuntimeData = Runtime.API.Data;



internal sealed class GrpcCommandExecutor : IGrpcCommandExecutor
{
    private readonly IDataSource                 _dataSource;
    private readonly ISupervisors                _supervisors;
    private readonly DomainConnectHandler        _connectToDomainCommandHandler;
    private readonly DisconnectFromDomainHandler _disconnectFromDomainCommandHandler;
    private readonly OpenAssistanceRequestHandler _openAssistanceRequestHandler;
    private readonly CloseAssistanceRequestHandler _closeAssistanceRequestHandler;

    public GrpcCommandExecutor(
        IDataSource                             dataSource,
        ISupervisors                            supervisors,
        DomainConnectHandler                    connectToDomainCommandHandler,
        DisconnectFromDomainHandler             disconnectFromDomainCommandHandler,
        OpenAssistanceRequestHandler            openAssistanceRequestHandler,
        CloseAssistanceRequestHandler           closeAssistanceRequestHandler
    )
    {
        _dataSource                         = dataSource;
        _supervisors                        = supervisors;
        _connectToDomainCommandHandler      = connectToDomainCommandHandler;
        _disconnectFromDomainCommandHandler = disconnectFromDomainCommandHandler;
        _openAssistanceRequestHandler       = openAssistanceRequestHandler;
        _closeAssistanceRequestHandler      = closeAssistanceRequestHandler;
    }

    public async Task ConnectToServerAsync()
    {
        await _connectToDomainCommandHandler.HandleAsync(new ConnectToDomainRequest());
    }

    public async Task DisconnectFromServerAsync()
    {
        await _disconnectFromDomainCommandHandler.HandleAsync(new DisconnectFromDomainRequest());
    }

    public RuntimeConnector.StatusReply GetStatus()
    {
        // The reply is created before the try so that the catch can still return it, holding
        // whatever fields were filled before the failure.
        StatusReply reply = new StatusReply();

        try
        {
            // Version and server connection are filled before the connection check, so a
            // disconnected runtime still reports these two.
            reply.Version = VersionInfo.VersionText;
            reply.ServerConnection = GetServerConnection(_dataSource.GetPrimaryKey());

            // When the runtime is disconnected, the assistance and registration fields keep the
            // values StatusReply is created with.
            if (!_dataSource.IsRuntimeConnected())
                return reply;

            reply.AssistanceRequestMode       = AssistanceRequestModeExtensions.GetAssistanceRequestMode(_dataSource);
            reply.IsAssistanceRequested       = _dataSource.IsValid();
            reply.IsRegisteredToDomain        = _dataSource.HasAccess();
            reply.RemoteAccessSessionCount    = _dataSource.GetRemoteAccessSessionCount();
                    
            return reply;
        }
        catch (System.Exception e) 
        {
            // For example, if GetRemoteAccessSessionCount throws, the reply still carries the
            // version, the server connection, the mode and both flags set above, and only the
            // session count is left unset.
            Log.Logger.Error(e, Resources.Warning_Exception);
            return reply;
        }  
    }

    public async Task<OpenAssistanceRequestReply> OpenAssistanceRequestAsync(AssistanceRequestInfo assistanceRequestInfo)
    {
        // The three AssistanceRequestInfo fields are passed in the order Name, ContactInformation,
        // Description. The handler call is not wrapped in a try, so its exceptions propagate to
        // the caller.
        Task<RuntimeData.OpenAssistanceRequestResult> task = _openAssistanceRequestHandler.HandleAsync(
            new OpenAssistanceRequestRequest(assistanceRequestInfo.Name, 
                assistanceRequestInfo.ContactInformation, assistanceRequestInfo.Description));

        var result = await task;
        
        // InvalidArguments is reported as ContactDetailsRequired. Any result not listed, including
        // values added to the runtime enum later, becomes CannotBeOpened.
        return result switch
        {
            RuntimeData.OpenAssistanceRequestResult.Succeeded =>
                new OpenAssistanceRequestReply() { OpenAssistanceRequestResult = RuntimeConnector.OpenAssistanceRequestResult.Success },

            RuntimeData.OpenAssistanceRequestResult.NotConnected =>
                new OpenAssistanceRequestReply() { OpenAssistanceRequestResult = RuntimeConnector.OpenAssistanceRequestResult.RuntimeNotConnected },

            RuntimeData.OpenAssistanceRequestResult.InvalidArguments =>
                new OpenAssistanceRequestReply() { OpenAssistanceRequestResult = RuntimeConnector.OpenAssistanceRequestResult.ContactDetailsRequired },

            _ =>
                new OpenAssistanceRequestReply() { OpenAssistanceRequestResult = RuntimeConnector.OpenAssistanceRequestResult.CannotBeOpened },
        };
    }

    public async Task<CloseAssistanceRequestReply> CloseAssistanceRequestAsync()
    {
        Task<RuntimeData.CloseAssistanceRequestResult> task = _closeAssistanceRequestHandler.HandleAsync(new CloseAssistanceRequestRequest());

        var result = await task;
        
        // AlreadyClosed and NotRegistered are both reported as NoAssistanceToClose. Any unlisted
        // result becomes CannotBeClosed.
        return result switch
        {
            RuntimeData.CloseAssistanceRequestResult.Succeeded =>
                new CloseAssistanceRequestReply() { CloseAssistanceRequestResult = RuntimeConnector.CloseAssistanceRequestResult.Success },

            RuntimeData.CloseAssistanceRequestResult.NotConnected =>
                new CloseAssistanceRequestReply() { CloseAssistanceRequestResult = RuntimeConnector.CloseAssistanceRequestResult.RuntimeNotConnected },

            RuntimeData.CloseAssistanceRequestResult.AlreadyClosed or
            RuntimeData.CloseAssistanceRequestResult.NotRegistered =>
                new CloseAssistanceRequestReply() { CloseAssistanceRequestResult = RuntimeConnector.CloseAssistanceRequestResult.NoAssistanceToClose },

            _ =>
                new CloseAssistanceRequestReply() { CloseAssistanceRequestResult = RuntimeConnector.CloseAssistanceRequestResult.CannotBeClosed },
        };
    }

    public RuntimeConnector.AnonymousReply GetAnonymousID()
    {
        // The connection check comes first, so a disconnected runtime reports RuntimeNotConnected
        // without HasAccess being consulted.
        if (!_dataSource.IsRuntimeConnected())
            return new AnonymousReply() { AnonymousResult = AnonymousResult.RuntimeNotConnected };

        // Only a connected, unregistered runtime reaches the success reply. A registered one gets
        // RuntimeAlreadyRegistered and no identifier.
        if (_dataSource.HasAccess())
            return new AnonymousReply() { AnonymousResult = AnonymousResult.RuntimeAlreadyRegistered };

        return new AnonymousReply()
        {
            AnonymousResult  = AnonymousResult.Success,
            AnonymousID      = _dataSource.GetVersionText(),
            Password         = _dataSource.GetRegionName()
        };
    }


    public RuntimeConnector.ApproveIncomingRemoteConnectionReply ApproveIncomingRemoteConnection(
        RuntimeConnector.ApproveIncomingRemoteConnectionRequest request)
    {
        try
        {
            // The checks run in a fixed order: runtime connection first, then whether the
            // supervisor is connected, and only then the authorization.
            if (!_dataSource.IsRuntimeConnected())
                return new ApproveIncomingRemoteConnectionReply()
                {
                    ApproveIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.RuntimeNotConnected
                };

            // SupervisorId is converted to bytes and then to a Guid. The Guid constructor throws
            // unless there are exactly 16 bytes, and the catch below reports that as
            // RuntimeNotConnected.
            var supervisorId = request.SupervisorId.ToByteArray();

            if (!_supervisors.IsSupervisorConnected(new Guid(supervisorId)))
                return new ApproveIncomingRemoteConnectionReply()
                {
                    ApproveIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.NoConnectionToApprove
                };

            // A new Guid is built from the same bytes, so the lookup and the authorization use
            // equal identifiers.
            _supervisors.AuthorizeConnection(new Guid(supervisorId));

            return new ApproveIncomingRemoteConnectionReply()
            {
                ApproveIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.Success
            };
        }
        catch (System.Exception e)
        {
            // Every exception, including a malformed supervisor id, is mapped to
            // RuntimeNotConnected, so that result alone does not mean the runtime is offline.
            Log.Logger.Error(e, e.Message);
            return new ApproveIncomingRemoteConnectionReply()
            {
                ApproveIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.RuntimeNotConnected
            };
        }
    }

    public RuntimeConnector.DenyIncomingRemoteConnectionReply DenyIncomingRemoteConnection(
        RuntimeConnector.DenyIncomingRemoteConnectionRequest request)
    {
        try
        {
            if (!_dataSource.IsRuntimeConnected())
                return new DenyIncomingRemoteConnectionReply()
                {
                    DenyIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.RuntimeNotConnected
                };

            var supervisorId = request.SupervisorId.ToByteArray();

            // Denial reuses the approval result enum, so a supervisor that is not connected is
            // reported as NoConnectionToApprove here too.
            if (!_supervisors.IsSupervisorConnected(new Guid(supervisorId)))
                return new DenyIncomingRemoteConnectionReply()
                {
                    DenyIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.NoConnectionToApprove
                };

            // This mirrors ApproveIncomingRemoteConnection, except that the supervisors are told
            // to deny the connection rather than authorize it.
            _supervisors.DenyConnection(new Guid(supervisorId));

            return new DenyIncomingRemoteConnectionReply()
            {
                DenyIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.Success
            };
        }
        catch (System.Exception e)
        {
            Log.Logger.Error(e, e.Message);
            return new DenyIncomingRemoteConnectionReply()
            {
                DenyIncomingRemoteConnectionResult = IncomingRemoteConnectionApprovalResult.RuntimeNotConnected
            };
        }
    }

    public async Task SendChatMessageAsync(RuntimeConnector.ChatMessage request)
    {
        // Task.Run runs the synchronous send on the thread pool. Because it is awaited, the method
        // completes only after the send returns or fails.
        await Task.Run(() =>
        {
            try
            {
                _supervisors.SendDeviceChatMessage(request.Sender, request.Message);

            }
            catch (System.Exception e)
            {
                // Failures are logged and swallowed, so the returned task completes successfully
                // and the caller gets no sign that the message was not delivered.
                Log.Logger.Error(e,Resources.Error_SendChatMessage);
            }
        });
    }

    //
    // Private methods
    //


    private RuntimeConnector.ServerConnection GetServerConnection( ConnectionState connectionState )
    {
        try
        {
            // The runtime state is cast straight to the reply enum, so both enums must keep
            // matching numeric values. Any exception thrown here becomes Failed.
            return (ServerConnection)connectionState;
        }
        catch (System.Exception exception)
        {
            Log.Logger.Error(exception, exception.Message);
            return ServerConnection.Failed;
        }
    }
}
