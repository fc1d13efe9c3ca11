using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using Runtime.Internal.Server;
using Serilog;

namespace Runtime.Server;

/// <summary>
/// The local connection (LocalWebSocketServer: wss on 5937, /wtw-api) while it is enabled. A
/// client authenticates first with the local connection password (LocalAuthenticateRequest,
/// TextValue); a wrong password gets LocalAuthenticateReply with ResultCode.GenericError and the
/// connection is closed. An authenticated client may ask for the device info
/// (LocalConnectionDeviceInfoRequest).
/// </summary>
internal sealed class RuntimeServer : IDisposable
{
    private readonly AgentController _agent;
    private readonly ServerSettings _settings;
    private readonly ILocalConnectionAuth _auth;
    private readonly ConcurrentDictionary<PacketReceiver, bool> _authenticated = new();
    private LocalWebSocketServer _server;

    public RuntimeServer(AgentController agent, ServerSettings settings, ILocalConnectionAuth auth)
    {
        _agent = agent;
        _settings = settings;
        _auth = auth;
    }

    /// <summary>The certificate and host settings come from the service's container.</summary>
    public bool Start()
    {
        IServiceProvider services = Program.ServiceProvider;
        if (services == null || _settings.Port == 0)
            return false;
        _server = new LocalWebSocketServer(services.GetRequiredService<IKeyStore>(), services.GetRequiredService<IServiceHost>(), OnMessage);
        if (_server.StartListening())
            return true;
        _server.Dispose();
        _server = null;
        return false;
    }

    /// <summary>A local connection is registered while the listener runs with a password set.</summary>
    public bool IsLocalConnectionRegistered() => _server != null && _auth.HasPassword;

    private void OnMessage(object sender, ProtectedBlob message)
    {
        var connection = (PacketReceiver)sender;
        if (message.Header.messageType == RemoteControlMessageType.LocalAuthenticateRequest)
        {
            bool valid = _auth.Verify(PeerSession2.Read<TextValue>(message).Text);
            Log.Information("Local connection from {Client}: {Result}", connection.GetRemoteEndPoint(), valid ? "authenticated" : "wrong password");
            new PeerSession2(connection).SendFrame(RemoteControlMessageType.LocalAuthenticateReply,
                new StatusReport { Code = (int)(valid ? ResultCode.Success : ResultCode.GenericError) });
            if (valid && _authenticated.TryAdd(connection, true))
                connection.AddDisconnectedHandler((_, _) => _authenticated.TryRemove(connection, out _));
            else
                connection.Disconnect();
            return;
        }
        if (!_authenticated.ContainsKey(connection))
        {
            Log.Warning("Local connection from {Client}: {Type} before authentication", connection.GetRemoteEndPoint(), message.Header.messageType);
            connection.Disconnect();
            return;
        }
        if (message.Header.messageType == RemoteControlMessageType.LocalConnectionDeviceInfoRequest)
        {
            new PeerSession2(connection).SendFrame(RemoteControlMessageType.LocalConnectionDeviceInfoReply,
                new StatusReport { Code = (int)ResultCode.Success, Message = $"{Environment.MachineName} {VersionInfo.VersionText}" });
        }
    }

    public void Dispose()
    {
        _server?.Dispose();
        _server = null;
        _authenticated.Clear();
    }
}
