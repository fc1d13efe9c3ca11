/// <summary>
/// Three fields sent as one queue message; member indices fix their order on the wire.
/// </summary>
[MessageContract]
struct IpcMessage
{
	[MessageMember(0)]
	public Runtime.IPCMessageType MessageType;
	[MessageMember(1)]
	public int Argument1;
	[MessageMember(2)]
	public int Argument2;
}
