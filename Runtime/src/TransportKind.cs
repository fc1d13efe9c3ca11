/// <summary>
/// Kind of transport a connection runs over: the primary or secondary server route, TLS over a
/// socket, or a WebSocket.
/// </summary>
internal enum TransportKind
{
    Primary,
    Secondary,
    SSL,
    WebSocket,
}
