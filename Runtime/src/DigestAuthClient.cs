using Serilog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class DigestAuthClient
{
    #region Construction and Destruction

    public DigestAuthClient(ConnectionSettings _config)
    {
        config = _config;
    }

    #endregion

    #region Private Methods and Functions

    public static string EncodeBase64(string plainText)
    {
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        return Convert.ToBase64String(plainTextBytes);
    }

    static bool TryParseInt(string value, out int result)
    {
        try
        {
            result = int.Parse(value);
            return true;
        }
        catch
        {
            result = 0;
            return false;
        }
    }
    static int ParseCode(string infoline)
    {
        Match match = Regex.Match(infoline, @"^(?:HTTP/\S+\s+)?(\d+)");
        if (match.Success)
        {
            int res;
            if (TryParseInt(match.Groups[1].Value, out res))
                return res;
        }
        throw new CryptoException("Response message is incorrect format: " + infoline);
    }

    static int GetResponeCode(SocketLineClient http)
    {
        var header = http.ReadLine();
        if (header == null)
        {
            throw new CryptoException("Response message from proxy host is empty!");
        }
        return ParseCode(header);

    }

    static bool IsValidCodePoint(string line)
    {
        foreach (char c in line)
        {
            if (!char.IsControl(c) && !char.IsWhiteSpace(c))
            {
                return true;
            }
        }
        return false;
    }

    static void GetResonseHeader(SocketLineClient http, List<string> authentication, out string negotiate, out Dictionary<string, string> authentications)
    {
        while (true)
        {
            var line = http.ReadLine();
            if (line == null || !IsValidCodePoint(line))
            {
                break;
            }

            if (line.StartsWith("Proxy-Authenticate:", StringComparison.OrdinalIgnoreCase))
            {
                line = line.Substring(20);

                foreach (var scheme in authentication)
                {
                    if (line.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                    {
                        negotiate = scheme;

                        if (scheme.Length + 1 < line.Length)
                        {
                            line = line.Substring(scheme.Length + 1);
                        }
                        else
                        {
                            line = string.Empty;
                        }

                        authentications = wrapHeader(line);
                        authentication.Remove(scheme);
                        http.DrainSocket();
                        return;
                    }
                }
            }

        }


        throw new CryptoException("Response message header not found Proxy-Authenticate.");
    }

    static string Parse(Match reghex, ref string line)
    {
        var output = reghex.Groups[1].Value;
        line = line.Substring(reghex.Index + reghex.Length);
        return output;

    }

    static Dictionary<string, string> wrapHeader(string workingoutputline)
    {
        var auth = new Dictionary<string, string>();

        while (true)
        {
            Match reghex = Regex.Match(workingoutputline, @"(\w+)\s*=\s*");
            if (!reghex.Success)
                break;
            string Key = Parse(reghex, ref workingoutputline);

            if (workingoutputline.Length == 0)
                break;
            if (workingoutputline[0] == '"')
                reghex = Regex.Match(workingoutputline, "\"(.+?)\"");
            else
                reghex = Regex.Match(workingoutputline, @"(.+?)(,|$)");

            if (!reghex.Success)
                break;

            var Value = Parse(reghex, ref workingoutputline);
            auth.Add(Key,Value);
        }


        return auth;
    }

    void WriteAppHeader(SocketLineClient http)
    {
        http.SendFormatted("CONNECT {0}:{1} {2}", config.httpHost, config.httpPort, config.httpVersion);
        http.SendFormatted("Host: {0}", config.httpHost);
        http.SendFormatted("Connection: Keep-Alive");
    }

    private string GetHeaderValue(string key)
    {
        if (!ResponseHeaderAuthentications.ContainsKey(key))
        {
            return null;
        }
        return ResponseHeaderAuthentications[key];
    }

    private static string ComputeMd5Hex(string input)
    {
        MD5 md5 = MD5.Create();
        byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString(ObfuscatedStrings.GetString(1865671237)));
        }
        return builder.ToString();
    }

    private void WriteDigestHeader(SocketLineClient http)
    {
        byte[] cnonceBytes = RandomNumberGenerator.GetBytes(8);
        string cnonce = Convert.ToBase64String(cnonceBytes);
        string realm = GetHeaderValue(ObfuscatedStrings.GetString(1865671260));
        string nonce = GetHeaderValue(ObfuscatedStrings.GetString(1865671208));
        string algorithm = GetHeaderValue(ObfuscatedStrings.GetString(1865671204));
        string opaque = GetHeaderValue(ObfuscatedStrings.GetString(1865671220));
        if (opaque != null)
        {
            opaque = ObfuscatedStrings.GetString(1865671175) + opaque + ObfuscatedStrings.GetString(1865671190);
        }
        else
        {
            opaque = string.Empty;
        }
        string text = config.ProxyUsername + ":" + realm + ":" + config.ProxyPassword;
        string ha1 = ComputeMd5Hex(text);
        if (algorithm != null && algorithm == ObfuscatedStrings.GetString(1865671406))
        {
            ha1 = ComputeMd5Hex(ha1 + ":" + nonce + ":" + cnonce);
        }
        string uri = config.httpHost + ":" + config.httpPort.ToString();
        text = ObfuscatedStrings.GetString(1865671423) + uri;
        string ha2 = ComputeMd5Hex(text);
        text = ha1 + ":" + nonce + ObfuscatedStrings.GetString(1865671368) + cnonce + ObfuscatedStrings.GetString(1865671391) + ha2;
        string response = ComputeMd5Hex(text);
        http.SendFormatted(ObfuscatedStrings.GetString(1865671338), config.ProxyUsername, realm, nonce, uri, ObfuscatedStrings.GetString(1865671458), ObfuscatedStrings.GetString(1865671487), cnonce, response, opaque);
    }

    private static void WriteNTLMNegotiateHeader(SocketLineClient http)
    {
        string negotiateMessage = BlobCipher.CreateMarker();
        http.SendFormatted("Proxy-Authorization: NTLM {0}", negotiateMessage);
        http.SendNewLine();
    }

    private void WriteNTLMAuthenticateHeader(SocketLineClient http, string challenge)
    {
        WriteAppHeader(http);
        byte[] clientChallenge = RandomNumberGenerator.GetBytes(8);
        if (config.ProxyDomain == null)
        {
            config.ProxyDomain = string.Empty;
        }
        string base64string = BlobCipher.Protect(config.ProxyUsername, config.ProxyPassword, config.ProxyDomain, string.Empty, clientChallenge, Convert.FromBase64String(challenge));
        http.SendFormatted("Proxy-Authorization: NTLM {0}", base64string);
    }

    private static string GetNTLMChallenge(SocketLineClient http)
    {
        while (true)
        {
            var line = http.ReadLine();
            if (line == null)
            {
                break;
            }

            Match match = Regex.Match(line, ObfuscatedStrings.GetString(1865671660));
            if (!match.Success)
            {
                continue;
            }

            var ntlmChallenge = match.Groups[1].Value;

            http.DrainSocket();

            return ntlmChallenge;
        }

        throw new CryptoException("Response message does not contain NTLM Proxy-Authenticate!");
    }

    static private void poke(Socket soc, System.Net.IPEndPoint iep, int poketimeout)
    {
        TcpConnector helper = new TcpConnector(soc, iep, poketimeout);
        helper.Connect();
    }
    #endregion

    private bool Negotiate(ref Socket soc)
    {
        SocketLineClient http = new SocketLineClient(soc);
        var authentication = new List<string>(AuthenticationSchemes);
        string auth = authentication[0];
        authentication.Remove(auth);
        while (true)
        {
            Log.Logger.Information("Auth scheme: " + auth);
            int parseStatusCode;
            try
            {
                WriteAppHeader(http);
                System.Threading.Thread.Sleep(50);
                WriteHTTPConnectHeader(http, auth);
                http.SendNewLine();
                parseStatusCode = GetResponeCode(http);
            }
            catch
            {
                Log.Logger.Warning("Cannot reconect to port");
                IpAddressHelper.CloseSocket(ref soc);
                soc = new System.Net.Sockets.Socket(host_iep.AddressFamily, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                http = new SocketLineClient(soc);
                poke(soc, host_iep, 2000);
                WriteAppHeader(http);
                System.Threading.Thread.Sleep(50);
                WriteHTTPConnectHeader(http, auth);
                http.SendNewLine();
                parseStatusCode = GetResponeCode(http);
            }

            Log.Logger.Information("Code : " + parseStatusCode.ToString());
            switch (parseStatusCode)
            {
                case 200:
                    {
                        // The rest of the proxy's reply (header end) must not reach the tunnel.
                        http.DrainSocket();
                        return true;
                    }
                case 404:
                    {
                        return false;
                    }
                case 503:
                    {
                        return false;
                    }
                case 407:
                    break;
            }

            GetResonseHeader(http, authentication, out auth, out this.ResponseHeaderAuthentications);
        }
    }

    void WriteNTMLHeader(SocketLineClient http)
    {
        WriteNTLMNegotiateHeader(http);
        string challenge = GetNTLMChallenge(http);
        WriteNTLMAuthenticateHeader(http, challenge);
    }

    void WriteHTTPConnectHeader(SocketLineClient http, string negotiate)
    {
        switch (negotiate)
        {
            case CustomAuthenticationType.Unknown:
                break;
            case CustomAuthenticationType.Basic:
                {
                    var credentials = config.ProxyUsername + ":" + config.ProxyPassword;
                    credentials = EncodeBase64(credentials);
                    http.SendFormatted("Proxy-Authorization: Basic {0}", credentials);
                    break;
                }
            case CustomAuthenticationType.Digest:
                {
                    WriteDigestHeader(http);
                    break;
                }
            case CustomAuthenticationType.NTLM:
                {
                    WriteNTMLHeader(http);
                    break;
                }
            default:
                throw new CryptoException(ObfuscatedStrings.GetString(1865671581) + negotiate);
        }
    }

    public Socket Connect()
    {
        System.Net.IPAddress ip;
        System.Net.IPHostEntry IPHost;
        if (IpAddressHelper.IsValidIPv4(config.ProxyServer))
        {
            try
            {
                ip = System.Net.IPAddress.Parse(config.ProxyServer);
            }
            catch
            {
                throw new CryptoException("Cannot parse proxy server address from app.cfg: " + config.ProxyServer);
            }
            return Connect(ip);
        }
        else
        {
            IPHost = AddressResolver.ResolveHost(config.ProxyServer);
            return IPHost.AddressList.Length > 0 ? Connect(IPHost.AddressList[0]) : throw new CryptoException("Cannot resolve :" + config.ProxyServer);
        }
    }
    private System.Net.Sockets.Socket Connect(System.Net.IPAddress ip)
    {
        host_iep = new System.Net.IPEndPoint(ip, config.ProxyPort);
        System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(host_iep.AddressFamily, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
        poke(socket, host_iep, 4000);
        if (socket.Connected&& this.Negotiate(ref socket))
        {
            return socket;
        }
        return null;
    }

    #region Fields

    private ConnectionSettings config;

    private Dictionary<string, string> ResponseHeaderAuthentications;

    System.Net.IPEndPoint host_iep;

    private static readonly List<string> AuthenticationSchemes = new List<string>() { CustomAuthenticationType.Unknown, CustomAuthenticationType.NTLM, CustomAuthenticationType.Basic, CustomAuthenticationType.Digest };

    #endregion
}
