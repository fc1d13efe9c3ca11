using Serilog;

/// <summary>
/// Handler of a whole message received by a PacketReceiver.
/// </summary>
internal delegate void EventHandlerDelegate(object sender, ProtectedBlob message);

/// <summary>
/// Message connection: sends and receives ProtectedBlob packets over a byte session (through the
/// QueuedPacketSender queue and cipher), framed by PacketFrame.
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
        return TrySend(PacketFrame.Encode(blob));
    }

    /// <summary>
    /// Runs on the dispatch worker: joins the received bytes and raises each whole packet.
    /// </summary>
    protected override void DispatchPacket(object blockToSend)
    {
        _pending = [.. _pending, .. (byte[])blockToSend];
        try
        {
            while (PacketFrame.Decode(_pending, out int frameLength) is ProtectedBlob blob)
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
