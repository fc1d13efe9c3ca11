/*
 * P/Invoke bindings to the C library and the POSIX real-time library on Linux, covering message
 * queue calls, getuid, and ioctl with an interface request. A queue descriptor comes from MqOpen.
 * It is then passed to the send and receive calls and released by MqClose, while MqUnlink removes
 * the queue's name. The attribute and timeout structs come in 32-bit and 64-bit field widths, each
 * with a matching overload, so the caller picks the one that fits the native layout.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
internal static class NativeMethods
{
    [DllImport("libc.so.6", EntryPoint = "ioctl")]
    public static extern int Ioctl(int fd, int request, ref InterfaceRequest interfaceRequest);

    /// <summary>
    /// Returns a queue descriptor, or -1 with errno readable through the marshaler because
    /// SetLastError is set.
    /// </summary>
    [DllImport("librt.so.1", EntryPoint = "mq_open", SetLastError = true)]
    internal static extern int MqOpen(string name, int flags, int mode, ref MessageQueueAttributes64 attributes);

    [DllImport("librt.so.1", EntryPoint = "mq_open", SetLastError = true)]
    internal static extern int MqOpen(string name, int flags, int mode, ref MessageQueueAttributes32 attributes);

    [DllImport("librt.so.1", EntryPoint = "mq_receive", SetLastError = true)]
    internal static extern int MqReceive(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, out uint priority);

    [DllImport("librt.so.1", EntryPoint = "mq_send", SetLastError = true)]
    internal static extern int MqSend(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, uint priority);

    /// <summary>
    /// The timeout is an absolute wall-clock deadline, not a duration.
    /// </summary>
    [DllImport("librt.so.1", EntryPoint = "mq_timedsend", SetLastError = true)]
    internal static extern int MqTimedSend(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, uint priority, ref TimeSpec64 timeout);

    [DllImport("librt.so.1", EntryPoint = "mq_timedsend", SetLastError = true)]
    internal static extern int MqTimedSend(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, uint priority, ref TimeSpec32 timeout);

    [DllImport("librt.so.1", EntryPoint = "mq_timedreceive", SetLastError = true)]
    internal static extern int MqTimedReceive(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, out uint priority, ref TimeSpec64 timeout);

    [DllImport("librt.so.1", EntryPoint = "mq_timedreceive", SetLastError = true)]
    internal static extern int MqTimedReceive(int queueDescriptor, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int length, out uint priority, ref TimeSpec32 timeout);

    [DllImport("librt.so.1", EntryPoint = "mq_close", SetLastError = true)]
    internal static extern int MqClose(int queueDescriptor);

    /// <summary>
    /// The queue itself lives on until every open descriptor to it is closed.
    /// </summary>
    [DllImport("librt.so.1", EntryPoint = "mq_unlink", SetLastError = true)]
    internal static extern int MqUnlink(string name);

    [DllImport("libc", EntryPoint = "getuid", SetLastError = true)]
    internal static extern uint GetUid();

    /// <summary>
    /// Nanoseconds must stay between 0 and 999,999,999.
    /// </summary>
    internal struct TimeSpec32
    {
        public uint Seconds;
        public int Nanoseconds;
    }

    internal struct TimeSpec64
    {
        public ulong Seconds;
        public long Nanoseconds;
    }

    /// <summary>
    /// Matches the native layout where long is 64 bits wide.
    /// </summary>
    internal struct MessageQueueAttributes64
    {
        public long Flags;
        public long MaxMessages;
        public long MessageSize;
        public long CurrentMessages;
    }

    internal struct InterfaceRequest
    {
        /// <summary>
        /// Sixteen chars including the terminating null, so longer names are cut to 15.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string InterfaceName;
        public LinkLayerAddress Address;
    }

    internal struct MessageQueueAttributes32
    {
        public int Flags;
        public int MaxMessages;
        public int MessageSize;
        public int CurrentMessages;
    }

    internal struct LinkLayerAddress
    {
        public short Family;
        public ushort Protocol;
        public uint InterfaceIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data;
    }
}
