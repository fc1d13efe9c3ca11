/// <summary>
/// State of the agent's link to the access server. The numbers match RuntimeConnector.ServerConnection
/// and NotificationEnum.ConnectionStatus, which callers cast this enum to.
/// </summary>
internal enum ConnectionState
{
    ConnectedAndValidated = 1,
    Connected = 2,
    Connecting = 3,
    Disconnected = 4,
    Failed = 5
}
