using Runtime;

/// <summary>
/// The service's end of the IPC link to the session agent (runtime helper); the platform IPC
/// servers (IpcServerBase2) serve it.
/// </summary>
internal interface IAgentSession
{
    bool SendMessage(IPCMessageType messageType, object message);

    void Send(IPCMessageType messageType, PriorityValue message) => SendMessage(messageType, message);
}

/// <summary>
/// Payload sent with an IPC message to the session agent; null when the message carries none.
/// </summary>
internal class PriorityValue
{
}
