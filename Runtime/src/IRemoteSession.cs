using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// A byte connection (TCP/TLS socket or WebSocket) with add/remove event subscriptions. The event
/// names are the ones the implementations use: the status handler carries received bytes, the
/// error handler is raised after each completed send, and the closed handler on a fault.
/// </summary>
internal interface IRemoteSession : IDisposable
{
    void AddConnectedHandler(EventHandler handler);
    void RemoveConnectedHandler(EventHandler handler);
    void AddDisconnectedHandler(EventHandler handler);
    void RemoveDisconnectedHandler(EventHandler handler);
    void AddDataHandler(AcceptedHandler handler);
    void RemoveDataHandler(AcceptedHandler handler);
    void AddErrorHandler(EventHandler handler);
    void RemoveErrorHandler(EventHandler handler);
    void AddStatusHandler(StateChangedHandler2 handler);
    void RemoveStatusHandler(StateChangedHandler2 handler);
    void AddClosedHandler(EventHandler handler);
    void RemoveClosedHandler(EventHandler handler);

    string GetServerName();
    void SetLabel(string label);
    string GetSessionId();
    SslErrorCode? GetSessionState();
    IPEndPoint GetLocalEndPoint();
    IPEndPoint GetRemoteEndPoint();
    TransportKind GetTransport();
    ConnectionFlags3 GetConfig();
    void ApplyConfig(ConnectionFlags3 config);

    void Connect(IPEndPoint endPoint);
    void Connect(string host, int port);
    void Connect(string host, int port, ConnectionSettings2 settings);
    void Connect(string host, int port, ConnectionSettings2 settings, string proxyHost, int proxyPort, string proxyUser, string proxyPassword);
    void Disconnect();

    /// <summary>
    /// Starts receiving; received bytes arrive through the status handlers.
    /// </summary>
    bool IsReady();
    bool TrySend(byte[] data, int offset = 0, int? count = null);
    void Authenticate(CipherMode2 mode, byte[] key, byte[] iv);

    bool IsSecure() => false;
    X509Certificate2? GetServerCertificate() => null;
    IRemoteSession GetUnderlyingSession() => this;
}

internal delegate void AcceptedHandler(object sender, RemoteSessionEventArgs e);

internal sealed class RemoteSessionEventArgs : EventArgs
{
    public IRemoteSession? Session;
}

/// <summary>
/// Received bytes: Length bytes of Data starting at Offset.
/// </summary>
internal sealed class DataReceivedEventArgs : EventArgs
{
    public byte[] Data = [];
    public int Offset;
    public int Length;
}

[Flags]
internal enum ConnectionFlags3
{
    None = 0,
    NoDelay = 1,
    ContinuousReceive = 2,
    DiscardPackectsOnThresholdReached = 4,
    VerboseLogs = 8,
}

internal enum CipherMode2
{
    None,
    Cbc,
    Gcm,
}
