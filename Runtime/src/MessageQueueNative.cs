/*
 * Holds one IPC message as a type code and two integer arguments, ordered by member index.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
static class MessageQueueNative
{
	/// <summary>
	/// The fields follow mq_attr order (flags, max messages, message size, current count), and
	/// sequential struct layout keeps that order.
	/// </summary>
	internal struct MqAttrLong
	{
		public long MqFlags;
		public long MaxMessages;
		public long MessageSize;
		public long CurrentMessages;
	}

	/// <summary>
	/// This is the same record with 32-bit fields: 16 bytes, against 32 for MqAttrLong.
	/// </summary>
	internal struct MqAttrInt
	{
		public int MqFlags;
		public int MaxMessages;
		public int MessageSize;
		public int CurrentMessages;
	}

	/// <summary>
	/// Unsigned 32-bit seconds plus 32-bit nanoseconds, 8 bytes in total.
	/// </summary>
	internal struct TimeSpec32
	{
		public uint Seconds;
		public int Nanoseconds;
	}

	[DllImport("librt.so.1", EntryPoint = "mq_close", SetLastError = true)]
	internal static extern int MqClose(int queueDescriptor);

	[DllImport("librt.so.1", EntryPoint = "mq_open", SetLastError = true)]
	internal static extern int MqOpen
		(string name, int flags, int mode, ref MqAttrLong attributes);

	[DllImport("librt.so.1", EntryPoint = "mq_open", SetLastError = true)]
	internal static extern int MqOpen
		(string name, int flags, int mode, ref MqAttrInt attributes);

	/// <summary>
	/// SizeParamIndex 2 ties the marshalled array length to the length argument. POSIX rejects a
	/// length smaller than the queue's message size.
	/// </summary>
	[DllImport("librt.so.1", EntryPoint = "mq_receive", SetLastError = true)]
	internal static extern int MqReceive
		(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, out uint priority);

	[DllImport("librt.so.1", EntryPoint = "mq_send", SetLastError = true)]
	internal static extern int MqSend(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, uint priority);

	/// <summary>
	/// POSIX treats the timeout as an absolute realtime clock deadline, not a duration.
	/// </summary>
	[DllImport("librt.so.1", EntryPoint = "mq_timedsend", SetLastError = true)]
	internal static extern int MqTimedSend
		(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, uint priority, ref TimeSpec64 timeout);

	[DllImport("librt.so.1", EntryPoint = "mq_timedsend", SetLastError = true)]
	internal static extern int MqTimedSend
		(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, uint priority, ref TimeSpec32 timeout);

	[DllImport("librt.so.1", EntryPoint = "mq_timedreceive", SetLastError = true)]
	internal static extern int MqTimedReceive
		(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, out uint priority, ref TimeSpec64 timeout);

	[DllImport("librt.so.1", EntryPoint = "mq_timedreceive", SetLastError = true)]
	internal static extern int MqTimedReceive
		(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, out uint priority, ref TimeSpec32 timeout);

	[DllImport("librt.so.1", EntryPoint = "mq_unlink", SetLastError = true)]
	internal static extern int MqUnlink(string name);

	/// <summary>
	/// This is 16 bytes in total. The kernel reads Port and IpAddress in network byte order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct SockAddrIn
	{
		public short Family; // int16_t sin_family /* Internet IP Protocol */
		public ushort Port; // uint16_t sin_port /* Address port (16 bits) */
		public uint IpAddress; // uint32_t sin_addr /* Internet address (32 bits) */
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] PaddingBytes; // unsigned char sin_zero[8]
	}

	/// <summary>
	/// A fixed 16-byte inline name comes first, followed by the address record.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct IoctlRequest
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string InterfaceName; // Interface name
		public SockAddrIn Address; // IPv4 address
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct TimeSpec64
	{
		public ulong Seconds;
		public long Nanoseconds;
	}

	[DllImport("libc", EntryPoint = "getuid", SetLastError = true)]
	internal static extern uint GetUid();

	/// <summary>
	/// The record is passed by reference, so a get-style request code can fill Address in place.
	/// </summary>
	[DllImport("libc.so.6", EntryPoint = "ioctl")]
	public static extern int Ioctl(int fileDescriptor, int request, ref IoctlRequest ifreq);
}
