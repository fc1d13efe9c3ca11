/*
 * Header for an IPC message: its type, then payload length and offset.
 */
using System;

[MessageContract]
internal struct IpcMessageHeader
{
    [Order(0)]
    public Runtime.IPCMessageType MessageType;
    [Order(1)]
    public Int32 PayloadLength;
    [Order(2)]
    public Int32 PayloadOffset;
}
