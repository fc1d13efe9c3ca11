/*
 * Sends and receives small fixed-layout messages over POSIX message queues through one lazily
 * created instance. Send2 packs a type byte, a one-byte first parameter and a 32-bit second
 * parameter into a 128-byte buffer, and the Listen callback decodes those three values back out.
 * Listeners share one multicast delegate that is updated by lock-free compare-and-swap loops.
 * Disable makes sending and listening no-ops, and if it is called before the first GetInstance,
 * the receive queue is never opened.
 */
using System;
using System.Collections.Generic;
using System.Threading;

[System.Runtime.Versioning.SupportedOSPlatform("linux")]
internal sealed class PosixMessageBus
{
    private Runtime.PosixMessageQueue m_MessageQueue;
    private NativeCallback? m_MessageHandler;
    private bool m_HandlerinstalledListen = false;
    private Dictionary<string, Runtime.PosixMessageQueue> m_MessageQueues = new Dictionary<string, Runtime.PosixMessageQueue>();
    private PosixMessageBus()
    {
        if (!m_Enabled) return;
        m_MessageQueue = new Runtime.PosixMessageQueue(PipeConstants.PIPE_MQ_1, 128, 10);   
    }
    private static PosixMessageBus? m_NamedPipePosix = null;
    private static bool m_Enabled = true;

    public void AddHandler(NativeCallback handler)
    {
        NativeCallback? currentHandler = m_MessageHandler;
        NativeCallback? initialHandler;
        do
        {
            initialHandler = currentHandler;
            // On a lost race, CompareExchange returns the value another thread installed, and the
            // loop redoes the combine on that newer value.
            NativeCallback? newHandler = (NativeCallback?)Delegate.Combine(initialHandler, handler);
            currentHandler = Interlocked.CompareExchange<NativeCallback?>(ref this.m_MessageHandler, newHandler, initialHandler);
        } while ((object?)currentHandler != (object?)initialHandler);
    }

    public void RemoveHandler(NativeCallback handler)
    {
        NativeCallback? currentHandler = m_MessageHandler;
        NativeCallback? initialHandler;
        do
        {
            initialHandler = currentHandler;
            // Same loop as AddHandler; Delegate.Remove drops the last matching entry and yields
            // null once the list is empty.
            NativeCallback? newHandler = (NativeCallback?)Delegate.Remove(initialHandler, handler);
            currentHandler = Interlocked.CompareExchange<NativeCallback?>(ref this.m_MessageHandler, newHandler, initialHandler);
        } while ((object?)currentHandler != (object?)initialHandler);
    }

    public static PosixMessageBus GetInstance()
    {
        if (m_NamedPipePosix == null)
        {
            m_NamedPipePosix = new PosixMessageBus();
        }
        return m_NamedPipePosix;
    }

    public static void Disable()
    {
        m_Enabled = false;
    }
    
    public void Send2(string filename, uint type, nint param1, nint param2)
    {
        if (!m_Enabled) return;
        
        byte[] msg;
        // A queue is opened for each target name on its first send and reused after that.
        if (false == m_MessageQueues.ContainsKey(filename))
        {
            Runtime.PosixMessageQueue createdQueue = new Runtime.PosixMessageQueue(filename, 128, 10);   
            m_MessageQueues.Add(filename, createdQueue);
        }
        
        msg = new byte[128];
        // Layout: byte 0 is the type, byte 1 is the low byte of param1 (300 becomes 44), and bytes
        // 2-5 hold param2 as an Int32 in machine byte order. On 64-bit, a param2 outside the Int32
        // range makes ToInt32 throw OverflowException.
        msg[0] = (byte)type;
        msg[1] = (byte)param1;
        Array.Copy(BitConverter.GetBytes(param2.ToInt32()), 0, msg, 2, 4);
        m_MessageQueues[filename].Send(msg, 1);
    }

    public void Listen(NativeCallback messageHandler)
    {
        if (!m_Enabled) return;
        
        AddHandler(messageHandler);

        // Every call adds its handler, but only the first call installs the queue callback.
        // Handlers added later are still reached because the callback reads m_MessageHandler for
        // each message.
        if (!m_HandlerinstalledListen)
        {
            m_MessageQueue.Listen((byte[] m_Buffer, int m_BufferLength, uint m_MessagePriority) => {
                byte type = m_BufferLength > 0 ? m_Buffer[0] : (byte)0;
                nint param1 = m_BufferLength > (int)(1) ? (nint)m_Buffer[1] : IntPtr.Zero;
                IntPtr param2 = IntPtr.Zero;
            
                if (m_BufferLength > 2)
                {
                    // Short messages are zero-padded through byte 5, so a 4-byte message takes
                    // param2 from bytes 2 and 3 with zero high bytes.
                    if (m_BufferLength < 6)
                    {
                        Array.Clear(m_Buffer, m_BufferLength, (int)(6-m_BufferLength));
                    }
                    param2 = new IntPtr(BitConverter.ToInt32(m_Buffer, 2));
                }
                
                var _m_MessageType = (uint)type;
                m_MessageHandler?.Invoke(_m_MessageType, param1, param2);
            });
            m_HandlerinstalledListen = true;
        }
    }
}
