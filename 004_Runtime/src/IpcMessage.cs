/// <summary>
/// Fixed-order message carrying a message type and two integer arguments.
/// </summary>
[MessageContract]
struct IpcMessage
{
	[Order(0)]
	public Runtime.IPCMessageType MessageType;
	[Order(1)]
	public int Argument1;
	[Order(2)]
	public int Argument2;
}
