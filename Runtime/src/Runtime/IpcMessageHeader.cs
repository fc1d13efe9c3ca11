namespace Runtime;

/// <summary>
/// Header of a message exchanged over the message queue.
/// </summary>
[IpcSerializable]
internal struct IpcMessageHeader
{
    /// <summary>
    /// Field index 0 fixes this value's position in the serialized header; changing indexes breaks
    /// peers that read the queue.
    /// </summary>
    [IpcField(0)]
    public IPCMessageType MessageType;

    [IpcField(1)]
    public int Parameter1;

    [IpcField(2)]
    public int Parameter2;
}
