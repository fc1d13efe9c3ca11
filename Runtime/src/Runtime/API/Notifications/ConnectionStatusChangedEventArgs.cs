/*
 * Exposes a ConnectionState as its underlying integer through Value.
 */
namespace Runtime.API.Notifications;

public class ConnectionStatusChangedEventArgs
{
    public int Value { get; init; }

    internal ConnectionStatusChangedEventArgs(ConnectionState connectionState)
    {
        Value = (int)connectionState;
    }
}
