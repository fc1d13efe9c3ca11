using Serilog;

internal abstract partial class StreamChannel
{
    private const int EnvelopeSize = 11;

    /// <summary>
    /// Reads frames from the secondary channel until it closes or fails: the 11-byte serialized
    /// MessageEnvelope, then Envelope.Length payload bytes; each frame goes to the packet handlers.
    /// </summary>
    private void P_pipeReaderLoop()
    {
        byte[] header = new byte[EnvelopeSize];
        while (IsRunning())
        {
            if (!ReadExactly(header))
            {
                break;
            }
            MessageEnvelope envelope = ObjectSerializer.Deserialize<MessageEnvelope>(header);
            byte[] payload = new byte[envelope.Length];
            if (!ReadExactly(payload))
            {
                break;
            }
            OnReceivedMessage?.Invoke(new KeyMessage2 { Envelope = envelope, Payload = payload });
        }
        Log.Logger.Information("cio: reader ended");
    }

    private bool ReadExactly(byte[] buffer)
    {
        try
        {
            for (int offset = 0; offset < buffer.Length;)
            {
                ChannelHandles? channel = SecondaryChannel;
                int read;
                if (channel == null)
                {
                    return false;
                }
                if (OperatingSystem.IsLinux())
                {
                    read = channel.DataStream.Read(buffer, offset, buffer.Length - offset);
                }
                else
                {
                    byte[] part = new byte[buffer.Length - offset];
                    ReadFile(channel.FileHandle.DangerousGetHandle(), part, (uint)part.Length, out uint count, IntPtr.Zero);
                    Buffer.BlockCopy(part, 0, buffer, offset, (int)count);
                    read = (int)count;
                }
                if (read <= 0)
                {
                    OnError?.Invoke(this, EventArgs.Empty);
                    return false;
                }
                offset += read;
            }
            return true;
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "problem PIPE READ ");
            OnError?.Invoke(this, EventArgs.Empty);
            return false;
        }
    }
}

/// <summary>
/// Kind of a frame exchanged with the network driver.
/// </summary>
internal enum NetworkDriverMessageType
{
    None,
}

/// <summary>
/// Header of a network-driver frame; serialized it is 11 bytes (flag, two tagged 4-byte values).
/// </summary>
[MessageContract]
internal struct MessageEnvelope
{
    [Order(0)]
    public NetworkDriverMessageType Type;
    [Order(1)]
    public uint Length;
}

/// <summary>
/// A network-driver frame: header and payload.
/// </summary>
internal struct KeyMessage2
{
    public MessageEnvelope Envelope;
    public byte[] Payload;
}
