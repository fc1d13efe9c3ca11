using Runtime;

/// <summary>
/// The service's end of the IPC link to the session agent (runtime helper).
/// </summary>
internal interface IAgentSession
{
    void Send(IPCMessageType messageType, PriorityValue message);
}

/// <summary>
/// Payload sent with an IPC message to the session agent; null when the message carries none.
/// </summary>
internal class PriorityValue
{
}
