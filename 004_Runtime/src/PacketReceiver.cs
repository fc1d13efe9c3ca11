using System.IO;
using Serilog;

/// <summary>
/// Handler of a whole message received by a PacketReceiver.
/// </summary>
internal delegate void EventHandlerDelegate(object sender, ProtectedBlob message);

/// <summary>
/// Message connection: sends and receives ProtectedBlob packets over a byte session (through the
/// QueuedPacketSender queue and cipher). On the wire each packet is a little-endian frame:
/// int32 length of the rest, int32 message type, int32 version, int32 format, int32 + bytes x,
/// int32 + bytes y, then the payload (an ObjectSerializer message).
/// </summary>
internal class PacketReceiver : QueuedPacketSender, IMessageVerifier
{
    private EventHandlerDelegate? _received;
    private byte[] _pending = [];

    public PacketReceiver(IRemoteSession inner) : base(inner)
    {
    }

    public void Subscribe(EventHandlerDelegate handler)
    {
        lock (this)
        {
            _received += handler;
        }
    }

    public void Unsubscribe(EventHandlerDelegate handler)
    {
        lock (this)
        {
            _received -= handler;
        }
    }

    /// <summary>
    /// Sends message (a [MessageContract] value) as messageType, with x and y in the header.
    /// </summary>
    public bool Verify(byte[] data, byte[] signature, RemoteControlMessageType messageType, object state, SendOptions options)
    {
        byte[] payload = ObjectSerializer.Serialize(state, (options & SendOptions.Compress) != 0);
        return VerifyRequest(new ProtectedBlob(data, signature, messageType, payload));
    }

    /// <summary>
    /// Sends one packet.
    /// </summary>
    public bool VerifyRequest(ProtectedBlob blob)
    {
        return TrySend(Encode(blob));
    }

    public static byte[] Encode(ProtectedBlob blob)
    {
        using MemoryStream stream = new MemoryStream();
        using BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(0);
        writer.Write((int)blob.Header.messageType);
        writer.Write(blob.Header.version);
        writer.Write(blob.Header.format);
        foreach (byte[] part in new[] { blob.Header.x, blob.Header.y })
        {
            writer.Write(part?.Length ?? 0);
            writer.Write(part ?? []);
        }
        writer.Write(blob.Payload ?? [], 0, blob.Header.length);
        writer.Seek(0, SeekOrigin.Begin);
        writer.Write((int)stream.Length - 4);
        return stream.ToArray();
    }

    /// <summary>
    /// Reads the frame at the start of data; null when data does not hold a whole frame yet.
    /// </summary>
    public static ProtectedBlob? Decode(byte[] data, out int frameLength)
    {
        frameLength = data.Length < 4 ? int.MaxValue : 4 + BitConverter.ToInt32(data, 0);
        if (data.Length < frameLength)
        {
            return null;
        }
        using BinaryReader reader = new BinaryReader(new MemoryStream(data, 4, frameLength - 4));
        RemoteControlMessageType type = (RemoteControlMessageType)reader.ReadInt32();
        int version = reader.ReadInt32();
        int format = reader.ReadInt32();
        byte[] x = reader.ReadBytes(reader.ReadInt32());
        byte[] y = reader.ReadBytes(reader.ReadInt32());
        byte[] payload = reader.ReadBytes(frameLength - 4 - (int)reader.BaseStream.Position);
        ProtectedBlob blob = new ProtectedBlob(x, y, type, payload.Length > 0 ? payload : null);
        blob.Header.version = version;
        blob.Header.format = format;
        return blob;
    }

    /// <summary>
    /// Runs on the dispatch worker: joins the received bytes and raises each whole packet.
    /// </summary>
    protected override void DispatchPacket(object blockToSend)
    {
        _pending = [.. _pending, .. (byte[])blockToSend];
        try
        {
            while (Decode(_pending, out int frameLength) is ProtectedBlob blob)
            {
                _pending = _pending[frameLength..];
                _received?.Invoke(this, blob);
            }
        }
        catch (Exception exception)
        {
            Log.Logger.Error(exception, "Invalid packet from " + GetServerName());
            _pending = [];
        }
    }
}

/// <summary>
/// Send options of PeerSession2.SendFrame; the values match SendOptions.
/// </summary>
[Flags]
internal enum SendOptions2
{
    None = 0,
    Compress = 1,
}

/// <summary>
/// Typed message channel over a PacketReceiver, e.g. the connection to the access server:
/// SendFrame serializes a [MessageContract] value and sends it as the given message type; Read
/// turns the payload of a received packet back into its contract type.
/// </summary>
internal sealed class PeerSession2
{
    private readonly IMessageVerifier connection;

    public PeerSession2(IMessageVerifier connection)
    {
        this.connection = connection;
    }

    public IMessageVerifier GetConnection()
    {
        return connection;
    }

    public bool SendFrame(RemoteControlMessageType messageType, object message, SendOptions2 options = SendOptions2.None)
    {
        return connection.Verify(null, null, messageType, message, (SendOptions)options);
    }

    public static T Read<T>(ProtectedBlob blob)
    {
        return ObjectSerializer.Deserialize<T>(blob.Payload);
    }
}
