using System.Net.Sockets;
using System.Runtime.Versioning;

namespace Runtime
{
    [SupportedOSPlatform("linux")]
    public class LinuxNetworkStream : NetworkStream
    {
        public LinuxNetworkStream(Socket socket, bool ownsSocket) : base(socket, ownsSocket)
        {
        }

        /// <summary>
        /// Shutdown comes before Close so the peer sees an orderly end of stream.
        /// </summary>
        public override void Close()
        {
            try
            {
                if (Socket.Connected)
                    Socket.Shutdown(SocketShutdown.Both);
                Socket.Close();
                base.Close();
            }
            // Suppress an expected exception: Writing to a closed Unix socket will throw an exception.
            catch { }
        }
    }
}
