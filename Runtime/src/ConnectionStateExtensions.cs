/*
 * Maps the internal ConnectionState onto the two protocol enums, one reporting the connection's
 * actual state and one its requested state, each through a switch whose default arm yields
 * Unspecified.
 */
using ActualConnectionState = Torvaza.Ftra.Copc.V1.ActualConnectionState;
using RequestedState = Torvaza.Ftra.Copc.V1.RequestedState;

internal static class ConnectionStateExtensions
{
    public static ActualConnectionState ToActualConnectionState(this ConnectionState state)
    {
        switch (state)
        {
            case ConnectionState.Disconnected:
                return ActualConnectionState.Disconnected;
            case ConnectionState.ConnectedAndValidated:
                return ActualConnectionState.Connected;
            // A connection that is up but not yet validated still reports as Connecting, so only
            // ConnectedAndValidated surfaces as Connected.
            case ConnectionState.Connected:
            case ConnectionState.Connecting:
                return ActualConnectionState.Connecting;
            default:
                return ActualConnectionState.Unspecified;
        }
    }

    public static RequestedState ToRequestedState(this ConnectionState state)
    {
        switch (state)
        {
            case ConnectionState.ConnectedAndValidated:
                return RequestedState.Connected;
            case ConnectionState.Disconnected:
                return RequestedState.Disconnected;
            // Connected and Connecting have no requested-state counterpart and fall through to
            // Unspecified.
            default:
                return RequestedState.Unspecified;
        }
    }
}
