using System.Runtime.InteropServices;

namespace Runtime;

/// <summary>
/// P/Invoke interface for Linux system, the structure uses for parameters,
/// correspondige to Linux imports.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("linux")]
internal sealed partial class PosixMessageQueue
{
    /// <summary>
    /// Declared with the ioctl entry point; the signature fixes the third argument to a
    /// stIfaceIndex passed by reference.
    /// </summary>
    [DllImport("libc.so.6", EntryPoint = "ioctl")]
    public static extern int IoCtlSocket(int s, int request, ref stIfaceIndex value);

    /// <summary>
    /// Opens (or creates) a message queue.
    /// </summary>
    /// <returns>message queue descriptor</returns>
    /// <remarks>
    /// On success, the message queue descriptor (a non-negative integer) is returned. On error, -1 is returned, and the error is reported in errno.
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_open(string name, int oflag, int mode, ref mq_attr attr);

    /// <summary>
    /// Opens (or creates) a message queue.
    /// </summary>
    /// <returns>message queue descriptor</returns>
    /// <remarks>
    /// On success, the message queue descriptor (a non-negative integer) is returned. On error, -1 is returned, and the error is reported in errno.
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_open(string name, int oflag, int mode, ref mq_attr_client attr);

    /// <summary>
    /// P/Invoke to Linux mq_receive
    /// </summary>
    /// <remarks>
    /// On success, receive a message from the queue.
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_receive(int mqd, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int bufferLength, out uint priority);

    /// <summary>
    /// P/Invoke to Linux mq_send
    /// </summary>
    /// <remarks>
    /// On success, send a message to the queue.
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_send(int mqd, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int bufferLength, uint priority);

    /// <summary>
    /// P/Invoke to linux mq_timedsend
    /// </summary>
    /// <remarks>
    /// On success, send a message to the queue.
    /// when timeout, return ETIMEDOUT
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int
        mq_timedsend(int mqd, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int bufferLength, uint priority, ref timespec absolutetime);

    /// <summary>
    /// P/Invoke to linux mq_timedsend
    /// </summary>
    /// <remarks>
    /// On success, send a message to the queue.
    /// when timeout, return ETIMEDOUT
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int
        mq_timedsend(int mqd, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int bufferLength, uint priority, ref timespec_cslient absolutetime);

    /// <summary>
    /// P/Invoke to linux mq_timedreceive
    /// </summary>
    /// <remarks>
    /// On success, receive a message from the queue.
    /// when timeout, return ETIMEDOUT
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_timedreceive(int mqd, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int bufferLength, out uint priority, ref timespec absolutetime);

    /// <summary>
    /// P/Invoke to linux mq_timedreceive
    /// </summary>
    /// <remarks>
    /// On success, receive a message from the queue.
    /// when timeout, return ETIMEDOUT
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_timedreceive(int mqd, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int bufferLength, out uint priority, ref timespec_cslient absolutetime);

    /// <summary>
    /// P/Invoke to Linux mq_close
    /// </summary>
    /// <remarks>
    /// On success, close the message queue descriptor.
    /// </remarks>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_close(int mqd);

    /// <summary>
    /// remove the named message queue specified by mqname from the system.
    /// </summary>
    [DllImport("librt.so.1", SetLastError = true)]
    internal static extern int mq_unlink(string name);

    /// <summary>
    /// Message queue attribute.  Keep the layout of the structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct mq_attr
    {
        /// <summary>
        /// Value of flags
        /// </summary>
        public int mq_flags;

        /// <summary>
        /// maximum number of messages
        /// </summary>
        public int mq_maxmsg;

        /// <summary>
        /// maximum message size
        /// </summary>
        public int mq_msgsize;

        /// <summary>
        /// number of messages currently queued
        /// </summary>
        public int mq_curmsg;
    }

    /// <summary>
    /// Same fields as mq_attr but declared as long, so each field takes 8 bytes; pass this one to
    /// the matching mq_open overload when the native attribute fields are 64 bits wide.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct mq_attr_client
    {
        /// <summary>
        /// Value of flags
        /// </summary>
        public long mq_flags;

        /// <summary>
        /// maximum number of messages
        /// </summary>
        public long mq_maxmsg;

        /// <summary>
        /// maximum message size
        /// </summary>
        public long mq_msgsize;

        /// <summary>
        /// number of messages currently queued
        /// </summary>
        public long mq_curmsg;
    }

    /// <summary>
    /// Time specification structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct timespec
    {
        /// <summary>
        /// Seconds part of an absolute deadline passed to mq_timedsend and mq_timedreceive; a
        /// relative delay here would already be in the past.
        /// </summary>
        public uint tv_sec;
        /// <summary>
        /// Nanoseconds within the second; must stay in the range 0 to 999,999,999.
        /// </summary>
        public int tv_nsec;
    }

    /// <summary>
    /// Time specification structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct timespec_cslient
    {
        /// <summary>
        /// Same layout with 64-bit fields, for use with the mq_attr_client and other 64-bit
        /// overloads; tv_nsec must stay below 1,000,000,000.
        /// </summary>
        public ulong tv_sec;
        public long tv_nsec;
    }

    /// <summary>
    /// P/Invoke to Linux getuid
    /// </summary>
    /// <remarks>
    ///  returns the real user ID of the calling process.
    /// </remarks>
    [DllImport("libc", SetLastError = true)]
    internal static extern uint getuid();

    /// <summary>
    /// Layout passed by reference to ioctl; field order and sizes must match the native interface
    /// request record, or the call reads and writes the wrong bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct stIfaceIndex
    {
        /// <summary>
        /// Interface name in a fixed 16-byte buffer, so longer names are cut off by the marshaller.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string name;
        /// <summary>
        /// Hardware address filled in by the ioctl request; the struct reads only this member of
        /// the native union.
        /// </summary>
        public stSockaddr ifr_hwaddr;
    }

    /// <summary>
    /// Generic socket address split into fixed fields: 2 bytes of family, then 2 + 4 + 8 = 14 bytes
    /// of data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct stSockaddr
    {
        /// <summary>
        /// Address family; identifies how to read the data bytes that follow.
        /// </summary>
        public short sa_family;
        public ushort sa_data_0_1;
        public uint sa_data_2_5;
        /// <summary>
        /// Must hold exactly 8 bytes when marshalled; a different length changes the struct size
        /// the ioctl sees.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] sa_data_6_10;
    }
}
