namespace Runtime.Internal.Supervisors;

/// <summary>
/// A supervisor connected to this device through the access server (remote) or the local
/// connection (no machine name). Its VPN addresses and MAC are kept for the IP pool checks.
/// </summary>
internal sealed class Supervisor
{
    private readonly byte[] _uid;
    private readonly string _machineName;
    private readonly string _userName;
    private readonly string _remoteEndPoint;
    private readonly byte[] _macAddress;

    /// <summary>Virtual addresses given to the supervisor, as numbers.</summary>
    public uint[] ackIds;

    /// <summary>Addresses of the supervisor's own network, as numbers.</summary>
    public uint[] sequenceIds;

    public Supervisor(byte[] uid, string machineName, string userName, string remoteEndPoint, byte[] macAddress = null)
    {
        _uid = uid;
        _machineName = machineName;
        _userName = userName;
        _remoteEndPoint = remoteEndPoint;
        _macAddress = macAddress;
    }

    public byte[] GetUid() => _uid;
    public string GetMachineName() => _machineName;
    public string GetUserName() => _userName;
    public string GetRemoteEndPoint() => _remoteEndPoint;
    public string GetDisplayName() => _userName;
    public string GetAlias() => _machineName;
    public byte[] GetPayload() => _macAddress;
}

[MessageContract]
internal struct SupervisorResponseMessage
{
    [Order(0)] public bool accepted;
}
