/*
 * Provides an abstract base for a two-channel pipe link whose subclasses supply how the primary
 * and secondary channels are created and closed. The constructor starts two threads that open the
 * channels separately. Once both are open, the handlers registered through
 * AddConnectionClosedHandler are invoked, and after the secondary channel opens the reader loop
 * P_pipeReaderLoop is started. Outgoing messages are built as an envelope header followed by the
 * payload and written to the primary channel, through its stream on Linux and through WriteFile
 * elsewhere. Handler lists are updated without locks by compare-and-swap, and Dispose clears the
 * running flag before closing both channels.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Runtime;
using Serilog;

// https://docs.microsoft.com/en-us/archive/msdn-magazine/2001/december/cerrors-understanding-handles-in-windows-anonymous-pipes-and-moreERROR_NO_MORE_ITEMS
internal abstract partial class StreamChannel : IDisposable
{
    #region pipe
    #region windows function declaration

    [DllImport("kernel32.dll", EntryPoint = "ReadFile", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool ReadFile(
        IntPtr hFile,      // handle of file to read
        [Out] byte[] lpBuffer,    // address of buffer that receives data  
        uint nNumberOfBytesToRead,  // number of bytes to read
        out uint lpNumberOfBytesRead,   // address of number of bytes read 
        IntPtr lpOverlapped    // address of structure for data 
    );

    /// <summary>
    /// SetLastError lets Marshal.GetLastWin32Error read the failure code once the call returns.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "WriteFile", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool WriteFile(
        IntPtr hFile,   // handle to file to write to 
        byte[] lpBuffer,  // pointer to data to write to file 
        uint nNumberOfBytesToWrite, // number of bytes to write 
        out uint lpNumberOfBytesWritten,    // pointer to number of bytes written 
        IntPtr lpOverlapped // pointer to structure for overlapped I/O 
    );

    #endregion

    /// <summary>
    /// Every send writes to the primary channel, while the reader loop starts only after the
    /// secondary channel exists; both fields are assigned from worker threads.
    /// </summary>
    protected ChannelHandles? PrimaryChannel;
    protected ChannelHandles? SecondaryChannel;
    /// <summary>
    /// Invoked by notifyIfBothChannelsOpen once both channels are non-null.
    /// </summary>
    private EventHandler? OnConnectionClosed;
    /// <summary>
    /// Raised when a pipe write fails or throws.
    /// </summary>
    private EventHandler? OnError;

    public delegate void ChannelPacketHandler(KeyMessage2 message);

    private ChannelPacketHandler? OnReceivedMessage;

    protected string ChannelName;
    protected string PipeName;
    private Thread? clientIn;
    private Thread? clientOut;
    /// <summary>
    /// Set true by start and false by Dispose; the worker threads check it after their create calls
    /// return.
    /// </summary>
    private bool isRunning;

    protected abstract bool IsPrimaryAvailable();
    protected abstract ChannelHandles? CreatePrimaryChannel();
    protected abstract ChannelHandles? CreateSecondaryChannel();
    protected abstract void ClosePrimaryChannel();
    protected abstract void CloseSecondaryChannel();

    public StreamChannel(string channelName, string pipeName)
    {
        ChannelName = channelName;
        PipeName = pipeName;

        // start runs inside the base constructor, so overrides of IsPrimaryAvailable and the
        // Create methods run before any derived constructor body and must not rely on state set
        // there.
        start();
    }

    public void AddConnectionClosedHandler(EventHandler handler)
    {
        // Lock-free add: combine with a snapshot and store only if the field still holds that
        // snapshot, otherwise retry with the value returned. Example: two threads both read null,
        // one wins, and the other sees a non-null result and retries, so neither handler is lost.
        EventHandler? current = OnConnectionClosed;
        EventHandler? previous;
        do
        {
            previous = current;
            EventHandler? combined = (EventHandler?)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref OnConnectionClosed, combined, previous);
        } while (current != previous);
    }

    public void RemoveConnectionClosedHandler(EventHandler handler)
    {
        // Same compare-and-swap pattern for removal; removing an absent handler leaves the list
        // unchanged, and removing the last one stores null.
        EventHandler? current = OnConnectionClosed;
        EventHandler? previous;
        do
        {
            previous = current;
            EventHandler? remaining = (EventHandler?)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref OnConnectionClosed, remaining, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Same compare-and-swap pattern, applied to the error handlers.
    /// </summary>
    public void AddErrorHandler(EventHandler handler)
    {
        EventHandler? current = OnError;
        EventHandler? previous;
        do
        {
            previous = current;
            EventHandler? combined = (EventHandler?)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref OnError, combined, previous);
        } while (current != previous);
    }

    public void RemoveErrorHandler(EventHandler handler)
    {
        EventHandler? current = OnError;
        EventHandler? previous;
        do
        {
            previous = current;
            EventHandler? remaining = (EventHandler?)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref OnError, remaining, previous);
        } while (current != previous);
    }

    // pipe reader
    public void AddPacketHandler(ChannelPacketHandler readerDelegate)
    {
        // Same compare-and-swap pattern, applied to the packet handlers.
        ChannelPacketHandler? handler = OnReceivedMessage;
        ChannelPacketHandler? handler2;
        do
        {
            handler2 = handler;
            ChannelPacketHandler? handler3 = (ChannelPacketHandler?)Delegate.Combine(handler2, readerDelegate);
            handler = Interlocked.CompareExchange(ref OnReceivedMessage, handler3, handler2);
        } while (handler != handler2);

    }

    public void RemovePacketHandler(ChannelPacketHandler readerDelegate)
    {
        ChannelPacketHandler? handler = OnReceivedMessage;
        ChannelPacketHandler? handler2;
        do
        {
            handler2 = handler;
            ChannelPacketHandler? handler3 = (ChannelPacketHandler?)Delegate.Remove(handler2, readerDelegate);
            handler = Interlocked.CompareExchange(ref OnReceivedMessage, handler3, handler2);
        } while (handler != handler2);
    }

    public bool IsRunning()
    {
        return isRunning;
    }

    private void start()
    {
        // The flag is set before the availability check, so IsRunning reports true even when no
        // threads are started.
        isRunning = true;

        if (!IsPrimaryAvailable())
        {
            return;
        }
        // Each channel is created on its own thread, so neither creation waits for the other;
        // whichever finishes second passes the both-open check.
        clientIn = new Thread(new ThreadStart(() =>
        {
            PrimaryChannel = CreatePrimaryChannel();
            // If Dispose ran while the channel was being created, the thread stops without
            // notifying anyone.
            if (!IsRunning())
            {
                return;
            }

            if (PrimaryChannel == null)
            {
                return;
            }

            notifyIfBothChannelsOpen();
            Log.Logger.Information("cio: r");
        }));
        clientIn.Start();

        clientOut = new Thread(new ThreadStart(setClientOut));
        clientOut.Start();

        Log.Logger.Information("cio: c");
    }

    private void setClientOut()
    {
        // This mirrors the primary thread, and it also starts the reader loop.
        SecondaryChannel = CreateSecondaryChannel();

        if (!IsRunning())
        {
            return;
        }

        if (SecondaryChannel == null)
        {
            return;
        }

        notifyIfBothChannelsOpen();
        Log.Logger.Information("cio: ht");
        // The reader loop gets its own thread and begins only when the secondary channel exists
        // and no stop was requested.
        Thread readerThread = new Thread(P_pipeReaderLoop);

        readerThread.Start();
    }

    private void notifyIfBothChannelsOpen()
    {
        // Nothing happens until both channels are set and at least one handler is registered.
        if (SecondaryChannel == null || PrimaryChannel == null || OnConnectionClosed == null)
        {
            return;
        }

        OnConnectionClosed.Invoke(this, EventArgs.Empty);
    }

    #endregion


    #region pipe
    public void SendBytes(NetworkDriverMessageType messageType, byte[] data, int start, int length)
    {
        // The envelope length is the count to send, so only data from start to start plus length
        // is copied.
        MessageEnvelope envelope = BuildPipeMessage(messageType, (UInt32)length);
        KeyMessage2 nmsg = new() { Envelope = envelope, Payload = data };
        SendPipeMessageData(serializeData(nmsg, start));
    }

    public void SendObject<T>(NetworkDriverMessageType messageType, T data)
    {
        // The object is serialized first so that the envelope length matches the byte count
        // exactly.
        byte[] bytes = ObjectSerializer.Serialize(data, false);
        MessageEnvelope envelope = BuildPipeMessage(messageType, (UInt32)bytes.Length);
        KeyMessage2 nmsg = new() { Envelope = envelope, Payload = bytes };
        SendPipeMessageData(serializeData(nmsg, 0));
    }

    public void SendEmpty(NetworkDriverMessageType messageType)
    {
        // A length of zero makes serializeData skip the payload copy, so the null payload is never
        // read.
        MessageEnvelope envelope = BuildPipeMessage(messageType, 0);
        KeyMessage2 nmsg = new() { Envelope = envelope, Payload = null };
        SendPipeMessageData(serializeData(nmsg, 0));
    }

    private void SendPipeMessageData(byte[] data)
    {
        ChannelHandles? channel = PrimaryChannel;
        if (data.Length == 0)
        {
            return;
        }

        try
        {
            // On Linux the stream is written directly; elsewhere the raw handle goes to WriteFile,
            // where zero bytes written counts as failure. Both that case and any exception log the
            // error and raise OnError.
            if (OperatingSystem.IsLinux())
            {
                channel.DataStream.Write(data, 0, data.Length);
            }
            else
            {
                WriteFile(channel.FileHandle.DangerousGetHandle(), data, (uint)data.Length, out uint numberOfBytesWritten, IntPtr.Zero);
                if (numberOfBytesWritten == 0)
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    Log.Logger.Error("problem writing to pipe errcode: " + errorCode);
                    OnError?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "problem PIPE WRITE ");
            OnError?.Invoke(this, EventArgs.Empty);
        }
    }
    #endregion

    private MessageEnvelope BuildPipeMessage(NetworkDriverMessageType messageType, UInt32 length)
    {
        MessageEnvelope envelope = new() { Type = messageType, Length = length };
        return envelope;
    }

    private byte[] serializeData(KeyMessage2 pmsg, int start)
    {
        // The buffer size is 11 header bytes plus the payload. Example: a length of 5 gives 16
        // bytes, with the header in 0 to 10 and the payload in 11 to 15.
        byte[] data = new byte[pmsg.Envelope.Length + (UInt32)11];

        byte[] header = StructSerializer.StructToBytes<MessageEnvelope>(pmsg.Envelope);
        System.Buffer.BlockCopy(header, 0, data, 0, header.Length);

        if (pmsg.Envelope.Length > 0)
        {
            // The payload is placed right after the serialized header, taking Envelope.Length
            // bytes from offset start.
            System.Buffer.BlockCopy(pmsg.Payload, start, data, header.Length, (int)pmsg.Envelope.Length);
        }

        return data;
    }

    protected void CloseChannel(ChannelHandles pipeHandle)
    {
        // Each handle is closed and then nulled, so a repeated call skips handles already closed.
        if (pipeHandle.DataStream != null)
        {
            pipeHandle.DataStream.Close();
            pipeHandle.DataStream = null;
        }
        if (pipeHandle.ControlSocket != null)
        {
            pipeHandle.ControlSocket.Close();
            pipeHandle.ControlSocket = null;
        }
        if (pipeHandle.FileHandle != null)
        {
            pipeHandle.FileHandle.Close();
            pipeHandle.FileHandle = null;
        }
    }

    /// <summary>
    /// Holds whichever of socket, file handle and stream a channel uses; CloseChannel treats each
    /// one as optional.
    /// </summary>
    public sealed class ChannelHandles
    {
        public System.Net.Sockets.Socket ControlSocket;
        public SafeFileHandle FileHandle;
        public Stream DataStream;
    }

    public void Dispose()
    {
        Log.Logger.Information("disposing network driver");
        // The flag is cleared first so that worker threads still opening channels skip
        // notification and the reader start.
        isRunning = false;

        if (PrimaryChannel != null)
        {
            // The subclass close hook runs before the shared handles are closed, and then the
            // field is cleared.
            ClosePrimaryChannel();
            CloseChannel(PrimaryChannel);
            PrimaryChannel = null;
        }
        if (SecondaryChannel != null)
        {
            CloseSecondaryChannel();
            CloseChannel(SecondaryChannel);
            SecondaryChannel = null;
        }

        Log.Logger.Information("disposed");
    }
}
