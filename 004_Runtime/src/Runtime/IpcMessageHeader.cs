namespace Runtime;

/// <summary>
/// Header of a message exchanged over the message queue.
/// </summary>
[MessageContract]
internal struct IpcMessageHeader
{
    /// <summary>
    /// Field index 0 fixes this value's position in the serialized header; changing indexes breaks
    /// peers that read the queue.
    /// </summary>
    [Order(0)]
    public IPCMessageType MessageType;

    [Order(1)]
    public int Parameter1;

    [Order(2)]
    public int Parameter2;
}
