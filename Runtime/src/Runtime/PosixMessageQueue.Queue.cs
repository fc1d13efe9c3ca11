using System;
using System.Runtime.InteropServices;
using System.Threading;
using Serilog;

namespace Runtime;

/// <summary>
/// One named POSIX message queue: created on first open, sent to without blocking, and read by a
/// background thread once Listen is called.
/// </summary>
internal sealed partial class PosixMessageQueue
{
    private const int O_RDONLY = 0x0, O_RDWR = 0x2, O_CREAT = 0x40, O_NONBLOCK = 0x800, Mode = 0x1B6; // 0666

    private readonly string _name;
    private readonly int _messageSize;
    private readonly int _maxMessages;
    private readonly int _sendQueue;

    public PosixMessageQueue(string name, int messageSize, int maxMessages)
    {
        _name = name;
        _messageSize = messageSize;
        _maxMessages = maxMessages;
        _sendQueue = Open(O_RDWR | O_CREAT | O_NONBLOCK);
    }

    private int Open(int flags)
    {
        int queue;
        if (Environment.Is64BitProcess)
        {
            var attr = new mq_attr_client { mq_maxmsg = _maxMessages, mq_msgsize = _messageSize };
            queue = mq_open(_name, flags, Mode, ref attr);
        }
        else
        {
            var attr = new mq_attr { mq_maxmsg = _maxMessages, mq_msgsize = _messageSize };
            queue = mq_open(_name, flags, Mode, ref attr);
        }
        if (queue < 0)
        {
            Log.Logger.Error("mq_open {Name} failed: errno {Errno}", _name, Marshal.GetLastWin32Error());
        }
        return queue;
    }

    /// <summary>
    /// Returns false when the queue could not be opened or is full.
    /// </summary>
    public bool Send(byte[] message, uint priority)
    {
        if (_sendQueue < 0 || mq_send(_sendQueue, message, message.Length, priority) < 0)
        {
            Log.Logger.Warning("mq_send {Name} failed: errno {Errno}", _name, Marshal.GetLastWin32Error());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Calls the handler with the buffer, the received length and the priority of each message.
    /// </summary>
    public void Listen(Action<byte[], int, uint> handler)
    {
        int queue = Open(O_RDONLY | O_CREAT);
        if (queue < 0)
        {
            return;
        }
        var thread = new Thread(() =>
        {
            byte[] buffer = new byte[_messageSize];
            while (true)
            {
                int length = mq_receive(queue, buffer, buffer.Length, out uint priority);
                if (length < 0)
                {
                    Log.Logger.Error("mq_receive {Name} failed: errno {Errno}", _name, Marshal.GetLastWin32Error());
                    mq_close(queue);
                    return;
                }
                try
                {
                    handler(buffer, length, priority);
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(ex, "Message queue handler failed");
                }
            }
        }) { IsBackground = true, Name = "mq " + _name };
        thread.Start();
    }
}
