using Serilog;

internal sealed partial class SocketCommandClient
{
	/// <summary>
	/// For a server-side request only the challenge certificate is checked with the storage
	/// daemon; no passphrase is created and nothing is revoked.
	/// </summary>
	private bool VerifyRemoteCertificate(ConnectionOptions2 options)
	{
		using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.Unix, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.IP))
		{
			try
			{
				socket.Connect(endPoint);
				SendRequest(socket, BuildVerifyCertificatePacket(options));
				bool verified = IsVerified(ReceiveResponse(socket));
				socket.Disconnect(true);
				return verified;
			}
			catch (System.Exception exception)
			{
				Log.Logger.Error(exception, "VerifyRemoteCertificate - I was unable to verify the certificate.");
				return false;
			}
		}
	}
}
