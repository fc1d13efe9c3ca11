/*
 * Wraps another remote session, forwarding queries and settings to it. It re-raises the inner
 * session's connected, disconnected, data, error and closed events with itself as the sender. The
 * constructor subscribes to the inner events and Dispose5 unsubscribes the same methods; this
 * works because delegates built from the same method and target compare equal. Authenticate
 * installs an optional cipher, which is dropped after the OnReset hook runs on disconnect or
 * dispose. Subclasses supply connecting and sending, and may override the hooks; the connected,
 * data and error hooks run before the wrapper's own subscribers are notified.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

internal abstract class WrappedConnection : IRemoteSession, IDisposable
{
    protected readonly IRemoteSession Inner;
    /// <summary>
    /// Null until Authenticate sets it, and null again after ReleaseCipher. Subclasses check it
    /// with HasCipher.
    /// </summary>
    protected ICryptoSession? Cipher;
    private EventHandler? _onConnected;
    private EventHandler? _onDisconnected;
    private AcceptedHandler? _onDataReceived;
    private EventHandler? _onError;
    private EventHandler? _onClosed;
    /// <summary>
    /// Set by Dispose5, so unsubscribing, releasing the cipher and the disconnect notification
    /// happen at most once.
    /// </summary>
    protected bool Disposed;

    public abstract void AddStatusHandler(StateChangedHandler2 handler);

    public abstract void RemoveStatusHandler(StateChangedHandler2 handler);

    public abstract void Connect(IPEndPoint endPoint);

    public abstract void Connect(string host, int port);

    public abstract void Connect(string host, int port, ConnectionSettings2 settings);

    public abstract void Connect(string host, int port, ConnectionSettings2 settings, string proxyHost, int proxyPort, string proxyUser, string proxyPassword);

    public abstract bool TrySend(byte[] data, int offset = 0, int? count = null);

    public abstract bool IsReady();

    /// <summary>
    /// Keeps the inner session and subscribes to all six of its events. The status event goes to
    /// the OnMessage hook rather than to any subscriber list.
    /// </summary>
    protected WrappedConnection(IRemoteSession inner)
    {
        Inner = inner;
        Inner.AddConnectedHandler(new EventHandler(OnInnerConnected));
        Inner.AddDisconnectedHandler(new EventHandler(OnInnerDisconnected));
        Inner.AddDataHandler(new AcceptedHandler(OnInnerDataReceived));
        Inner.AddErrorHandler(new EventHandler(OnInnerError));
        Inner.AddStatusHandler(new StateChangedHandler2(OnInnerMessage));
        Inner.AddClosedHandler(new EventHandler(OnInnerClosed));
    }

    protected bool HasCipher()
    {
        return Cipher != null;
    }

    /// <summary>
    /// Uses the same compare-and-swap retry as every handler list in this class. The combined
    /// delegate is stored only if the field still holds the value read; otherwise the loop retries.
    /// </summary>
    public void AddConnectedHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onConnected;
            newHandler = (EventHandler?)Delegate.Combine(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onConnected, newHandler, prevHandler) != prevHandler);
    }

    /// <summary>
    /// Delegate.Remove drops the last matching occurrence and leaves the list unchanged if the
    /// handler is absent.
    /// </summary>
    public void RemoveConnectedHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onConnected;
            newHandler = (EventHandler?)Delegate.Remove(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onConnected, newHandler, prevHandler) != prevHandler);
    }

    public void AddDisconnectedHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onDisconnected;
            newHandler = (EventHandler?)Delegate.Combine(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onDisconnected, newHandler, prevHandler) != prevHandler);
    }

    public void RemoveDisconnectedHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onDisconnected;
            newHandler = (EventHandler?)Delegate.Remove(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onDisconnected, newHandler, prevHandler) != prevHandler);
    }

    public void AddDataHandler(AcceptedHandler handler)
    {
        AcceptedHandler? prevHandler;
        AcceptedHandler? newHandler;
        do
        {
            prevHandler = _onDataReceived;
            newHandler = (AcceptedHandler?)Delegate.Combine(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onDataReceived, newHandler, prevHandler) != prevHandler);
    }

    public void RemoveDataHandler(AcceptedHandler handler)
    {
        AcceptedHandler? prevHandler;
        AcceptedHandler? newHandler;
        do
        {
            prevHandler = _onDataReceived;
            newHandler = (AcceptedHandler?)Delegate.Remove(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onDataReceived, newHandler, prevHandler) != prevHandler);
    }

    public void AddErrorHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onError;
            newHandler = (EventHandler?)Delegate.Combine(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onError, newHandler, prevHandler) != prevHandler);
    }

    public void RemoveErrorHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onError;
            newHandler = (EventHandler?)Delegate.Remove(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onError, newHandler, prevHandler) != prevHandler);
    }

    public void AddClosedHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onClosed;
            newHandler = (EventHandler?)Delegate.Combine(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onClosed, newHandler, prevHandler) != prevHandler);
    }

    public void RemoveClosedHandler(EventHandler handler)
    {
        EventHandler? prevHandler;
        EventHandler? newHandler;
        do
        {
            prevHandler = _onClosed;
            newHandler = (EventHandler?)Delegate.Remove(prevHandler, handler);
        } while (Interlocked.CompareExchange(ref _onClosed, newHandler, prevHandler) != prevHandler);
    }

    /// <summary>
    /// This accessor and those that follow pass straight through to the inner session.
    /// </summary>
    public string GetServerName()
    {
        return Inner.GetServerName();
    }

    public void SetLabel(string label)
    {
        Inner.SetLabel(label);
    }

    public bool IsSecure()
    {
        return Inner.IsSecure();
    }

    public string GetSessionId()
    {
        return Inner.GetSessionId();
    }

    public X509Certificate2 GetServerCertificate()
    {
        return Inner.GetServerCertificate();
    }

    public SslErrorCode? GetSessionState()
    {
        return Inner.GetSessionState();
    }

    public IPEndPoint GetLocalEndPoint()
    {
        return Inner.GetLocalEndPoint();
    }

    public IPEndPoint GetRemoteEndPoint()
    {
        return Inner.GetRemoteEndPoint();
    }

    public TransportKind GetTransport()
    {
        return Inner.GetTransport();
    }

    public ConnectionFlags3 GetConfig()
    {
        return Inner.GetConfig();
    }

    public void ApplyConfig(ConnectionFlags3 config)
    {
        Inner.ApplyConfig(config);
    }

    /// <summary>
    /// The cipher is released before the inner session disconnects. OnReset therefore runs while
    /// the old Cipher is still set.
    /// </summary>
    public void Disconnect()
    {
        ReleaseCipher();
        Inner.Disconnect();
    }

    /// <summary>
    /// Picks the cipher by mode. Cbc builds AesEncryptor from key and iv; Gcm builds AesGcmCipher
    /// from key alone, so iv is not used. Any other mode throws ArgumentException and leaves the
    /// current Cipher unchanged.
    /// </summary>
    public void Authenticate(CipherMode2 mode, byte[] key, byte[] iv)
    {
        ICryptoSession cipher;
        switch (mode)
        {
            case CipherMode2.Cbc:
                cipher = new AesEncryptor(key, iv);
                break;
            case CipherMode2.Gcm:
                cipher = new AesGcmCipher(key);
                break;
            default:
                throw new ArgumentException($"{ObfuscatedStrings.GetString(1865672213)}{mode}");
        }
        Cipher = cipher;
    }

    public IRemoteSession GetUnderlyingSession()
    {
        return Inner.GetUnderlyingSession();
    }

    /// <summary>
    /// Joins two looked-up strings with this object's runtime type name and the inner session's own
    /// text.
    /// </summary>
    public override string ToString()
    {
        return $"{ObfuscatedStrings.GetString(1865672393)}{GetType().Name}{ObfuscatedStrings.GetString(1865672385)}{Inner}";
    }

    /// <summary>
    /// Runs the subclass hook first, then re-raises the event with this wrapper as sender and the
    /// inner event args.
    /// </summary>
    private void OnInnerConnected(object sender, EventArgs e)
    {
        OnConnected();
        _onConnected?.Invoke(this, e);
    }

    private void OnInnerDisconnected(object sender, EventArgs e)
    {
        _onDisconnected?.Invoke(this, e);
    }

    private void OnInnerDataReceived(object sender, RemoteSessionEventArgs e)
    {
        OnDataReceived();
        _onDataReceived?.Invoke(this, e);
    }

    private void OnInnerError(object sender, EventArgs e)
    {
        OnError();
        _onError?.Invoke(this, e);
    }

    /// <summary>
    /// Status messages reach only the OnMessage hook, with their data, offset and length. No
    /// subscriber list is notified.
    /// </summary>
    private void OnInnerMessage(object sender, DataReceivedEventArgs e)
    {
        OnMessage(e.Data, e.Offset, e.Length);
    }

    /// <summary>
    /// If anyone subscribes to Closed, they are notified with empty args and the wrapper does not
    /// disconnect itself. With no subscribers, it calls Disconnect, which releases the cipher and
    /// disconnects the inner session.
    /// </summary>
    private void OnInnerClosed(object sender, EventArgs e)
    {
        if (_onClosed != null)
        {
            _onClosed.Invoke(this, EventArgs.Empty);
            return;
        }
        Disconnect();
    }

    public void Dispose()
    {
        Dispose5(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Fresh delegates can be removed because they equal the ones added in the constructor.
    /// Disconnected subscribers are notified after the cipher is released. Inner.Dispose runs on
    /// every call, even when already disposed or when disposing is false.
    /// </summary>
    protected virtual void Dispose5(bool disposing)
    {
        if (!Disposed)
        {
            if (disposing)
            {
                Inner.RemoveConnectedHandler(new EventHandler(OnInnerConnected));
                Inner.RemoveDisconnectedHandler(new EventHandler(OnInnerDisconnected));
                Inner.RemoveDataHandler(new AcceptedHandler(OnInnerDataReceived));
                Inner.RemoveErrorHandler(new EventHandler(OnInnerError));
                Inner.RemoveStatusHandler(new StateChangedHandler2(OnInnerMessage));
                Inner.RemoveClosedHandler(new EventHandler(OnInnerClosed));
                ReleaseCipher();
                _onDisconnected?.Invoke(this, EventArgs.Empty);
            }
            Disposed = true;
        }
        Inner.Dispose();
    }

    /// <summary>
    /// OnReset runs before Cipher is cleared, so a subclass can still reach the old cipher inside
    /// it.
    /// </summary>
    private void ReleaseCipher()
    {
        OnReset();
        Cipher = null;
    }

    /// <summary>
    /// Empty hooks for subclasses to override. OnConnected, OnDataReceived and OnError run before
    /// the matching subscribers are notified.
    /// </summary>
    protected virtual void OnConnected()
    {
    }

    protected virtual void OnReset()
    {
    }

    protected virtual void OnDataReceived()
    {
    }

    protected virtual void OnError()
    {
    }

    protected virtual void OnMessage(byte[] data, int offset, int length)
    {
    }
}
