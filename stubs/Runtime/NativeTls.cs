// STAND-IN for the native TLS library that SecureSocketStream drives (outside code, not in the tree).
// It keeps the library's memory-buffer API: encrypted bytes read from the socket are fed in with
// FlushRead, bytes to send are taken with GetEncryptedData. Inside, the framework's SslStream runs
// over an in-memory transport. As the original handshake does, untrusted, expired, revoked or
// mismatched peer certificates are reported in the status but do not stop the handshake.
using System.Collections.Concurrent;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal static class NativeTls
{
    internal enum CertificateKind
    {
        Default,
        Legacy,
    }

    internal struct SslDataResult
    {
        public byte[] Data;
        public SslErrorCode Status;
    }

    private static readonly ConcurrentDictionary<nint, TlsSession> Sessions = new();
    private static long nextHandle;
    private static string trustStore;
    private static X509Certificate2 serverCertificate;

    public static nint CreateStream(bool server)
    {
        nint handle = (nint)Interlocked.Increment(ref nextHandle);
        Sessions[handle] = new TlsSession(server);
        return handle;
    }

    public static void CloseStream(nint handle)
    {
        if (Sessions.TryRemove(handle, out TlsSession session))
        {
            session.Dispose();
        }
    }

    /// <summary>
    /// A PEM file of trusted root certificates, used besides the system roots.
    /// </summary>
    public static void SetTrustStore(string path)
    {
        trustStore = path;
    }

    public static X509Certificate2 GenerateServerCertificate(string subjectName, CertificateKind kind)
    {
        string subject = subjectName.Contains('=') ? subjectName : "CN=" + subjectName;
        CertificateRequest request;
        if (kind == CertificateKind.Legacy)
        {
            request = new CertificateRequest(subject, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
        else
        {
            request = new CertificateRequest(subject, ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
        }
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }

    public static void SetServerCertificate(X509Certificate2 certificate)
    {
        serverCertificate = certificate;
    }

    public static bool GenerateAndStoreServerCertificate(string subjectName, string certificatePath, string password)
    {
        try
        {
            X509Certificate2 certificate = GenerateServerCertificate(subjectName, CertificateKind.Default);
            File.WriteAllBytes(certificatePath, certificate.Export(X509ContentType.Pfx, password));
            serverCertificate = certificate;
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// A PKCS#12 file and its password, or a PEM certificate file and its PEM key file.
    /// </summary>
    public static void SetStoredServerCertificate(string certificatePath, string password)
    {
        serverCertificate = File.Exists(password)
            ? X509CertificateLoader.LoadPkcs12(X509Certificate2.CreateFromPemFile(certificatePath, password).Export(X509ContentType.Pfx), null)
            : X509CertificateLoader.LoadPkcs12FromFile(certificatePath, password);
    }

    public static void StartHandshake(nint handle, string targetHost)
    {
        TlsSession session = Sessions[handle];
        session.Start(targetHost);
        session.WaitIdle();
    }

    public static SslErrorCode ContinueHandshake(nint handle)
    {
        return Sessions[handle].HandshakeStatus();
    }

    /// <summary>
    /// The first call starts the server side; each call reports where the handshake stands.
    /// </summary>
    public static SslErrorCode ContinueServerHandshake(nint handle)
    {
        TlsSession session = Sessions[handle];
        session.Start(null);
        return session.HandshakeStatus();
    }

    public static void FlushRead(nint handle, byte[] buffer, int offset, int count)
    {
        Sessions[handle].Transport.Feed(buffer, offset, count);
    }

    public static SslDataResult GetEncryptedData(nint handle)
    {
        return new SslDataResult { Data = Sessions[handle].Transport.TakeOutput(), Status = SslErrorCode.Success };
    }

    public static SslDataResult GetDecryptedData(nint handle)
    {
        return Sessions[handle].ReadDecrypted();
    }

    public static SslErrorCode WriteData(nint handle, byte[] buffer, int offset, int count)
    {
        return Sessions[handle].Write(buffer, offset, count);
    }

    public static string GetErrorMessage(nint handle)
    {
        return Sessions.TryGetValue(handle, out TlsSession session) ? session.Error?.Message ?? string.Empty : string.Empty;
    }

    public static SecureSocketStream.ErrorInfo GetHandshakeResult(nint handle)
    {
        TlsSession session = Sessions[handle];
        SecureSocketStream.ErrorInfo info = new SecureSocketStream.ErrorInfo();
        info.SetStatus(session.CertificateStatus);
        info.SetMessage(session.Ssl.SslProtocol.ToString());
        info.SetDetail(session.Ssl.NegotiatedCipherSuite.ToString());
        return info;
    }

    public static X509Certificate2 GetPeerCertificate(nint handle)
    {
        return Sessions[handle].Ssl.RemoteCertificate as X509Certificate2;
    }

    private static SslErrorCode CheckCertificate(X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        if (certificate == null)
        {
            return SslErrorCode.CertificateUntrusted;
        }
        if ((errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
        {
            return SslErrorCode.CertificateNameMismatch;
        }
        if ((errors & SslPolicyErrors.RemoteCertificateChainErrors) == 0)
        {
            return SslErrorCode.Success;
        }
        if (trustStore != null && File.Exists(trustStore))
        {
            using X509Chain custom = new X509Chain();
            custom.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            custom.ChainPolicy.CustomTrustStore.ImportFromPemFile(trustStore);
            custom.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            if (custom.Build(X509CertificateLoader.LoadCertificate(certificate.GetRawCertData())))
            {
                return SslErrorCode.Success;
            }
        }
        foreach (X509ChainStatus status in chain?.ChainStatus ?? [])
        {
            if ((status.Status & X509ChainStatusFlags.NotTimeValid) != 0)
            {
                return SslErrorCode.CertificateExpired;
            }
            if ((status.Status & X509ChainStatusFlags.Revoked) != 0)
            {
                return SslErrorCode.CertificateRevoked;
            }
        }
        return SslErrorCode.CertificateUntrusted;
    }

    private sealed class TlsSession : IDisposable
    {
        private readonly bool server;
        private readonly List<byte> decrypted = new();
        private Task handshake;
        private Task reader;
        public readonly MemoryTransport Transport = new();
        public readonly SslStream Ssl;
        public SslErrorCode CertificateStatus = SslErrorCode.Success;
        public Exception Error;

        public TlsSession(bool server)
        {
            this.server = server;
            Ssl = new SslStream(Transport, false, (sender, certificate, chain, errors) =>
            {
                CertificateStatus = server && certificate == null ? SslErrorCode.Success : CheckCertificate(certificate, chain, errors);
                return true;
            });
        }

        public void Start(string targetHost)
        {
            lock (Transport.Sync)
            {
                if (handshake != null)
                {
                    return;
                }
                handshake = server
                    ? Task.Run(() => Ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = serverCertificate }))
                    : Task.Run(() => Ssl.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = targetHost }));
                handshake.ContinueWith(_ => Transport.Pulse());
            }
        }

        /// <summary>
        /// Waits until the handshake ended or needs more bytes from the peer.
        /// </summary>
        public SslErrorCode HandshakeStatus()
        {
            WaitIdle();
            if (!handshake.IsCompleted)
            {
                return SslErrorCode.WantRead;
            }
            if (handshake.IsFaulted)
            {
                Error = handshake.Exception.GetBaseException();
                return SslErrorCode.InternalError;
            }
            return CertificateStatus;
        }

        public void WaitIdle()
        {
            Transport.WaitIdle(() => handshake.IsCompleted && (reader == null || reader.IsCompleted));
        }

        public SslDataResult ReadDecrypted()
        {
            lock (Transport.Sync)
            {
                reader ??= Task.Run(ReadLoop);
            }
            WaitIdle();
            lock (Transport.Sync)
            {
                if (decrypted.Count > 0)
                {
                    byte[] data = decrypted.ToArray();
                    decrypted.Clear();
                    return new SslDataResult { Data = data, Status = SslErrorCode.Success };
                }
            }
            return new SslDataResult { Status = reader.IsFaulted ? SslErrorCode.InternalError : SslErrorCode.Success };
        }

        private async Task ReadLoop()
        {
            byte[] buffer = new byte[16384];
            try
            {
                int read;
                while ((read = await Ssl.ReadAsync(buffer)) > 0)
                {
                    lock (Transport.Sync)
                    {
                        decrypted.AddRange(buffer.AsSpan(0, read));
                    }
                }
            }
            catch (Exception ex)
            {
                Error = ex;
                throw;
            }
            finally
            {
                Transport.Pulse();
            }
        }

        public SslErrorCode Write(byte[] buffer, int offset, int count)
        {
            try
            {
                Ssl.Write(buffer, offset, count);
                return SslErrorCode.Success;
            }
            catch (Exception ex)
            {
                Error = ex;
                return SslErrorCode.InternalError;
            }
        }

        public void Dispose()
        {
            Transport.Close();
            Ssl.Dispose();
        }
    }

    /// <summary>
    /// The transport SslStream runs over: reads take the bytes fed from the socket, writes collect
    /// the bytes to send. "Idle" means the TLS side waits for bytes that have not arrived yet.
    /// </summary>
    private sealed class MemoryTransport : Stream
    {
        public readonly object Sync = new();
        private readonly List<byte> input = new();
        private readonly List<byte> output = new();
        private TaskCompletionSource arrived;
        private bool waiting;
        private bool closed;

        public void Feed(byte[] buffer, int offset, int count)
        {
            lock (Sync)
            {
                input.AddRange(buffer.AsSpan(offset, count));
                arrived?.TrySetResult();
            }
        }

        public byte[] TakeOutput()
        {
            lock (Sync)
            {
                if (output.Count == 0)
                {
                    return null;
                }
                byte[] data = output.ToArray();
                output.Clear();
                return data;
            }
        }

        public void Pulse()
        {
            lock (Sync)
            {
                Monitor.PulseAll(Sync);
            }
        }

        public void WaitIdle(Func<bool> finished)
        {
            lock (Sync)
            {
                while (!finished() && !(waiting && input.Count == 0) && !closed)
                {
                    Monitor.Wait(Sync, 1000);
                }
            }
        }

        public override void Close()
        {
            lock (Sync)
            {
                closed = true;
                arrived?.TrySetResult();
                Monitor.PulseAll(Sync);
            }
            base.Close();
        }

        public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
        {
            while (true)
            {
                Task wait;
                lock (Sync)
                {
                    waiting = false;
                    if (input.Count > 0)
                    {
                        int count = Math.Min(buffer.Length, input.Count);
                        System.Runtime.InteropServices.CollectionsMarshal.AsSpan(input).Slice(0, count).CopyTo(buffer.Span);
                        input.RemoveRange(0, count);
                        return count;
                    }
                    if (closed)
                    {
                        return 0;
                    }
                    arrived = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                    wait = arrived.Task;
                    waiting = true;
                    Monitor.PulseAll(Sync);
                }
                await wait;
            }
        }

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return ReadAsync(buffer.AsMemory(offset, count)).AsTask().GetAwaiter().GetResult();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (Sync)
            {
                output.AddRange(buffer.AsSpan(offset, count));
            }
        }

        public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        {
            lock (Sync)
            {
                output.AddRange(buffer.Span);
            }
            return ValueTask.CompletedTask;
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            Write(buffer, offset, count);
            return Task.CompletedTask;
        }

        public override void Flush()
        {
        }

        public override bool CanRead => true;
        public override bool CanWrite => true;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
