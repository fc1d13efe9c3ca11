using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Runtime.Internal.Server;
using Serilog;

namespace Runtime.Server;

/// <summary>
/// Listener of the local connection (clients on this machine's networks, authenticated with the
/// local connection password) on the "RuntimeListeningPort" setting. Accepted sockets go to
/// <see cref="ClientAccepted"/>; without a subscriber they are closed.
/// </summary>
internal sealed class RuntimeServer : IDisposable
{
    private readonly AgentController _agent;
    private readonly ServerSettings _settings;
    private readonly ILocalConnectionAuth _auth;
    private TcpListener _listener;

    public event Action<Socket, ILocalConnectionAuth> ClientAccepted;

    public RuntimeServer(AgentController agent, ServerSettings settings, ILocalConnectionAuth auth)
    {
        _agent = agent;
        _settings = settings;
        _auth = auth;
    }

    public bool Start()
    {
        try
        {
            _listener = new TcpListener(IPAddress.Any, _settings.Port);
            _listener.Start();
            _ = Task.Run(AcceptLoop);
            return true;
        }
        catch (SocketException e)
        {
            Log.Error("Local connection listener on port {Port}: {Message}", _settings.Port, e.Message);
            _listener = null;
            return false;
        }
    }

    /// <summary>A local connection is registered while the listener runs with a password set.</summary>
    public bool IsLocalConnectionRegistered() => _listener != null && _auth.HasPassword;

    private async Task AcceptLoop()
    {
        var listener = _listener;
        while (listener != null)
        {
            Socket socket;
            try
            {
                socket = await listener.AcceptSocketAsync();
            }
            catch (Exception)
            {
                return;
            }
            var handler = ClientAccepted;
            if (handler != null)
                handler(socket, _auth);
            else
                socket.Dispose();
        }
    }

    public void Dispose()
    {
        _listener?.Stop();
        _listener = null;
    }
}
