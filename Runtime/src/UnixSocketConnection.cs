using Runtime;
using Runtime.LocalConnection;
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Versioning;

[SupportedOSPlatform("linux")]
internal sealed class UnixSocketConnection : ConnectionClientBase
{
    private bool m_isDisposed;
    /// <summary>
    /// Keeps only the text after the last backslash of pipeName and appends "1". For "a\\b", the
    /// file name is "b1". With no backslash, pos is -1 and the whole name is kept.
    /// </summary>
    public string GetSocketPath()
    {
        Int32 pos = pipeName.LastIndexOf('\\');
        string endpointFilename = pipeName.Substring(pos + 1) + "1";

        string fullpath = Path.Combine(ObfuscatedStrings.GetString(1865640111),
                                            EnvironmentHelper.ToPlatformPath(BrandingResources.AppResources.RelativeApplicationDataPath),
                                            endpointFilename);

        return fullpath;
    }
    public override void Start()
    {
        lock (syncLock)
        {
            // The connect attempt and the stream setup run under syncLock, so two concurrent Start
            // calls do not each create a stream.
            var clientSocket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.IP);
            try
            {
                clientSocket.Connect(new UnixDomainSocketEndPoint(GetSocketPath()));
            }
            catch (Exception)
            {
                RaiseDisconnected();
                return;
            }

            pipeStream = new LinuxNetworkStream(clientSocket, true);
            base.Start();
        }
    }

    protected override void Dispose4(bool disposing)
    {
        // The guard makes repeated dispose calls reach the base only once.
        if (!m_isDisposed)
        {
            m_isDisposed = true;
            base.Dispose4(disposing);
        }
    }
}
