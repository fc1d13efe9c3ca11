/// <summary>
/// Stores a pair of ConnectionState values that callers read and replace independently through
/// getter and setter methods. The constructor assigns both through the same setters, so any logic
/// later added to a setter also runs at construction. Nothing checks or links the two values.
/// </summary>
internal sealed class ServerConnectionPair
{
    private ConnectionState _firstConnection;
    private ConnectionState _secondConnection;

    internal ServerConnectionPair(ConnectionState firstConnection, ConnectionState secondConnection)
    {
        SetFirstConnection(firstConnection);
        SetSecondConnection(secondConnection);
    }

    public ConnectionState GetFirstConnection()
    {
        return _firstConnection;
    }

    public void SetFirstConnection(ConnectionState firstConnection)
    {
        _firstConnection = firstConnection;
    }

    public ConnectionState GetSecondConnection()
    {
        return _secondConnection;
    }

    public void SetSecondConnection(ConnectionState secondConnection)
    {
        _secondConnection = secondConnection;
    }
}
