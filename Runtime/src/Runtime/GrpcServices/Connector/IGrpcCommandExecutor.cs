using RuntimeConnector;

namespace Runtime.GrpcServices.Connector;

/// <summary>
/// 
/// <para> Asynchronous methods of ICommandHandler and ICommandHandlerWeb are analogous since the
/// asynchronous methods of ICommandHandlerWeb are asynchronous wrappers written to ICommandHandler's
/// asynchronous methods. </para>
/// 
/// <para> Synchronous methods of ICommandHandler trigger the events that receive asynchronous
/// gRPC calls, they are then triggered to return the values as a reply of the asynchronous gRPC
/// method. </para>
/// </summary>
public interface IGrpcCommandExecutor
{
    /// <summary>
    /// Connect to server
    /// </summary>
    Task ConnectToServerAsync();

    /// <summary>
    /// Disconnect from server
    /// </summary>
    Task DisconnectFromServerAsync();

    /// <summary>
    /// Get status of the connection
    /// </summary>
    StatusReply GetStatus();

    /// <summary>
    /// Creates assistance request and connects to the specified session.
    /// </summary>
    /// <param name="request">Request parameters.</param>
    /// <returns>OpenAssistanceRequestReply from the desired subscriber.</returns>
    Task<OpenAssistanceRequestReply> OpenAssistanceRequestAsync(AssistanceRequestInfo request);

    /// <summary>
    /// Stop assistance request if no remote connection is established.
    /// </summary>
    /// <returns>The result of closing an assistance request.</returns>
    Task<CloseAssistanceRequestReply> CloseAssistanceRequestAsync();

    /// <summary>
    /// Get device ID, creates one if not created yet
    /// </summary>
    AnonymousReply GetAnonymousID();

    /// <summary>
    /// Approve incoming remote connection
    /// </summary>
    ApproveIncomingRemoteConnectionReply ApproveIncomingRemoteConnection(ApproveIncomingRemoteConnectionRequest request);

    /// <summary>
    /// Deny incoming remote connection
    /// </summary>
    DenyIncomingRemoteConnectionReply DenyIncomingRemoteConnection(DenyIncomingRemoteConnectionRequest request);

    /// <summary>
    /// Creates a task for sending a Chat message
    /// </summary>
    Task SendChatMessageAsync(ChatMessage chatMessageFromDevice);
}
