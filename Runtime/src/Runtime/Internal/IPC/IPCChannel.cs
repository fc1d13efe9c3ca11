using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace Runtime.Internal.IPC;

internal delegate void IPCMessageHandler(IPCMessageType type, byte[] payload);

/// <summary>
/// Server end of the service's local pipe: the platform's IPC server
/// (PlatformServiceFactory.CreatePlatformService: IpcServerBase, a Unix socket on Linux;
/// NamedPipeIpcListener on Windows), the same one the container gives as IAgentSession. Its
/// clients are the desktop UI/helper and a second instance started from the command line
/// (ConnectionClientBase); frames are IpcFrame's.
/// </summary>
internal sealed class IPCChannel : IDisposable
{
    private readonly IpcServerBase2 _server = (IpcServerBase2)(Program.ServiceProvider?.GetService<IAgentSession>() ?? PlatformServiceFactory.CreatePlatformService());

    public void SetPipeName(string pipeName) => _server.SetPipeName(pipeName);

    public void SetMessageHandler(IPCMessageHandler handler) => _server.SetMessageHandler((type, payload) =>
    {
        try
        {
            handler(type, payload);
        }
        catch (Exception e)
        {
            Log.Error(e, "Error while handling pipe message {Type}", type);
        }
    });

    public void Start() => _server.Start();

    /// <summary>Writes the message to every connected client; it is dropped when none is connected.</summary>
    public void SendMessage(IPCMessageType type, object payload) => _server.SendMessage(type, payload);

    /// <summary>Writes the message without waiting for it.</summary>
    public void PostMessage(IPCMessageType type, object payload)
    {
        _ = Task.Run(() => SendMessage(type, payload));
    }

    public void Dispose() => _server.Dispose();
}

internal static class IPCChannelFactory
{
    public static IPCChannel Create() => new IPCChannel();
}
