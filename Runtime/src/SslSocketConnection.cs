/*
 * Wraps a connected Socket in a SecureSocketStream and forwards asynchronous authentication, read
 * and write calls to it, while the static helpers pass certificate file and store operations
 * straight through. The constructor turns on SSL mode only when the transport kind equals
 * TransportKind.SSL. Every Begin and End method checks the disposed flag first. After Dispose,
 * they do nothing, return null, or, for EndRead, return -1 instead of throwing. Match calls by
 * what each one forwards, not by its name: BeginSendText and EndDisconnect start and finish client
 * authentication, BeginDisconnect and EndWrite do the same for server authentication, and EndSend
 * completes a write.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

internal sealed class SslSocketConnection : IDisposable
{
    private readonly Socket sckt;
    /// <summary>
    /// ReleaseResources sets this to null, and the null checks in DescribeConnection and
    /// GetSecurityProtocol cover that state.
    /// </summary>
    private SecureSocketStream isocket;
    private bool disposed;

    public SslSocketConnection(Socket sckt, TransportKind type, bool needCheckRemoteCert = false)
    {
        this.sckt = sckt;
        this.isocket = new SecureSocketStream(sckt, type == TransportKind.SSL, needCheckRemoteCert);
    }

    public string DescribeConnection()
    {
        if (isocket == null)
            return String.Empty;
        // The result reads "Authenticated as <type>", then ", cipher <algorithm> strength <n>"
        // unless the type is exactly "Anonymous", and always ends with the key exchange part.
        string info = "Authenticated as " + isocket.GetAuthenticationInfo().GetAuthenticationType();
        if(isocket.GetAuthenticationInfo().GetAuthenticationType() != "Anonymous")
        {
            info += ", cipher " + isocket.GetAuthenticationInfo().GetCipherAlgorithm() + " strength " + isocket.GetAuthenticationInfo().GetCipherStrength();
        }
        info += ", key exchange " + isocket.GetAuthenticationInfo().GetKeyExchangeAlgorithm() + " strength " + isocket.GetAuthenticationInfo().GetKeyExchangeStrength();
        return info;
    }

    public SslErrorCode GetSecurityProtocol()
    {
        if (isocket != null)
            return isocket.GetAuthenticationInfo().GetProtocol();

        // Reached only after disposal, because the constructor always assigns the stream.
        return SslErrorCode.None;
    }

    public Socket GetSocket()
    {
        return sckt;
    }

    internal void BeginSendText(string str, AsyncCallback asyncCallback, object asyncState)
    {
        if (disposed) 
            return;

        isocket.BeginAuthenticateAsClient(str, asyncCallback, asyncState);
    }

    internal void BeginDisconnect(AsyncCallback asyncCallback, object asyncState)
    {
        if (disposed) 
            return;

        isocket.BeginAuthenticateAsServer(asyncCallback, asyncState);
    }

    internal IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback asyncCallback, object asyncState)
    {
        if (disposed) 
            return null;

        return isocket.BeginWrite(buffer, offset, count, asyncCallback, asyncState);
    }

    internal IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback asyncCallback, object asyncState)
    {
        if (disposed) 
            return null;

        return isocket.BeginRead(buffer, offset, count, asyncCallback, asyncState);
    }

    internal void EndDisconnect(IAsyncResult asyncResult)
    {
        if (disposed) 
            return;

        isocket.EndAuthenticateAsClient(asyncResult);
    }

    internal void EndWrite(IAsyncResult asyncResult)
    {
        if (disposed) 
            return;

        isocket.EndAuthenticateAsServer(asyncResult);
    }

    internal void EndSend(IAsyncResult asyncResult)
    {
        if (disposed) 
            return;

        isocket.EndWrite(asyncResult);
    }

    internal int EndRead(IAsyncResult asyncResult)
    {
        // -1 tells the caller that the connection was already disposed.
        if (disposed) 
            return -1;

        return isocket.EndRead(asyncResult);
    }

    public static void ConfigureCertificate(string certFile)
    {
        SecureSocketStream.CheckCertificateRevocationList(certFile);
    }

    public static X509Certificate2 LoadCertificate(string certFile)
    {
        string v = certFile;
        return SecureSocketStream.GetCertificateFromFile(v);
    }

    public static void InstallCertificate(X509Certificate2 cert)
    {
        SecureSocketStream.AddX509Certificate2ToStore(cert);
    }

    public static bool VerifyCertificate(string storeName, string findValue, string certFile)
    {
        return SecureSocketStream.AddCertificateToStore(storeName, findValue, certFile);
    }

    public static void ExportCertificate(string certname, string certStore)
    {
        SecureSocketStream.AddCertificateToStore(certname, certStore);
    }

    public X509Certificate2 GetCertificate()
    {
        // Unlike the other instance methods, this has no disposed guard, so it must be called
        // before Dispose, while the stream field is still set.
        return isocket.GetRemoteX509Certificate();
    }

    public void Dispose()
    {
        ReleaseResources(true);
    }

    protected void ReleaseResources(bool disposing)
    {
        // The release work runs at most once, and later calls skip straight to setting the flag.
        if (!disposed)
        {
            if (disposing)
            {
                // Any exception from the stream's Dispose is discarded, so the field is still
                // cleared and the connection still ends up marked disposed.
                try
                {
                    if (isocket != null)
                    {
                        isocket.Dispose();
                    }
                }
                catch (Exception)
                {

                }
                isocket = null;
            }
        }
        // Set even when disposing is false, so every later instance call sees the connection as
        // disposed.
        disposed = true;
    }
}
