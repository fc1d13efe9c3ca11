using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Versioning;
using Runtime;

/// <summary>
/// Linux server side of the local IPC endpoint: a Unix socket at the path UnixSocketConnection
/// connects to for the same pipe name. The Windows counterpart is NamedPipeIpcListener.
/// </summary>
[SupportedOSPlatform("linux")]
internal sealed class IpcServerBase : IpcServerBase2
{
    private Socket listener;

    protected override IPCClient AcceptClient()
    {
        if (listener == null)
        {
            string name = GetPipeName();
            string path = Path.Combine(ObfuscatedStrings.GetString(1865640111),
                EnvironmentHelper.ToPlatformPath(BrandingResources.AppResources.RelativeApplicationDataPath),
                name.Substring(name.LastIndexOf('\\') + 1) + "1");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A socket file left by an earlier run would make Bind fail.
            File.Delete(path);
            listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.IP);
            listener.Bind(new UnixDomainSocketEndPoint(path));
            listener.Listen(16);
        }

        Socket client;
        try
        {
            client = listener.Accept();
        }
        catch (Exception ex) when (ex is SocketException or ObjectDisposedException)
        {
            return null;
        }

        if (!IsAlive())
        {
            client.Dispose();
            return null;
        }

        return new IPCClient { safeHandle = client.SafeHandle, stream = new NetworkStream(client, true) };
    }

    protected override void StopListening()
    {
        listener?.Dispose();
    }
}
