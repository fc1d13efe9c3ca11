using Runtime.API;

namespace Runtime.Grpc;

/// <summary>
/// Executes commands
/// </summary>
public interface IGrpcCommandExecutor
{
    /// <summary>
    /// Connect to the AccessServer.
    /// </summary>
    Task ConnectToServerAsync();

    /// <summary>
    /// Disconnect from the AccessServer.
    /// </summary>
    Task DisconnectFromServerAsync();

    /// <summary>
    /// Requsts a status.
    /// </summary>
    RuntimeConnector.StatusReply GetStatus();

    /// <summary>
    /// Open an assistance request.
    /// </summary>
    Task<RuntimeConnector.OpenAssistanceRequestReply> OpenAssistanceRequestAsync(
        RuntimeConnector.AssistanceRequestInfo request);

    /// <summary>
    /// Close an assistance request
    /// </summary>
    /// <returns>Result of the request.</returns>
    Task<RuntimeConnector.CloseAssistanceRequestReply> CloseAssistanceRequestAsync();
    
    /// <summary>
    /// Retrieves the anonymous ID.
    /// </summary>
    RuntimeConnector.AnonymousReply GetAnonymousID();
    
    /// <summary>
    /// Approves the remote connection.
    /// </summary>
    RuntimeConnector.ApproveIncomingRemoteConnectionReply ApproveIncomingRemoteConnection(
        RuntimeConnector.ApproveIncomingRemoteConnectionRequest request);

    /// <summary>
    /// Denies the remote connection.
    /// </summary>
    RuntimeConnector.DenyIncomingRemoteConnectionReply DenyIncomingRemoteConnection(
        RuntimeConnector.DenyIncomingRemoteConnectionRequest request);

    /// <summary>
    ///     Sends an outgoing chat message from a device to the AccessServer.
    /// </summary>
    /// <param name="chatMessageFromDevice">Outgoing chat message send from the local device.</param>
    Task SendChatMessageAsync(RuntimeConnector.ChatMessage chatMessageFromDevice);
}
