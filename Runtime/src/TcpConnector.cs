/*
 * Connects a socket within a time limit by starting an asynchronous connect and waiting on an
 * event that the connect callback sets.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

internal sealed class TcpConnector
{
    private readonly Socket socket;

    private readonly IPEndPoint endPoint;

    private readonly int timeout;

    private readonly ManualResetEvent connectedEvent = new ManualResetEvent(initialState: false);

    public TcpConnector(Socket socket, IPEndPoint endPoint, int timeout)
    {
        this.socket = socket;
        this.endPoint = endPoint;
        this.timeout = timeout;
    }

    public void Connect()
    {
        IAsyncResult asyncResult = socket.BeginConnect(endPoint, OnConnected, null);
        // The callback fires when the connection is refused as well as when it succeeds, so
        // EndConnect then raises the connect error. On timeout the socket is closed instead, and
        // nothing is thrown.
        if (connectedEvent.WaitOne(timeout, exitContext: false))
        {
            socket.EndConnect(asyncResult);
        }
        else
        {
            socket.Close();
        }
    }

    private void OnConnected(IAsyncResult result)
    {
        connectedEvent.Set();
    }
}
