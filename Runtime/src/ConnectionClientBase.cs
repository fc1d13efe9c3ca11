using System;
using System.IO;
using System.Threading;
using Runtime;
using Runtime.Internal.IPC;
using Serilog;

/// <summary>
/// Client side of the local IPC endpoint (named pipe on Windows, Unix socket on Linux). Subclasses
/// connect in Start, set pipeStream and call base.Start, which starts reading frames.
/// </summary>
internal abstract class ConnectionClientBase : IDisposable
{
    protected readonly object syncLock = new();
    protected Stream? pipeStream;
    protected string pipeName = string.Empty;
    private volatile bool running;
    private event Action? Connected;
    private event Action? Disconnected;
    private event IPCMessageHandler? MessageReceived;

    public void SetPipeName(string name) => pipeName = name;

    public string GetPipeName() => pipeName;

    public bool GetRunning() => running;

    public void AddConnected(Action handler) => Connected += handler;

    public void AddDisconnected(Action handler) => Disconnected += handler;

    public void AddMessageReceived(IPCMessageHandler handler) => MessageReceived += handler;

    public virtual void Start()
    {
        Stream stream = pipeStream!;
        running = true;
        new Thread(() => ReadLoop(stream)) { IsBackground = true, Name = "ipc client" }.Start();
        Connected?.Invoke();
    }

    private void ReadLoop(Stream stream)
    {
        try
        {
            while (IpcFrame.Read(stream, out IPCMessageType type, out byte[] payload))
            {
                MessageReceived?.Invoke(type, payload);
            }
        }
        catch (Exception ex) when (ex is IOException or ObjectDisposedException)
        {
            Log.Logger.Debug(ex, "IPC client connection closed");
        }
        RaiseDisconnected();
    }

    /// <summary>
    /// Returns false when not connected or the write fails.
    /// </summary>
    public bool SendMessage(IPCMessageType messageType, object? message)
    {
        lock (syncLock)
        {
            if (!running || pipeStream == null)
            {
                return false;
            }
            try
            {
                IpcFrame.Write(pipeStream, messageType, message);
                return true;
            }
            catch (Exception ex) when (ex is IOException or ObjectDisposedException)
            {
                Log.Logger.Warning(ex, "IPC client send failed");
                return false;
            }
        }
    }

    protected void RaiseDisconnected()
    {
        running = false;
        Disconnected?.Invoke();
    }

    public void Dispose()
    {
        Dispose4(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose4(bool disposing)
    {
        if (disposing)
        {
            running = false;
            pipeStream?.Dispose();
            pipeStream = null;
        }
    }
}

/// <summary>
/// Frame of the local IPC stream: an IpcMessageHeader (type, payload length, payload offset) as
/// three little-endian Int32 values, then the payload.
/// </summary>
internal static class IpcFrame
{
    private const int HeaderSize = 12;

    public static void Write(Stream stream, IPCMessageType messageType, object? message)
    {
        byte[] payload = message == null ? Array.Empty<byte>() : ObjectSerializer.Serialize(message, false);
        var header = new IpcMessageHeader { MessageType = messageType, PayloadLength = payload.Length, PayloadOffset = HeaderSize };
        byte[] frame = new byte[HeaderSize + payload.Length];
        BitConverter.TryWriteBytes(frame.AsSpan(0), (int)header.MessageType);
        BitConverter.TryWriteBytes(frame.AsSpan(4), header.PayloadLength);
        BitConverter.TryWriteBytes(frame.AsSpan(8), header.PayloadOffset);
        payload.CopyTo(frame, header.PayloadOffset);
        stream.Write(frame, 0, frame.Length);
        stream.Flush();
    }

    /// <summary>
    /// Returns false at the end of the stream or on a malformed header.
    /// </summary>
    public static bool Read(Stream stream, out IPCMessageType messageType, out byte[] payload)
    {
        messageType = default;
        payload = Array.Empty<byte>();
        byte[] head = new byte[HeaderSize];
        if (!ReadExactly(stream, head))
        {
            return false;
        }
        var header = new IpcMessageHeader
        {
            MessageType = (IPCMessageType)BitConverter.ToInt32(head, 0),
            PayloadLength = BitConverter.ToInt32(head, 4),
            PayloadOffset = BitConverter.ToInt32(head, 8),
        };
        if (header.PayloadLength < 0 || header.PayloadOffset < HeaderSize)
        {
            return false;
        }
        if (!ReadExactly(stream, new byte[header.PayloadOffset - HeaderSize]))
        {
            return false;
        }
        messageType = header.MessageType;
        payload = new byte[header.PayloadLength];
        return ReadExactly(stream, payload);
    }

    private static bool ReadExactly(Stream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0)
            {
                return false;
            }
            read += n;
        }
        return true;
    }
}
