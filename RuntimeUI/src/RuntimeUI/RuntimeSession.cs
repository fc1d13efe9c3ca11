using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using BrandingResources;
using Runtime;
using Runtime.Internal.IPC;
using Serilog;

/// <summary>
/// What the service told the desktop UI.
/// </summary>
internal enum SessionEventKind
{
    /// <summary>The supervisors now connected: a List&lt;ConnectedUser&gt; (empty when the link drops).</summary>
    SupervisorsList,

    /// <summary>A supervisor asks for access: the request's payload bytes.</summary>
    RuntimeAccessAuthorizationRequest,

    /// <summary>The service's language changed: the culture name.</summary>
    UpdateLanguage
}

/// <summary>
/// Raised on the session's reader thread.
/// </summary>
internal delegate void UserEventHandler(SessionEventKind eventType, object eventObject);

/// <summary>
/// Desktop side of the service's local pipe (Runtime.Internal.IPC.IPCChannel over IpcServerBase), the
/// Unix domain socket UnixSocketConnection connects to. A frame is IpcFrame's: the message type, the
/// payload length and the payload offset (int32 each, offset 12), then the payload written by
/// ObjectSerializer. The session connects again while the service is away.
/// </summary>
internal sealed class RuntimeSession : IDisposable
{
    private const int HeaderSize = 12;
    private readonly string _socketPath;
    private readonly object _writeLock = new object();
    private volatile bool _disposed;
    private volatile Stream _stream;

    public event UserEventHandler EventAccessor;

    public RuntimeSession(string socketPath = null)
    {
        _socketPath = socketPath ?? DefaultSocketPath;
    }

    public static string DefaultSocketPath => Path.Combine(ObfuscatedStrings.GetString(1865640111),
        AppResources.RelativeApplicationDataPath.Replace('/', Path.DirectorySeparatorChar), "runtime" + AppResources.RuntimeAppName + "1");

    public bool IsConnected => _stream != null;

    /// <summary>Starts connecting and reading; subscribe to EventAccessor first.</summary>
    public void Start()
    {
        new Thread(ReadLoop) { IsBackground = true, Name = "RuntimeSession" }.Start();
    }

    /// <summary>Asks the service to drop the connection of the supervisor with this id.</summary>
    public void CloseRuntimeUIConnection(byte[] connectionId)
    {
        Send(IPCMessageType.CloseRuntimeUIConnection, new RuntimeConnClientInfo { uid = connectionId });
    }

    private void Send(IPCMessageType type, object payload)
    {
        var stream = _stream;
        if (stream == null)
        {
            Log.Warning("{Type} not sent: the service is not connected", type);
            return;
        }
        byte[] body = ObjectSerializer.Serialize(payload, false);
        try
        {
            lock (_writeLock)
            {
                var writer = new BinaryWriter(stream);
                writer.Write((int)type);
                writer.Write(body.Length);
                writer.Write(HeaderSize);
                writer.Write(body);
                writer.Flush();
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
            Log.Warning("{Type} not sent: {Message}", type, e.Message);
        }
    }

    private void ReadLoop()
    {
        while (!_disposed)
        {
            var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                socket.Connect(new UnixSocketEndPoint(_socketPath));
                _stream = new NetworkStream(socket, true);
                Log.Information("Connected to the service at {Path}", _socketPath);
                var reader = new BinaryReader(_stream);
                while (true)
                {
                    var type = (IPCMessageType)reader.ReadInt32();
                    int length = reader.ReadInt32();
                    reader.ReadBytes(reader.ReadInt32() - HeaderSize);
                    byte[] body = reader.ReadBytes(length);
                    if (body.Length < length)
                        break;
                    try
                    {
                        Dispatch(type, body);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Error while handling pipe message {Type}", type);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                if (_stream != null)
                    Log.Information("Service connection closed: {Message}", e.Message);
            }
            finally
            {
                // The old run's supervisors are gone with the link.
                if (_stream != null)
                    EventAccessor?.Invoke(SessionEventKind.SupervisorsList, new List<ConnectedUser>());
                _stream = null;
                socket.Close();
            }
            if (!_disposed)
                Thread.Sleep(1000);
        }
    }

    private void Dispatch(IPCMessageType type, byte[] body)
    {
        switch (type)
        {
            case IPCMessageType.SupervisorsList:
                var users = new List<ConnectedUser>();
                foreach (var info in ObjectSerializer.Deserialize<SupervisorListIPCMsg>(body).list)
                {
                    users.Add(new ConnectedUser
                    {
                        ConnectionID = info.uid,
                        UserName = info.userName,
                        UserAlias = info.machineName,
                        StopInvolontarily = UserStatus.Connected
                    });
                }
                EventAccessor?.Invoke(SessionEventKind.SupervisorsList, users);
                break;

            case IPCMessageType.RuntimeAccessAuthorizationRequest:
                EventAccessor?.Invoke(SessionEventKind.RuntimeAccessAuthorizationRequest, body);
                break;

            case IPCMessageType.UpdateLanguage:
                EventAccessor?.Invoke(SessionEventKind.UpdateLanguage, ObjectSerializer.Deserialize<UpdateLanguageIpcMessage>(body).language);
                break;
        }
    }

    public void Dispose()
    {
        _disposed = true;
        _stream?.Dispose();
    }
}
