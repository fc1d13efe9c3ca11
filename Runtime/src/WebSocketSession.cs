/*
 * Wraps an already connected WebSocket behind the IRemoteSession interface. Outgoing connects,
 * cipher setup and certificates are not supported. TrySend pushes one binary message
 * synchronously, guarded by a 0/1 flag so that overlapping sends are refused. IsReady starts a
 * single background receive loop that joins message fragments and raises one data event per whole
 * message. A close frame, a send error or a receive error goes through OnConnectionError, which
 * either notifies error subscribers or disconnects. Dispose performs the close handshake,
 * disconnects, and then cancels pending socket operations.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Serilog;
using Task = System.Threading.Tasks.Task;

/// <summary>
/// webSocket跨网络连接
/// </summary>
internal sealed class WebSocketSession : IRemoteSession, IDisposable
{
    /// <summary>
    /// 取消token
    /// </summary>
    private readonly CancellationTokenSource cancellation = new();

    /// <summary>
    /// 正在发送中
    /// </summary>
    private int sending;

    /// <summary>
    /// 正在接收中
    /// </summary>
    private int receiving;

    /// <summary>
    /// webSocket连接
    /// </summary>
    private WebSocket? webSocket;


    /// <summary>
    /// 连接关闭事件
    /// </summary>
    private event EventHandler? disconnected;

    /// <summary>
    /// 发送完成事件
    /// </summary>
    private event EventHandler? sent;

    /// <summary>
    /// 收到消息对象
    /// </summary>
    private event StateChangedHandler2? dataReceived;

    /// <summary>
    /// 连接错误事件
    /// </summary>
    private event EventHandler? faulted;

    /// <summary>
    /// Null until SetLabel is called, so GetServerName returns null before that.
    /// </summary>
    private string? serverName;
    private readonly IPEndPoint localEndPoint;
    private readonly IPEndPoint remoteEndPoint;
    private bool disposed;
    /// <summary>
    /// ApplyConfig only accepts values that keep the ContinuousReceive bit, so this flag is always
    /// present.
    /// </summary>
    private ConnectionFlags3 config = ConnectionFlags3.ContinuousReceive;

    /// <summary>
    /// webSocket跨网络连接
    /// </summary>
    /// <param name="ws"></param>
    /// <param name="localEP"></param>
    /// <param name="remoteEP"></param>
    internal WebSocketSession(WebSocket ws, IPEndPoint localEP, IPEndPoint remoteEP)
    {
        webSocket = ws;
        localEndPoint = localEP;
        remoteEndPoint = remoteEP;
    }

    public void AddConnectedHandler(EventHandler handler)
    {
    }

    public void RemoveConnectedHandler(EventHandler handler)
    {
    }

    /// <summary>
    /// 连接关闭事件
    /// </summary>
    public void AddDisconnectedHandler(EventHandler handler)
    {
        disconnected += handler;
    }

    public void RemoveDisconnectedHandler(EventHandler handler)
    {
        disconnected -= handler;
    }

    public void AddDataHandler(AcceptedHandler handler)
    {
    }

    public void RemoveDataHandler(AcceptedHandler handler)
    {
    }

    /// <summary>
    /// 发送完成事件
    /// </summary>
    public void AddErrorHandler(EventHandler handler)
    {
        // Subscribes to the send-completion event, which is raised after each TrySend that
        // finishes without an exception.
        sent += handler;
    }

    public void RemoveErrorHandler(EventHandler handler)
    {
        sent -= handler;
    }

    /// <summary>
    /// 收到消息对象
    /// </summary>
    public void AddStatusHandler(StateChangedHandler2 handler)
    {
        // Subscribes to the message event, which is raised once per complete message assembled by
        // the receive loop.
        dataReceived += handler;
    }

    public void RemoveStatusHandler(StateChangedHandler2 handler)
    {
        dataReceived -= handler;
    }

    /// <summary>
    /// 连接错误对象
    /// </summary>
    public void AddClosedHandler(EventHandler handler)
    {
        // Subscribing here changes error handling: while any handler is attached, a close frame or
        // an I/O error raises this event instead of disconnecting automatically.
        faulted += handler;
    }

    public void RemoveClosedHandler(EventHandler handler)
    {
        faulted -= handler;
    }

    public string GetServerName() => serverName!;

    public void SetLabel(string label)
    {
        serverName = label;
    }

    /// <summary>
    /// webSocket是否连着
    /// </summary>
    public bool IsOpen() =>
        webSocket?.State == WebSocketState.Open;

    public string GetSessionId() => string.Empty;

    /// <summary>
    /// 证书对象
    /// </summary>
    public X509Certificate2? GetCertificate() => null;

    public SslErrorCode? GetSessionState() => null;

    /// <summary>
    /// webSocket本地ip和端口
    /// </summary>
    public IPEndPoint GetLocalEndPoint() => localEndPoint;

    public IPEndPoint GetRemoteEndPoint() => remoteEndPoint;


    public TransportKind GetTransport() => TransportKind.WebSocket;

    public ConnectionFlags3 GetConfig() => config;

    public void ApplyConfig(ConnectionFlags3 value)
    {
        // For example, VerboseLogs alone lacks the ContinuousReceive bit and is rejected, whereas
        // VerboseLogs combined with ContinuousReceive is stored.
        if ((value & ConnectionFlags3.ContinuousReceive) != ConnectionFlags3.ContinuousReceive) throw new NotSupportedException("连接方式无效");
        config = value;
    }

    public void Connect(IPEndPoint endPoint)
    {
        throw new NotSupportedException();
    }

    public void Connect(string host, int port)
    {
        throw new NotSupportedException();
    }

    public void Connect(string host, int port, ConnectionSettings2 settings)
    {
        throw new NotSupportedException();
    }

    public void Connect(string host, int port, ConnectionSettings2 settings, string proxyHost, int proxyPort, string? proxyUser, string proxyPassword)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Because this method is async void, callers cannot await it and it returns at the first
    /// await. The close is attempted only in the Open, CloseSent or CloseReceived states, with a 5
    /// s limit. The finally block disposes the socket and raises disconnected on every call, even
    /// when the socket was already null.
    /// </summary>
    public async void Disconnect()
    {
        try
        {
            if (webSocket?.State is WebSocketState.Open or WebSocketState.CloseSent or WebSocketState.CloseReceived)
                await webSocket?.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty,
                    new CancellationTokenSource(TimeSpan.FromSeconds(5)).Token)!;
        }
        catch (Exception ex)
        {
            // Close failures are logged only when the VerboseLogs bit is set.
            if ((GetConfig() & ConnectionFlags3.VerboseLogs) == ConnectionFlags3.VerboseLogs)
                Log.Logger.Error(ex, ToString());
        }
        finally
        {
            webSocket?.Dispose();
            webSocket = null;
            disconnected?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool IsReady()
    {
        // Exchange returns the previous flag, so only the call that flips it from 0 to 1 starts
        // the loop. A later call returns false until the loop ends and resets the flag.
        if (!IsOpen() || Interlocked.Exchange(ref receiving, 1) == 1) return false;
        Task.Run(ReceiveLoopAsync);
        return true;
    }


    public bool TrySend(byte[] packetBuffer, int packetStartPos = 0, int? packetSize = null)
    {
        // An overlapping call returns false at once instead of waiting for the send in progress.
        if (!IsOpen() || Interlocked.Exchange(ref sending, 1) == 1) return false;
        try
        {
            // The data sent starts at packetStartPos; with packetSize omitted the rest of the
            // buffer from that position goes out.
            packetSize ??= packetBuffer.Length - packetStartPos;
            // The caller's thread blocks until the whole span has gone out as one final binary
            // frame.
            webSocket!.SendAsync(packetBuffer.AsMemory(packetStartPos, packetSize.Value), WebSocketMessageType.Binary, true,
                cancellation.Token).AsTask().GetAwaiter().GetResult();
            Interlocked.Exchange(ref sending, 0);
            sent?.Invoke(this, EventArgs.Empty);
        }
        catch (OperationCanceledException)
        {
            // Cancellation, which follows Dispose, ends the send quietly without raising the error
            // path.
            Interlocked.Exchange(ref sending, 0);
            return false;
        }
        catch (Exception e)
        {
            Log.Logger.Error(e.Message);
            // Any other failure is reported as a connection error, which either reaches faulted
            // subscribers or triggers Disconnect.
            OnConnectionError();
            Interlocked.Exchange(ref sending, 0);
            return false;
        }

        return true;
    }

    public void Authenticate(CipherMode2 mode, byte[] key, byte[] iv)
    {
        throw new NotSupportedException();
    }

    public IRemoteSession Clone()
    {
        // The socket moves to the new session, which gets its own cancellation source and no event
        // subscribers. Clearing it here makes this instance report closed, so its Disconnect no
        // longer touches the moved socket.
        var source = new WebSocketSession(webSocket!, GetLocalEndPoint(), GetRemoteEndPoint());
        source.SetLabel(GetServerName());
        source.ApplyConfig(GetConfig());
        webSocket = null;
        return source;
    }


    /// <summary>
    /// 连接出错时通知订阅者，无订阅者则断开连接
    /// </summary>
    private void OnConnectionError()
    {
        // The error path runs from either send or receive; with no subscriber, the session closes
        // itself.
        if (faulted is not null)
            faulted(this, EventArgs.Empty);
        else
            Disconnect();
    }


    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        // After the first call the disposed flag is set, so later calls skip the whole body.
        if (!disposed)
            if (disposing)
            {
                // The close handshake runs to its end first (at most 5 s): cancelling stops a
                // pending receive or send and aborts the socket, which would drop a close frame
                // not yet on the wire. Disconnect then disposes the socket.
                try
                {
                    WebSocket? socket = webSocket;
                    if (socket?.State == WebSocketState.Open)
                        socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty,
                            CancellationToken.None).Wait(TimeSpan.FromSeconds(5));
                }
                catch (Exception)
                {
                }
                Disconnect();
                // Cancelling after Disconnect stops a receive loop still waiting on the socket;
                // that loop exits through the OperationCanceledException handler.
                cancellation.Cancel();
            }

        disposed = true;
    }

    private async Task ReceiveLoopAsync()
    {
        // Messages larger than this 4 KB buffer are joined across reads. For example, a 10000-byte
        // message arriving as 4096, 4096 and 1808 bytes has EndOfMessage set only on the last read
        // and yields one event with Length 10000.
        var buffer = new byte[1024 * 4];
        var messages = new List<byte>();
        try
        {
            while (true)
            {
                var result = await webSocket!.ReceiveAsync(new ArraySegment<byte>(buffer), cancellation.Token);

                // A close frame from the peer is treated like an error and ends the loop.
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    OnConnectionError();
                    break;
                }

                if (result.Count > 0) messages.AddRange(buffer.AsSpan(0, result.Count));
                if (!result.EndOfMessage) continue;
                // ToArray gives each event its own array, so a handler may keep Data after the
                // list is cleared for the next message.
                dataReceived?.Invoke(this, new DataReceivedEventArgs
                {
                    Data = messages.ToArray(),
                    Offset = 0,
                    Length = messages.Count
                });
                messages.Clear();
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            Log.Logger.Error(e.Message);
            OnConnectionError();
        }
        finally
        {
            // Resetting the flag on every exit path lets a later IsReady call start a new loop.
            Interlocked.Exchange(ref receiving, 0);
        }
    }
}
