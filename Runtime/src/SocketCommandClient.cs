/*
 * Talks to a local storage utility over a Unix domain socket using small XML packets. Each public
 * operation opens its own socket, sends one or more packets from the Build methods and reads each
 * reply with ReceiveResponse. Each reply is then classified by looking for an element under its
 * root. Requests go out as ASCII and replies are read as UTF-8. Outcomes are mostly only logged,
 * and every socket is disconnected in a finally block and disposed by using.
 */
using Serilog;

internal sealed partial class SocketCommandClient
{
	/// <summary>
	/// Fixed endpoint shared by every operation; it is set once in the constructor, and each call
	/// connects a new socket to it.
	/// </summary>
	private System.Net.Sockets.UnixDomainSocketEndPoint endPoint;

	public SocketCommandClient()
	{
		endPoint = new System.Net.Sockets.UnixDomainSocketEndPoint("/var/run/nda/runtime.sock");
	}

	/// <summary>
	/// Sends an EstablishStorage packet and then a RevokeCertificate packet, both carrying data,
	/// over one connection. The second step runs whatever the first reply says. A reply counts as
	/// success when its root has a Verified child or a DataResponse child whose text is exactly OK.
	/// Any exception, including malformed XML in a reply, is logged and swallowed, so the caller
	/// gets no sign of failure.
	/// </summary>
	public void SendXmlCommand(string data)
	{
		string response = default(string);
		using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.Unix, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.IP))
		{
			try
			{
				Log.Logger.Information("CreateStorageCertificate - Run 1");
				socket.Connect(endPoint);
				SendRequest(socket, BuildEstablishStoragePacket(data));
				response = ReceiveResponse(socket);
				if (IsVerified(response))
				{
					Log.Logger.Information("CreateStorageCertificate - VERIFIED");
				}
				else
				{
					if (HasDataResponse(response, "OK"))
					{
						Log.Logger.Information("CreateStorageCertificate - VERIFIED (OK)");
					}
					else
					{
						Log.Logger.Error("CreateStorageCertificate - VERIFICATION FAILED");
					}
				}
				SendRequest(socket, BuildStorageCommandPacket(data));
				response = ReceiveResponse(socket);
				if (IsVerified(response))
				{
					Log.Logger.Information("CreateStorageCertificate - VERIFIED");
				}
				else if (HasDataResponse(response, "OK"))
				{
					Log.Logger.Information("CreateStorageCertificate - VERIFIED (OK)");
				}
				else
				{
					Log.Logger.Error("CreateStorageCertificate - VERIFICATION FAILED");
				}
			}
			catch (System.Exception exception)
			{
				Log.Logger.Error(exception, "CreateStorageCertificate - I was unable to create a storage certificate.");
			}
			finally
			{
				if (socket.Connected)
				{
					socket.Disconnect(true);
				}
			}
		}
	}

	/// <summary>
	/// Sends a single regenerate-certificate packet and checks the reply for a
	/// RegenerateCertificate element under its root. Unlike the other operations, a failure is
	/// logged and then surfaced to the caller as a SecException.
	/// </summary>
	public void QueryStatus()
	{
		string response = default(string);
		using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.Unix, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.IP))
		{
			try
			{
				Log.Logger.Information("RegenerateLuksCertificate - Run 1");
				socket.Connect(endPoint);
				SendRequest(socket, BuildRegenerateCertificatePacket());
				response = ReceiveResponse(socket);
				if (IsRegenerated(response))
				{
					Log.Logger.Information("RegenerateLuksCertificate - VERIFIED");
				}
				else
				{
					Log.Logger.Error("RegenerateLuksCertificate - VERIFICATION FAILED");
				}
			}
			catch
			{
				Log.Logger.Error("RegenerateLuksCertificate - I was unable to regenerate storage certificate.");
				throw new SecException("Method not implemented.");
			}
			finally
			{
				if (socket.Connected)
				{
					socket.Disconnect(true);
				}
			}
		}
	}

	public void Reserved()
	{
	}

	/// <summary>
	/// A Transport of zero selects the local path over the socket; any other value goes to
	/// VerifyRemoteCertificate.
	/// </summary>
	public bool VerifyCertificate(ConnectionOptions2 options)
	{
		if (options.Transport != 0)
		{
			return VerifyRemoteCertificate(options);
		}
		return VerifyLocalCertificate(options);
	}

	/// <summary>
	/// Runs three exchanges on one connection in a fixed order: passphrase creation, public key
	/// verification, then revocation of the certificate for options.Host. Each reply is only
	/// logged, so the method returns true once all three round trips finish, even if some were not
	/// verified. It returns false only when an exception is thrown, such as a failed connect, a
	/// short send or an unparsable reply.
	/// </summary>
	private bool VerifyLocalCertificate(ConnectionOptions2 options)
	{
		using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.Unix, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.IP))
		{
			try
			{
				Log.Logger.Information("CreateLuksCertificates - Run 1");
				socket.Connect(endPoint);
				SendRequest(socket, BuildPassphrasePacket(options));
				if (IsVerified(ReceiveResponse(socket)))
				{
					Log.Logger.Information("CreateLuksCertificates - Passphrase certificate verified");
				}
				else
				{
					Log.Logger.Error("CreateLuksCertificates - Passphrase certificate verification failed");
				}
				SendRequest(socket, BuildVerifyCertificatePacket(options));
				if (IsVerified(ReceiveResponse(socket)))
				{
					Log.Logger.Information("CreateLuksCertificates - Challenge certificate verified");
				}
				else
				{
					Log.Logger.Error("CreateLuksCertificates - Challenge certificate verification failed");
				}
				SendRequest(socket, BuildRevokeCertificatePacket(options.Host));
				if (IsVerified(ReceiveResponse(socket)))
				{
					Log.Logger.Information("CreateLuksCertificates - Revoke old certificate succeeded");
				}
				else
				{
					Log.Logger.Error("CreateLuksCertificates - Revoke old certificate failed");
				}
				Log.Logger.Information("CreateLuksCertificates - Disconnecting from Storage Utility after certificate creation.");
				// Disconnecting here leaves the finally block with a socket that is no longer
				// connected, so it skips its own disconnect.
				socket.Disconnect(true);
				return true;
			}
			catch (System.Exception exception)
			{
				Log.Logger.Error(exception, "CreateLuksCertificate - I was unable to create a new luks certificate.");
			}
			finally
			{
				if (socket.Connected)
				{
					socket.Disconnect(true);
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Socket.Send may report fewer bytes than it was given. A short send is treated as an error,
	/// and the IOException reaches the calling operation's catch block.
	/// </summary>
	private void SendRequest(System.Net.Sockets.Socket socket, string request)
	{
		byte[] bytes = EncodeRequest(request);
		int num = socket.Send(bytes);
		if (num != bytes.Length)
		{
			throw new System.IO.IOException("Mismatch while sending request.");
		}
	}

	private byte[] EncodeRequest(string request)
	{
		// ASCII turns any character outside 0-127 into '?', so non-ASCII text in data or Host does
		// not reach the peer unchanged.
		System.Text.Encoding encoding = System.Text.Encoding.ASCII;
		byte[] result = encoding.GetBytes(request);
		return result;
	}

	/// <summary>
	/// Reads the reply in chunks of up to 128 bytes, appending each to received, and stops as soon
	/// as no more bytes are waiting. For example, a 300-byte reply already buffered is read as 128,
	/// 128 and 44 bytes, then decoded as one string. Receive blocks until data arrives, so a peer
	/// that never answers stalls the caller.
	/// </summary>
	private string ReceiveResponse(System.Net.Sockets.Socket socket)
	{
		byte[] received = new byte[0];
		byte[] buffer = new byte[128];
		do
		{
			int num = socket.Receive(buffer, buffer.Length, System.Net.Sockets.SocketFlags.None);
			int num2 = received.Length;
			// Growing the array by exactly num keeps received free of unused buffer bytes; a
			// Receive returning 0 leaves it unchanged.
			System.Array.Resize(ref received, received.Length + num);
			System.Buffer.BlockCopy(buffer, 0, received, num2, num);
		}
		while (socket.Available > 0);
		return DecodeResponse(received);
	}

	private string DecodeResponse(byte[] bytes)
	{
		char[] chars = new char[bytes.Length];
		System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
		decoder.GetChars(bytes, 0, bytes.Length, chars, 0);
		return new string(chars);
	}

	/// <summary>
	/// Every builder shares this setup: no XML declaration, four-space indentation, and a
	/// RuntimePacket root with version 1.0. Each WriteEndElement closes the innermost open element,
	/// so their count must match the nesting. Flush moves the buffered text into the StringBuilder
	/// before it is read, since the writer is never closed.
	/// </summary>
	private string BuildRegenerateCertificatePacket()
	{
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Indent = true;
		settings.IndentChars = "    ";
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringBuilder, settings);
		xmlWriter.WriteStartElement("RuntimePacket");
		xmlWriter.WriteAttributeString("version", "1.0");
		xmlWriter.WriteStartElement("version");
		xmlWriter.WriteAttributeString("version", "regenerate-certificate");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Builds Command/Aes256/Certificates with nested Passphrase and Challenge elements from the
	/// options. For example, Host "db1", Timeout 30, Security 0 and Port 22 give Aes256 data="db1",
	/// Certificates create="true", Passphrase create="false" and Challenge data="22". The operation
	/// attribute is always "false".
	/// </summary>
	private string BuildPassphrasePacket(ConnectionOptions2 options)
	{
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Indent = true;
		settings.IndentChars = "    ";
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringBuilder, settings);
		xmlWriter.WriteStartElement("RuntimePacket");
		xmlWriter.WriteAttributeString("version", "1.0");
		xmlWriter.WriteStartElement("Command");
		xmlWriter.WriteStartElement("Aes256");
		xmlWriter.WriteAttributeString("data", options.Host);
		xmlWriter.WriteAttributeString("operation", "false");
		xmlWriter.WriteStartElement("Certificates");
		xmlWriter.WriteAttributeString("create", options.Timeout != 0 ? "true" : "false");
		xmlWriter.WriteStartElement("Passphrase");
		xmlWriter.WriteAttributeString("create", options.Security != 0 ? "true" : "false");
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("Challenge");
		xmlWriter.WriteAttributeString("data", options.Port.ToString());
		xmlWriter.WriteEndElement();
		// These four calls close Certificates, Aes256, Command and RuntimePacket, in that order.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Nests a PublicKey element under VerifyCertificate/Aes256 and fills its attributes from the
	/// options. Length comes from ReadBufferSize, exponent from WriteBufferSize, oaep from the
	/// lowercased text of ParityMode, strength from StopBitCount, and keyType from
	/// GetKeyTypeName(Codec).
	/// </summary>
	private string BuildVerifyCertificatePacket(ConnectionOptions2 options)
	{
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Indent = true;
		settings.IndentChars = "    ";
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringBuilder, settings);
		xmlWriter.WriteStartElement("RuntimePacket");
		xmlWriter.WriteAttributeString("version", "1.0");
		xmlWriter.WriteStartElement("VerifyCertificate");
		xmlWriter.WriteStartElement("Aes256");
		xmlWriter.WriteAttributeString("data", options.Host);
		xmlWriter.WriteStartElement("PublicKey");
		xmlWriter.WriteAttributeString("length", options.ReadBufferSize.ToString());
		xmlWriter.WriteAttributeString("exponent", options.WriteBufferSize.ToString());
		xmlWriter.WriteAttributeString("oaep", options.ParityMode.ToString().ToLower());
		xmlWriter.WriteAttributeString("strength", options.StopBitCount.ToString());
		xmlWriter.WriteAttributeString("keyType", GetKeyTypeName(options.Codec));
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes a RevokeCertificate element, so for the same data its output is identical to that of
	/// BuildRevokeCertificatePacket.
	/// </summary>
	private string BuildStorageCommandPacket(string data)
	{
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Indent = true;
		settings.IndentChars = "    ";
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringBuilder, settings);
		xmlWriter.WriteStartElement("RuntimePacket");
		xmlWriter.WriteAttributeString("version", "1.0");
		xmlWriter.WriteStartElement("RevokeCertificate");
		xmlWriter.WriteStartElement("Aes256");
		xmlWriter.WriteAttributeString("data", data);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		return stringBuilder.ToString();
	}

	private string BuildRevokeCertificatePacket(string data)
	{
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Indent = true;
		settings.IndentChars = "    ";
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringBuilder, settings);
		xmlWriter.WriteStartElement("RuntimePacket");
		xmlWriter.WriteAttributeString("version", "1.0");
		xmlWriter.WriteStartElement("RevokeCertificate");
		xmlWriter.WriteStartElement("Aes256");
		xmlWriter.WriteAttributeString("data", data);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Opens the SendXmlCommand exchange with an EstablishStorage/Aes256 element carrying data.
	/// </summary>
	private string BuildEstablishStoragePacket(string data)
	{
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Indent = true;
		settings.IndentChars = "    ";
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringBuilder, settings);
		xmlWriter.WriteStartElement("RuntimePacket");
		xmlWriter.WriteAttributeString("version", "1.0");
		xmlWriter.WriteStartElement("EstablishStorage");
		xmlWriter.WriteStartElement("Aes256");
		xmlWriter.WriteAttributeString("data", data);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		return stringBuilder.ToString();
	}

	/// <summary>
	/// LoadXml throws XmlException on an empty or malformed reply, and the exception propagates to
	/// the calling operation. Only a Verified element directly under the root counts; one nested
	/// deeper is not found.
	/// </summary>
	private bool IsVerified(string response)
	{
		System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
		xmlDocument.LoadXml(response);
		System.Xml.XmlNode xmlNode = xmlDocument?.DocumentElement?.SelectSingleNode("Verified");
		bool result = xmlNode != null;
		return result;
	}

	private bool IsRegenerated(string response)
	{
		System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
		xmlDocument.LoadXml(response);
		System.Xml.XmlNode xmlNode = xmlDocument?.DocumentElement?.SelectSingleNode("RegenerateCertificate");
		bool result = xmlNode != null;
		return result;
	}

	/// <summary>
	/// A missing DataResponse element makes the left side null, so the comparison is false. The
	/// match is exact and case-sensitive.
	/// </summary>
	private bool HasDataResponse(string response, string expected)
	{
		System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
		xmlDocument.LoadXml(response);
		System.Xml.XmlNode xmlNode = xmlDocument?.DocumentElement?.SelectSingleNode("DataResponse");
		bool result = xmlNode?.InnerText == expected;
		return result;
	}

	/// <summary>
	/// Dsa maps to DSA and ECDsa to ECDsa; any other value, including one not named in the enum,
	/// falls through to RSA.
	/// </summary>
	private string GetKeyTypeName(CertificateType type)
	{
		switch (type)
		{
		default:
			return "RSA";
		case CertificateType.Dsa:
			return "DSA";
		case CertificateType.ECDsa:
			return "ECDsa";
		}
	}
}
