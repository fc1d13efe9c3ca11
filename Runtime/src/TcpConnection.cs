using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Serilog;

/// <summary>
/// TCP IRemoteSession: connects on a worker thread (directly, or through an HTTP proxy with
/// DigestAuthClient unless DisableProxy is set), raises the error event after every completed
/// send (QueuedPacketSender treats it as "sent"), and delivers received chunks to status handlers.
/// With TransportKind.SSL the bytes go through TLS (SecureSocketStream) over the socket.
/// </summary>
internal sealed class TcpConnection : IRemoteSession
{
    /// <summary>
    /// Set by IpSupervisor; when true the proxy arguments of Connect are ignored.
    /// </summary>
    public static bool DisableProxy;

    private readonly TransportKind transport;
    private ConnectionFlags3 config;
    private string label;
    private Socket? socket;
    private SecureSocketStream? tls;
    private int receiving;
    private int closed;
    private event EventHandler? connected;
    private event EventHandler? disconnected;
    private event EventHandler? sent;
    private event EventHandler? faulted;
    private event AcceptedHandler? accepted;
    private event StateChangedHandler2? dataReceived;

    public TcpConnection(string address, TransportKind transport, ConnectionFlags3 config)
    {
        label = address;
        this.transport = transport;
        this.config = config;
    }

    public void AddConnectedHandler(EventHandler handler) => connected += handler;
    public void RemoveConnectedHandler(EventHandler handler) => connected -= handler;
    public void AddDisconnectedHandler(EventHandler handler) => disconnected += handler;
    public void RemoveDisconnectedHandler(EventHandler handler) => disconnected -= handler;
    public void AddDataHandler(AcceptedHandler handler) => accepted += handler;
    public void RemoveDataHandler(AcceptedHandler handler) => accepted -= handler;
    public void AddErrorHandler(EventHandler handler) => sent += handler;
    public void RemoveErrorHandler(EventHandler handler) => sent -= handler;
    public void AddStatusHandler(StateChangedHandler2 handler) => dataReceived += handler;
    public void RemoveStatusHandler(StateChangedHandler2 handler) => dataReceived -= handler;
    public void AddClosedHandler(EventHandler handler) => faulted += handler;
    public void RemoveClosedHandler(EventHandler handler) => faulted -= handler;

    public string GetServerName() => label;
    public void SetLabel(string value) => label = value;
    public string GetSessionId() => string.Empty;
    public SslErrorCode? GetSessionState() => null;
    public IPEndPoint GetLocalEndPoint() => (IPEndPoint)socket!.LocalEndPoint!;
    public IPEndPoint GetRemoteEndPoint() => (IPEndPoint)socket!.RemoteEndPoint!;
    public TransportKind GetTransport() => transport;
    public ConnectionFlags3 GetConfig() => config;
    public void ApplyConfig(ConnectionFlags3 value) => config = value;

    public void Connect(IPEndPoint endPoint) => Start(endPoint.Address.ToString(), () =>
    {
        var s = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        s.Connect(endPoint);
        return s;
    });

    public void Connect(string host, int port) => Start(host, () =>
    {
        IPAddress address = IPAddress.TryParse(host, out IPAddress? ip) ? ip
            : Dns.GetHostAddresses(host).OrderBy(a => a.AddressFamily != AddressFamily.InterNetwork).First();
        var s = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        s.Connect(address, port);
        return s;
    });

    public void Connect(string host, int port, ConnectionSettings2 settings) => Connect(host, port);

    public void Connect(string host, int port, ConnectionSettings2 settings, string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
    {
        if (DisableProxy || string.IsNullOrEmpty(proxyHost))
        {
            Connect(host, port);
            return;
        }
        Start(host, () => new DigestAuthClient(new ConnectionSettings
        {
            ProxyServer = proxyHost,
            ProxyPort = proxyPort,
            ProxyUsername = proxyUser,
            ProxyPassword = proxyPassword,
            httpHost = host,
            httpPort = port,
        }).Connect() ?? throw new SocketException((int)SocketError.ConnectionRefused));
    }

    private void Start(string host, Func<Socket> open)
    {
        closed = 0;
        new Thread(() =>
        {
            try
            {
                socket = open();
                socket.NoDelay = (config & ConnectionFlags3.NoDelay) != 0;
                if (transport == TransportKind.SSL)
                {
                    tls = new SecureSocketStream(socket, true, false);
                    tls.AuthenticateAsClient(host);
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                Close();
                return;
            }
            connected?.Invoke(this, EventArgs.Empty);
            if ((config & ConnectionFlags3.ContinuousReceive) != 0)
            {
                IsReady();
            }
        }) { IsBackground = true, Name = "tcp " + label }.Start();
    }

    public void Disconnect() => Close();

    /// <summary>
    /// Starts receiving: one chunk, or until the connection ends with ContinuousReceive. Returns
    /// false when not connected or a receive is already running.
    /// </summary>
    public bool IsReady()
    {
        Socket? s = socket;
        SecureSocketStream? t = tls;
        if (s == null || !s.Connected || Interlocked.Exchange(ref receiving, 1) == 1)
        {
            return false;
        }
        new Thread(() =>
        {
            byte[] buffer = new byte[65536];
            try
            {
                do
                {
                    int n = t != null ? t.Read(buffer, 0, buffer.Length) : s.Receive(buffer);
                    if (n <= 0)
                    {
                        Close();
                        return;
                    }
                    dataReceived?.Invoke(this, new DataReceivedEventArgs { Data = buffer.AsSpan(0, n).ToArray(), Offset = 0, Length = n });
                } while ((config & ConnectionFlags3.ContinuousReceive) != 0);
            }
            catch (Exception ex) when (ex is SocketException or ObjectDisposedException or TransportException)
            {
                LogError(ex);
                Close();
            }
            finally
            {
                Interlocked.Exchange(ref receiving, 0);
            }
        }) { IsBackground = true, Name = "tcp recv " + label }.Start();
        return true;
    }

    public bool TrySend(byte[] data, int offset = 0, int? count = null)
    {
        Socket? s = socket;
        if (s == null || !s.Connected)
        {
            return false;
        }
        try
        {
            int length = count ?? data.Length - offset;
            int done = 0;
            if (tls != null)
            {
                tls.Write(data, offset, length);
                done = length;
            }
            while (done < length)
            {
                done += s.Send(data, offset + done, length - done, SocketFlags.None);
            }
        }
        catch (Exception ex) when (ex is SocketException or ObjectDisposedException or TransportException)
        {
            LogError(ex);
            faulted?.Invoke(this, EventArgs.Empty);
            Close();
            return false;
        }
        sent?.Invoke(this, EventArgs.Empty);
        return true;
    }

    public void Authenticate(CipherMode2 mode, byte[] key, byte[] iv) => throw new NotSupportedException();

    private void LogError(Exception ex)
    {
        if ((config & ConnectionFlags3.VerboseLogs) != 0)
        {
            Log.Logger.Error(ex, "Connection {Label}", label);
        }
    }

    private void Close()
    {
        if (Interlocked.Exchange(ref closed, 1) == 1)
        {
            return;
        }
        try
        {
            socket?.Shutdown(SocketShutdown.Both);
        }
        catch (Exception ex) when (ex is SocketException or ObjectDisposedException)
        {
        }
        tls?.Dispose();
        socket?.Dispose();
        disconnected?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose() => Close();
}
