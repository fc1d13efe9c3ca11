using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Settings of an HTTP proxy tunnel (DigestAuthClient): the proxy, its credentials and the target
/// host, port and HTTP version of the CONNECT request.
/// </summary>
internal sealed class ConnectionSettings
{
    public string ProxyServer;
    public int ProxyPort;
    public string ProxyUsername;
    public string ProxyPassword;
    public string ProxyDomain;
    public string httpHost;
    public int httpPort;
    public string httpVersion = "HTTP/1.1";
}

/// <summary>
/// Proxy authentication schemes, as named in Proxy-Authenticate; Unknown sends no credentials.
/// </summary>
internal static class CustomAuthenticationType
{
    public const string Unknown = "Unknown";
    public const string Basic = "Basic";
    public const string Digest = "Digest";
    public const string NTLM = "NTLM";
}

/// <summary>
/// Failure of the proxy negotiation.
/// </summary>
internal sealed class CryptoException(string message) : Exception(message);

internal static class IpAddressHelper
{
    public static bool IsValidIPv4(string address) => IpAddressUtils.IsValidIPv4(address);

    public static void CloseSocket(ref Socket socket)
    {
        try
        {
            socket?.Close();
        }
        catch
        {
        }
        socket = null;
    }
}

internal static class AddressResolver
{
    public static IPHostEntry ResolveHost(string host) => Dns.GetHostEntry(host);

    /// <summary>
    /// The first IPv4 address of host, or null when it cannot be resolved.
    /// </summary>
    public static IPAddress ResolveAddress(string host)
    {
        try
        {
            return Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
        }
        catch
        {
            return null;
        }
    }
}

/// <summary>
/// Line-based text exchange over a connected socket (HTTP header lines end with CRLF).
/// </summary>
internal sealed class SocketLineClient(Socket socket)
{
    /// <summary>
    /// One line without its line end; null when the connection closed first.
    /// </summary>
    public string ReadLine()
    {
        StringBuilder line = new StringBuilder();
        byte[] one = new byte[1];
        while (socket.Receive(one) == 1)
        {
            if (one[0] == '\n')
            {
                return line.ToString().TrimEnd('\r');
            }
            line.Append((char)one[0]);
        }
        return line.Length > 0 ? line.ToString() : null;
    }

    public void SendFormatted(string format, params object[] args)
    {
        socket.Send(Encoding.ASCII.GetBytes(string.Format(format, args) + "\r\n"));
    }

    public void SendNewLine()
    {
        socket.Send("\r\n"u8.ToArray());
    }

    /// <summary>
    /// Discards what the peer has sent so far (the rest of a response).
    /// </summary>
    public void DrainSocket()
    {
        byte[] buffer = new byte[4096];
        while (socket.Available > 0 && socket.Receive(buffer) > 0)
        {
        }
    }
}

/// <summary>
/// NTLM messages for proxy authentication: the negotiate message and the NTLMv2 authenticate
/// message answering the proxy's challenge, both base64.
/// </summary>
internal static class BlobCipher
{
    private const uint Flags = 0x00088207;
    private static readonly byte[] Signature = "NTLMSSP\0"u8.ToArray();

    public static string CreateMarker()
    {
        byte[] message = new byte[32];
        Signature.CopyTo(message, 0);
        BitConverter.GetBytes(1).CopyTo(message, 8);
        BitConverter.GetBytes(Flags).CopyTo(message, 12);
        return Convert.ToBase64String(message);
    }

    public static string Protect(string user, string password, string domain, string workstation, byte[] clientChallenge, byte[] challengeMessage)
    {
        byte[] serverChallenge = challengeMessage[24..32];
        byte[] targetInfo = challengeMessage.Length >= 48
            ? challengeMessage.AsSpan(BitConverter.ToInt32(challengeMessage, 44), BitConverter.ToUInt16(challengeMessage, 40)).ToArray()
            : [];
        byte[] key = HMACMD5.HashData(Md4(Encoding.Unicode.GetBytes(password)), Encoding.Unicode.GetBytes(user.ToUpperInvariant() + domain));
        byte[] blob = [1, 1, 0, 0, 0, 0, 0, 0, .. BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()), .. clientChallenge, 0, 0, 0, 0, .. targetInfo, 0, 0, 0, 0];
        byte[] ntResponse = [.. HMACMD5.HashData(key, (byte[])[.. serverChallenge, .. blob]), .. blob];
        byte[] lmResponse = [.. HMACMD5.HashData(key, (byte[])[.. serverChallenge, .. clientChallenge]), .. clientChallenge];
        byte[][] fields = [lmResponse, ntResponse, Encoding.Unicode.GetBytes(domain), Encoding.Unicode.GetBytes(user), Encoding.Unicode.GetBytes(workstation), []];
        byte[] message = new byte[64 + fields.Sum(f => f.Length)];
        Signature.CopyTo(message, 0);
        BitConverter.GetBytes(3).CopyTo(message, 8);
        int offset = 64;
        for (int i = 0; i < fields.Length; i++)
        {
            BitConverter.GetBytes((ushort)fields[i].Length).CopyTo(message, 12 + 8 * i);
            BitConverter.GetBytes((ushort)fields[i].Length).CopyTo(message, 14 + 8 * i);
            BitConverter.GetBytes(offset).CopyTo(message, 16 + 8 * i);
            fields[i].CopyTo(message, offset);
            offset += fields[i].Length;
        }
        BitConverter.GetBytes(Flags).CopyTo(message, 60);
        return Convert.ToBase64String(message);
    }

    /// <summary>
    /// MD4 (RFC 1320), which the framework does not offer; NTLM hashes the password with it.
    /// </summary>
    private static byte[] Md4(byte[] input)
    {
        int padded = (input.Length + 8) / 64 * 64 + 64;
        byte[] m = new byte[padded];
        input.CopyTo(m, 0);
        m[input.Length] = 0x80;
        BitConverter.GetBytes((long)input.Length * 8).CopyTo(m, padded - 8);
        uint[] h = [0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476];
        int[][] shifts = [[3, 7, 11, 19], [3, 5, 9, 13], [3, 9, 11, 15]];
        uint[] constants = [0, 0x5A827999, 0x6ED9EBA1];
        for (int block = 0; block < padded; block += 64)
        {
            uint a = h[0], b = h[1], c = h[2], d = h[3];
            for (int step = 0; step < 48; step++)
            {
                int round = step / 16, j = step % 16;
                uint f = round == 0 ? (b & c) | (~b & d) : round == 1 ? (b & c) | (b & d) | (c & d) : b ^ c ^ d;
                int k = round == 0 ? j : round == 1 ? j % 4 * 4 + j / 4 : ((j & 1) << 3) | ((j & 2) << 1) | ((j & 4) >> 1) | ((j & 8) >> 3);
                uint t = BitOperations.RotateLeft(a + f + BitConverter.ToUInt32(m, block + 4 * k) + constants[round], shifts[round][j % 4]);
                (a, b, c, d) = (d, t, b, c);
            }
            h[0] += a;
            h[1] += b;
            h[2] += c;
            h[3] += d;
        }
        return h.SelectMany(BitConverter.GetBytes).ToArray();
    }
}
