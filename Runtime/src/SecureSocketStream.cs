/*
 * Wraps a connected socket in an encrypted stream whose protocol work is done by NativeTls, while
 * this class only moves bytes between the native handle and the socket. A handshake begins
 * asynchronously and then continues in blocking loops on the socket callback thread, feeding
 * received bytes into the native stream and sending whatever it produces until the status says
 * finished or fails. Reads and writes each keep their own state record that cycles Idle, Pending,
 * Completed and back to Idle. An End call must follow every completion before the next Begin. Any
 * socket or native failure is stored on every pending operation by SetPendingError, then
 * FailPending completes them so each callback sees it. The blocking methods wrap the Begin/End
 * pairs with AutoResetEvents.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

/// <summary>
/// Encrypted stream over a connected socket. The encryption itself is done by the native
/// security library; this class moves the encrypted data between the library and the socket
/// and offers both asynchronous (Begin/End) and blocking operations.
/// </summary>
internal sealed class SecureSocketStream : IDisposable
{
    /// <summary>
    /// Used by every send and receive, including the blocking handshake calls, and closed by
    /// Dispose only when ownsSocket is true.
    /// </summary>
    private Socket socket;
    /// <summary>
    /// Native stream handle from CreateStream. Dispose sets it to zero, and any step that touches
    /// it first checks disposed under streamLock.
    /// </summary>
    private nint handle;
    /// <summary>
    /// Shared 64 KiB buffer that every receive fills from index 0. FlushRead hands the first
    /// received bytes to the native stream before the next receive can overwrite them.
    /// </summary>
    private byte[] receiveBuffer;
    /// <summary>
    /// The three records are structs held in fields, so members such as read.Phase change in place
    /// and not on a copy.
    /// </summary>
    private ConnectionState connection;
    private ReadOperation read;
    private WriteOperation write;
    /// <summary>
    /// These four delegates are built once in the constructor and reused for every socket call.
    /// </summary>
    private AsyncCallback writeSendCallback;
    private AsyncCallback handshakeSendCallback;
    private AsyncCallback serverHandshakeReceiveCallback;
    private AsyncCallback readReceiveCallback;
    /// <summary>
    /// Volatile so that pending callbacks on other threads see the flag once Dispose sets it before
    /// closing the handle.
    /// </summary>
    private volatile bool disposed;
    /// <summary>
    /// Null until a handshake completes or a failed client handshake is ended.
    /// </summary>
    private ErrorInfo errorInfo;
    /// <summary>
    /// These three fields and bytesRead carry results from the callbacks back to the thread blocked
    /// in the matching wait.
    /// </summary>
    private Exception authenticateError;
    private int bytesRead;
    private Exception readError;
    private Exception writeError;
    /// <summary>
    /// Makes each FailPending pass run alone, so two failing callbacks cannot both complete the
    /// same pending operation.
    /// </summary>
    private object failLock = new object();
    /// <summary>
    /// Guards the per-instance handle against Dispose. Where both locks are taken, streamLock
    /// always comes first and nativeLock second, so their order never inverts.
    /// </summary>
    private object streamLock = new object();
    private AutoResetEvent authenticateDone = new AutoResetEvent(false);
    private AutoResetEvent readDone = new AutoResetEvent(false);
    private AutoResetEvent writeDone = new AutoResetEvent(false);
    private bool ownsSocket = true;

    /// <summary>
    /// Creates a new encrypted stream on top of the given socket.
    /// </summary>
    /// <param name="socket">Connected socket.</param>
    /// <param name="ownsSocket">When true the socket is closed on dispose.</param>
    /// <param name="server">Selects the server side of the native stream.</param>
    public SecureSocketStream(Socket socket, bool ownsSocket, bool server)
    {
        // The socket is stored before the native stream is created, so a failed CreateStream
        // throws with the socket still owned by the caller.
        this.ownsSocket = ownsSocket;
        this.socket = socket;
        lock (nativeLock)
        {
            handle = NativeTls.CreateStream(server);
        }
        if (handle == IntPtr.Zero)
        {
            // A zero handle means the native side could not create a stream.
            throw new TransportException(ObfuscatedStrings.GetString(1865670114));
        }
        connection.Phase = ConnectionState.ConnectionPhase.Idle;
        // Runs when the first handshake send ends. A result of zero or less has already been
        // stored as the pending error by EndSendData, so only FailPending is left to do.
        handshakeSendCallback = new AsyncCallback(ar =>
        {
            int sent = EndSendData(ar);
            if (sent <= 0)
            {
                FailPending();
                return;
            }
            SendBuffer sendBuffer = (SendBuffer)ar.AsyncState;
            // Example: a 1000-byte buffer sent from offset 0 with 600 bytes sent leaves 400, which
            // SendAllOrFail sends with blocking calls from offset 600.
            int remaining = sendBuffer.Buffer.Length - sendBuffer.Offset - sent;
            if (remaining > 0)
            {
                if (!SendAllOrFail(sendBuffer.Buffer, sendBuffer.Offset + sent))
                {
                    return;
                }
            }
            // The rest of the client handshake runs here, in blocking receive loops on this
            // callback thread.
            RunClientHandshake();
        });
        serverHandshakeReceiveCallback = new AsyncCallback(OnServerHandshakeReceived);
        // Unlike the handshake path, a partial write send continues asynchronously from the new
        // offset through this same callback. Only when nothing remains does the write complete.
        writeSendCallback = new AsyncCallback(ar =>
        {
            int sent = EndSendData(ar);
            if (sent <= 0)
            {
                FailPending();
                return;
            }
            SendBuffer sendBuffer = (SendBuffer)ar.AsyncState;
            int remaining = sendBuffer.Buffer.Length - sendBuffer.Offset - sent;
            if (remaining > 0)
            {
                ContinueWriteSend(sendBuffer.Buffer, sendBuffer.Offset + sent);
                return;
            }
            CompleteWrite(false, true);
        });
        readReceiveCallback = new AsyncCallback(OnReadReceived);
        // 65536 bytes is the most that one receive can hand to the native stream.
        receiveBuffer = new byte[65536];
    }

    /// <summary>
    /// Static, so it serializes native calls across all instances, including the global certificate
    /// and trust store setters below.
    /// </summary>
    private static object nativeLock = new object();

    /// <summary>
    /// Sets the trust store used to validate peer certificates.
    /// </summary>
    public static void SetTrustStore(string trustStore)
    {
        lock (nativeLock)
        {
            NativeTls.SetTrustStore(trustStore);
        }
    }

    /// <summary>
    /// Generates a server certificate. Older Windows versions get the legacy certificate kind.
    /// </summary>
    public static X509Certificate2 GenerateServerCertificate(string subjectName)
    {
        NativeTls.CertificateKind kind = NativeTls.CertificateKind.Default;
        if (OperatingSystem.IsWindows())
        {
            Version version = Environment.OSVersion.Version;
            // Windows major versions below 10, and version 10 with a build number below 17763, get
            // the Legacy kind. For example, 10.0.17000 is Legacy and 10.0.19041 is Default. Every
            // other platform keeps Default.
            if (version.Major < 10 || version.Major == 10 && version.Build < 17763)
            {
                kind = NativeTls.CertificateKind.Legacy;
            }
        }
        lock (nativeLock)
        {
            return NativeTls.GenerateServerCertificate(subjectName, kind);
        }
    }

    /// <summary>
    /// Sets the certificate presented by the server side.
    /// </summary>
    public static void SetServerCertificate(X509Certificate2 certificate)
    {
        lock (nativeLock)
        {
            NativeTls.SetServerCertificate(certificate);
        }
    }

    /// <summary>
    /// Generates a server certificate and stores it.
    /// </summary>
    public static bool GenerateAndStoreServerCertificate(string subjectName, string certificatePath, string password)
    {
        lock (nativeLock)
        {
            return NativeTls.GenerateAndStoreServerCertificate(subjectName, certificatePath, password);
        }
    }

    /// <summary>
    /// Uses a previously stored server certificate.
    /// </summary>
    public static void SetStoredServerCertificate(string certificatePath, string password)
    {
        lock (nativeLock)
        {
            NativeTls.SetStoredServerCertificate(certificatePath, password);
        }
    }

    // The names SslSocketConnection uses for the members around them.
    public static void CheckCertificateRevocationList(string trustStore) => SetTrustStore(trustStore);

    /// <summary>
    /// Each of these forwarders calls one method above unchanged, so it takes nativeLock the same
    /// way.
    /// </summary>
    public static X509Certificate2 GetCertificateFromFile(string subjectName) => GenerateServerCertificate(subjectName);

    public static void AddX509Certificate2ToStore(X509Certificate2 certificate) => SetServerCertificate(certificate);

    public static bool AddCertificateToStore(string subjectName, string certificatePath, string password) => GenerateAndStoreServerCertificate(subjectName, certificatePath, password);

    public static void AddCertificateToStore(string certificatePath, string password) => SetStoredServerCertificate(certificatePath, password);

    /// <summary>
    /// Returns the same object as GetErrorInfo and does no work of its own.
    /// </summary>
    public ErrorInfo GetAuthenticationInfo() => GetErrorInfo();

    public X509Certificate2 GetRemoteX509Certificate() => GetPeerCertificate();

    /// <summary>
    /// Returns the result information of the last handshake.
    /// </summary>
    public ErrorInfo GetErrorInfo()
    {
        // Set by CompleteHandshake after a finished handshake, or replaced with a status-only
        // object when a failed client handshake is ended.
        return errorInfo;
    }

    private void SetErrorInfo(ErrorInfo info)
    {
        errorInfo = info;
    }

    /// <summary>
    /// True once the handshake has been completed.
    /// </summary>
    public bool IsAuthenticated()
    {
        // Only the End methods set Established. A handshake that has completed but not been ended
        // reports false, and so do a failed handshake and one that was never started.
        return connection.Phase == ConnectionState.ConnectionPhase.Established;
    }

    /// <summary>
    /// Returns the certificate of the remote side.
    /// </summary>
    public X509Certificate2 GetPeerCertificate()
    {
        // Reads the handle without taking either lock. After Dispose this passes a zero handle.
        return NativeTls.GetPeerCertificate(handle);
    }

    /// <summary>
    /// Starts the client side handshake.
    /// </summary>
    public IAsyncResult BeginAuthenticateAsClient(string targetHost, AsyncCallback callback, object state)
    {
        NativeTls.SslDataResult result;
        // The disposed check sits inside both locks, so Dispose cannot close the handle between
        // the check and the native calls.
        lock (streamLock)
        {
            lock (nativeLock)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(ObfuscatedStrings.GetString(1865670110));
                }
                NativeTls.StartHandshake(handle, targetHost);
                // The first handshake bytes to send come from the native stream right after
                // StartHandshake. No data at this point means the start failed.
                result = NativeTls.GetEncryptedData(handle);
            }
        }
        if (result.Data == null)
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670050));
        }
        // Pending is set before the send starts, so a failure in the send callback reaches
        // connection.Error through SetPendingError.
        connection.Phase = ConnectionState.ConnectionPhase.Pending;
        connection.Request = new AsyncRequest() { Callback = callback, State = state };
        // Throws straight to the caller if BeginSend fails, because throwOnError is true.
        SendHandshakeData(result.Data);
        // The returned result is a different object from the one CompleteConnect passes to the
        // callback. The End methods ignore their argument and read the connection state.
        AsyncOperationResult asyncResult = new AsyncOperationResult();
        asyncResult.SetAsyncState(state);
        asyncResult.SetCompletedSynchronously(false);
        return asyncResult;
    }

    /// <summary>
    /// Finishes the client side handshake and rethrows its error, if any.
    /// </summary>
    public void EndAuthenticateAsClient(IAsyncResult asyncResult)
    {
        // The request is cleared before any rethrow, so the stored error is raised only once.
        connection.Request = null;
        if (connection.Error != null)
        {
            TransportException transportException = connection.Error as TransportException;
            // A TransportException keeps its own error code. Any other exception, such as a
            // SocketException, is recorded as InternalError.
            SslErrorCode status = transportException != null ? transportException.GetErrorCode() : SslErrorCode.InternalError;
            SetErrorInfo(new ErrorInfo());
            GetErrorInfo().SetStatus(status);
            Exception error = connection.Error;
            connection.Error = null;
            // Phase stays Completed here, so IsAuthenticated remains false after a failed
            // handshake.
            throw error;
        }
        connection.Phase = ConnectionState.ConnectionPhase.Established;
    }

    /// <summary>
    /// Starts the server side handshake.
    /// </summary>
    public IAsyncResult BeginAuthenticateAsServer(AsyncCallback callback, object state)
    {
        lock (streamLock)
        {
            lock (nativeLock)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(ObfuscatedStrings.GetString(1865670110));
                }
                // Its status is not checked. The server has nothing to send before the client
                // speaks, so it goes straight to an asynchronous receive.
                NativeTls.ContinueServerHandshake(handle);
            }
        }
        connection.Phase = ConnectionState.ConnectionPhase.Pending;
        connection.Request = new AsyncRequest() { Callback = callback, State = state };
        BeginServerHandshakeReceive();
        AsyncOperationResult asyncResult = new AsyncOperationResult();
        asyncResult.SetAsyncState(state);
        asyncResult.SetCompletedSynchronously(false);
        return asyncResult;
    }

    /// <summary>
    /// Finishes the server side handshake and rethrows its error, if any.
    /// </summary>
    public void EndAuthenticateAsServer(IAsyncResult asyncResult)
    {
        // Unlike the client End, a failure here does not replace errorInfo.
        connection.Request = null;
        if (connection.Error != null)
        {
            Exception error = connection.Error;
            connection.Error = null;
            throw error;
        }
        connection.Phase = ConnectionState.ConnectionPhase.Established;
    }

    /// <summary>
    /// Starts reading decrypted data into the given buffer.
    /// </summary>
    public IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        // Reads need a completed and ended handshake. A second read before EndRead of the first is
        // refused by the phase check below.
        if (!IsAuthenticated())
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670044));
        }
        if (read.Phase != ReadOperation.ReadPhase.Idle)
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670260));
        }
        AsyncRequest request = new AsyncRequest();
        request.Buffer = buffer;
        request.Offset = offset;
        request.Count = count;
        request.Callback = callback;
        request.State = state;
        read.Request = request;
        // Decrypted bytes left over from an earlier read are served first, without touching the
        // socket. The callback runs before BeginRead returns, with completedSynchronously true.
        if (!read.ReadBuffer.IsEmpty())
        {
            bool copiedAll = CopyReceivedData();
            return CompleteRead(true, copiedAll);
        }
        NativeTls.SslDataResult result;
        lock (streamLock)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(ObfuscatedStrings.GetString(1865670110));
            }
            // The native stream may already hold decrypted data from the bytes of an earlier
            // receive, so it is asked before any new socket receive.
            result = NativeTls.GetDecryptedData(handle);
        }
        if (result.Data != null)
        {
            ReceiveBuffer pending = default(ReceiveBuffer);
            pending.Data = result.Data;
            pending.Offset = 0;
            read.ReadBuffer = pending;
            bool copied = CopyReceivedData();
            return CompleteRead(true, copied);
        }
        // Pending must be set before the receive starts, so errors and completion from
        // OnReadReceived find this read.
        read.Phase = ReadOperation.ReadPhase.Pending;
        // With throwOnError true, a failure to start the receive throws to the caller and the read
        // stays Pending.
        BeginReceiveData(true);
        AsyncOperationResult asyncResult = new AsyncOperationResult();
        asyncResult.SetAsyncState(state);
        asyncResult.SetCompletedSynchronously(false);
        asyncResult.SetCompletedFlag(false);
        return asyncResult;
    }

    /// <summary>
    /// Finishes a read and returns the number of bytes copied.
    /// </summary>
    public int EndRead(IAsyncResult asyncResult)
    {
        // Only a read that CompleteRead has finished can be ended. Completion always happens
        // before the callback runs, so calling EndRead inside the callback passes this check.
        if (read.Phase != ReadOperation.ReadPhase.Completed)
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670202));
        }
        read.Request = null;
        // The phase goes back to Idle before the error is rethrown, so a failed read does not
        // block the next BeginRead.
        read.Phase = ReadOperation.ReadPhase.Idle;
        if (read.Error != null)
        {
            Exception error = read.Error;
            read.Error = null;
            throw error;
        }
        // The number copied by the last CopyReceivedData. It is at most the requested count and is
        // zero when the read failed before any copy.
        return read.BytesTransferred;
    }

    /// <summary>
    /// Encrypts the given data and starts sending it.
    /// </summary>
    public IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
    {
        if (!IsAuthenticated())
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670378));
        }
        if (write.Phase != WriteOperation.WritePhase.Idle)
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670337));
        }
        AsyncRequest request = new AsyncRequest();
        request.Buffer = buffer;
        request.Offset = offset;
        request.Count = count;
        request.Callback = callback;
        request.State = state;
        // Size is stored only here, and equals count.
        request.Size = count;
        write.Request = request;
        bool encrypted;
        NativeTls.SslDataResult result;
        lock (streamLock)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(ObfuscatedStrings.GetString(1865670110));
            }
            // Encrypting and fetching the output happen under one lock, so the encrypted bytes
            // belong to this write alone.
            encrypted = EncryptData(buffer, offset, count);
            result = NativeTls.GetEncryptedData(handle);
        }
        // A WantWrite status from the native stream yields false and is reported as a failure
        // here. The write phase is still Idle, so a new BeginWrite is allowed.
        if (!encrypted)
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670320));
        }
        if (result.Data == null)
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670507));
        }
        // All encrypted output is sent from offset 0. Partial sends go on in writeSendCallback
        // until the whole array has gone out.
        write.Phase = WriteOperation.WritePhase.Pending;
        SendWriteData(result.Data, 0);
        AsyncOperationResult asyncResult = new AsyncOperationResult();
        asyncResult.SetAsyncState(state);
        asyncResult.SetCompletedSynchronously(false);
        asyncResult.SetCompletedFlag(false);
        return asyncResult;
    }

    /// <summary>
    /// Finishes a write and rethrows its error, if any.
    /// </summary>
    public void EndWrite(IAsyncResult asyncResult)
    {
        // The same rules as EndRead: the phase must be Completed, it resets to Idle, and a stored
        // error is rethrown once.
        if (write.Phase != WriteOperation.WritePhase.Completed)
        {
            throw new TransportException(ObfuscatedStrings.GetString(1865670518));
        }
        write.Request = null;
        write.Phase = WriteOperation.WritePhase.Idle;
        if (write.Error != null)
        {
            Exception error = write.Error;
            write.Error = null;
            throw error;
        }
    }

    /// <summary>
    /// Performs the client side handshake and blocks until it is done.
    /// </summary>
    public void AuthenticateAsClient(string targetHost)
    {
        // The error field is cleared before the call, so a result from an earlier handshake cannot
        // leak into this one.
        authenticateError = null;
        BeginAuthenticateAsClient(targetHost, new AsyncCallback(OnClientAuthenticated), null);
        // The callback may run on another thread. Because the event is auto-reset, a Set that
        // happens before WaitOne still releases this wait.
        authenticateDone.WaitOne();
        if (authenticateError != null)
        {
            throw authenticateError;
        }
    }

    /// <summary>
    /// Runs EndAuthenticateAsClient on the callback thread and hands any exception to the waiting
    /// caller instead of letting it escape into the socket callback.
    /// </summary>
    private void OnClientAuthenticated(IAsyncResult asyncResult)
    {
        try
        {
            EndAuthenticateAsClient(asyncResult);
        }
        catch (Exception ex)
        {
            authenticateError = ex;
        }
        authenticateDone.Set();
    }

    /// <summary>
    /// Reads decrypted data and blocks until some is available.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
        readError = null;
        // When buffered data exists, BeginRead runs the callback at once. The event is then
        // already set, so WaitOne returns at once.
        BeginRead(buffer, offset, count, new AsyncCallback(OnReadCompleted), null);
        readDone.WaitOne();
        if (readError != null)
        {
            throw readError;
        }
        // Written by OnReadCompleted before the event is set.
        return bytesRead;
    }

    private void OnReadCompleted(IAsyncResult asyncResult)
    {
        try
        {
            bytesRead = EndRead(asyncResult);
        }
        catch (Exception ex)
        {
            readError = ex;
        }
        readDone.Set();
    }

    /// <summary>
    /// Writes the data and blocks until it has been sent.
    /// </summary>
    public void Write(byte[] buffer, int offset, int count)
    {
        writeError = null;
        // An exception thrown by BeginWrite itself, such as a failed encryption, reaches the
        // caller directly without waiting.
        BeginWrite(buffer, offset, count, new AsyncCallback(OnWriteCompleted), null);
        writeDone.WaitOne();
        if (writeError != null)
        {
            throw writeError;
        }
    }

    private void OnWriteCompleted(IAsyncResult asyncResult)
    {
        try
        {
            EndWrite(asyncResult);
        }
        catch (Exception ex)
        {
            writeError = ex;
        }
        writeDone.Set();
    }

    /// <summary>
    /// Called only with true in this class. disposed is set first, so native steps already waiting
    /// for the locks see it and return Disposed or throw.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
            if (disposing && ownsSocket)
            {
                // Closing the socket first makes outstanding asynchronous receives and sends end
                // with an error, which their callbacks turn into FailPending.
                CloseSocket();
            }
            lock (streamLock)
            {
                lock (nativeLock)
                {
                    // The handle is closed under both locks, so no handshake step, read or write
                    // is using it at the same time.
                    if (handle != IntPtr.Zero)
                    {
                        NativeTls.CloseStream(handle);
                    }
                    handle = IntPtr.Zero;
                }
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void CloseSocket()
    {
        try
        {
            // Shutdown is only tried on a connected socket. Close runs either way.
            if (socket.Connected)
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            socket.Close();
        }
        catch
        {
        }
    }

    private void OnReadReceived(IAsyncResult asyncResult)
    {
        // EndReceiveData has already stored the error for a result of zero or less. This callback
        // only has to complete the pending operations.
        int received = EndReceiveData(asyncResult);
        if (received <= 0)
        {
            FailPending();
            return;
        }
        ProcessReceivedData(received);
    }

    private void OnServerHandshakeReceived(IAsyncResult asyncResult)
    {
        int received = EndReceiveData(asyncResult);
        if (received <= 0)
        {
            FailPending();
            return;
        }
        RunServerHandshake(received);
    }

    private void RunClientHandshake()
    {
        // Blocks on the socket for the server's reply. A result of -1 means the failure has
        // already been stored and completed, so the loop is skipped.
        int received = ReceiveHandshakeData();
        PumpResult result = PumpResult.Continue;
        // The loop ends on Finished, Failed or Disposed, or when a receive fails and returns -1.
        // Failed needs nothing more here because the step or the send has already failed the
        // handshake.
        while (result == PumpResult.Continue && received > 0)
        {
            result = ClientHandshakeStep(received);
            if (result == PumpResult.Continue)
            {
                received = ReceiveHandshakeData();
            }
            else if (result == PumpResult.Finished)
            {
                CompleteHandshake();
            }
            else if (result == PumpResult.Disposed)
            {
                // Disposal during the handshake is reported as ObjectDisposedException to the
                // handshake callback.
                SetPendingError(new ObjectDisposedException(ObfuscatedStrings.GetString(1865670110)));
                FailPending();
            }
        }
    }

    /// <summary>
    /// The first chunk comes from the asynchronous receive. Later rounds use blocking receives on
    /// the same callback thread, as in RunClientHandshake.
    /// </summary>
    private void RunServerHandshake(int received)
    {
        PumpResult result = PumpResult.Continue;
        while (result == PumpResult.Continue && received > 0)
        {
            result = ServerHandshakeStep(received);
            if (result == PumpResult.Continue)
            {
                received = ReceiveHandshakeData();
            }
            else if (result == PumpResult.Finished)
            {
                CompleteHandshake();
            }
            else if (result == PumpResult.Disposed)
            {
                SetPendingError(new ObjectDisposedException(ObfuscatedStrings.GetString(1865670110)));
                FailPending();
            }
        }
    }

    private PumpResult ClientHandshakeStep(int received)
    {
        SslErrorCode status;
        NativeTls.SslDataResult result;
        lock (streamLock)
        {
            lock (nativeLock)
            {
                if (disposed)
                {
                    return PumpResult.Disposed;
                }
                // Feeds the bytes just received into the native stream, then advances the
                // handshake and collects any reply bytes, all under one lock pair.
                NativeTls.FlushRead(handle, receiveBuffer, 0, received);
                status = NativeTls.ContinueHandshake(handle);
                result = NativeTls.GetEncryptedData(handle);
            }
        }
        // Reply bytes are sent before the status is checked, so the peer also gets the last flight
        // of a handshake that has just finished.
        if (result.Data != null && !SendAllOrFail(result.Data, 0))
        {
            return PumpResult.Failed;
        }
        // The certificate statuses count as finished, so the handshake completes and the status is
        // kept in errorInfo for the caller to inspect, not raised as an error.
        if (IsHandshakeFinished(status))
        {
            return PumpResult.Finished;
        }
        // WantRead means the native stream needs more bytes from the peer.
        if (status == SslErrorCode.WantRead)
        {
            return PumpResult.Continue;
        }
        // Any other status fails the handshake. The exception carries the native error message
        // when there is one.
        SetPendingError(CreateSslException(ObfuscatedStrings.GetString(1865670436), status));
        FailPending();
        return PumpResult.Failed;
    }

    private PumpResult ServerHandshakeStep(int received)
    {
        SslErrorCode status;
        NativeTls.SslDataResult result;
        lock (streamLock)
        {
            lock (nativeLock)
            {
                if (disposed)
                {
                    return PumpResult.Disposed;
                }
                // Same steps as ClientHandshakeStep, but the server continue call is used.
                NativeTls.FlushRead(handle, receiveBuffer, 0, received);
                status = NativeTls.ContinueServerHandshake(handle);
                result = NativeTls.GetEncryptedData(handle);
            }
        }
        if (result.Data != null && !SendAllOrFail(result.Data, 0))
        {
            return PumpResult.Failed;
        }
        if (IsHandshakeFinished(status))
        {
            return PumpResult.Finished;
        }
        if (status == SslErrorCode.WantRead)
        {
            return PumpResult.Continue;
        }
        SetPendingError(CreateSslException(ObfuscatedStrings.GetString(1865670436), status));
        FailPending();
        return PumpResult.Failed;
    }

    private void ProcessReceivedData(int received)
    {
        NativeTls.SslDataResult result;
        lock (streamLock)
        {
            if (disposed)
            {
                // After Dispose the received bytes are dropped and no callback runs from here.
                return;
            }
            // Takes no nativeLock, unlike the handshake steps. Only streamLock guards the handle
            // here.
            NativeTls.FlushRead(handle, receiveBuffer, 0, received);
            result = NativeTls.GetDecryptedData(handle);
        }
        if (result.Status != SslErrorCode.Success)
        {
            SetPendingError(CreateSslException(ObfuscatedStrings.GetString(1865670414), result.Status));
            FailPending();
            return;
        }
        // The decrypted block replaces the read buffer, and as much as fits is copied into the
        // caller's array. Completion comes from this callback thread, so completedSynchronously is
        // false.
        if (result.Data != null)
        {
            read.ReadBuffer.Data = result.Data;
            read.ReadBuffer.Offset = 0;
            bool copiedAll = CopyReceivedData();
            CompleteRead(false, copiedAll);
            return;
        }
        // No data yet, because the record is not complete, so another receive is started. With
        // throwOnError false, a failure to start it fails the pending read instead of throwing on
        // this callback thread.
        BeginReceiveData(false);
    }

    /// <summary>
    /// throwOnError picks between throwing to the caller, which BeginRead does, and storing the
    /// error and failing pending work, which callbacks do.
    /// </summary>
    private bool BeginReceiveData(bool throwOnError)
    {
        try
        {
            socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, readReceiveCallback, null);
            return true;
        }
        catch (Exception ex)
        {
            if (throwOnError)
            {
                throw;
            }
            SetPendingError(ex);
            FailPending();
            return false;
        }
    }

    /// <summary>
    /// Blocking receive for handshake rounds. Zero bytes means the peer closed, and this becomes an
    /// exception like any socket error. It returns -1 after failing pending work, so the handshake
    /// loops stop.
    /// </summary>
    private int ReceiveHandshakeData()
    {
        try
        {
            int received = socket.Receive(receiveBuffer);
            if (received <= 0)
            {
                throw new TransportException(ObfuscatedStrings.GetString(1865670636));
            }
            return received;
        }
        catch (Exception ex)
        {
            SetPendingError(ex);
            FailPending();
            return -1;
        }
    }

    private bool BeginServerHandshakeReceive()
    {
        // The server handshake receive uses the shared receive buffer with its own callback, and
        // throws to the caller if it cannot start.
        return BeginReceive(serverHandshakeReceiveCallback, true);
    }

    private bool SendHandshakeData(byte[] data)
    {
        SendBuffer sendBuffer = new SendBuffer();
        sendBuffer.Buffer = data;
        sendBuffer.Offset = 0;
        // The SendBuffer travels as the AsyncState, so the callback can work out how much of the
        // array remains.
        return BeginSend(sendBuffer, handshakeSendCallback, true);
    }

    private bool SendWriteData(byte[] data, int offset)
    {
        SendBuffer sendBuffer = new SendBuffer();
        sendBuffer.Buffer = data;
        sendBuffer.Offset = offset;
        return BeginSend(sendBuffer, writeSendCallback, true);
    }

    private bool ContinueWriteSend(byte[] data, int offset)
    {
        SendBuffer sendBuffer = new SendBuffer();
        sendBuffer.Buffer = data;
        sendBuffer.Offset = offset;
        // Continuation sends run on a callback thread, so a failure to start one fails the pending
        // write instead of throwing.
        return BeginSend(sendBuffer, writeSendCallback, false);
    }

    private bool BeginSend(SendBuffer sendBuffer, AsyncCallback callback, bool throwOnError)
    {
        try
        {
            // Sends from Offset to the end of the array. A partial send is left to the callback to
            // resume.
            socket.BeginSend(sendBuffer.Buffer, sendBuffer.Offset, sendBuffer.Buffer.Length - sendBuffer.Offset, SocketFlags.None, callback, sendBuffer);
            return true;
        }
        catch (Exception ex)
        {
            if (throwOnError)
            {
                throw;
            }
            SetPendingError(ex);
            FailPending();
            return false;
        }
    }

    private bool BeginReceive(AsyncCallback callback, bool throwOnError)
    {
        try
        {
            socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, callback, null);
            return true;
        }
        catch (Exception ex)
        {
            if (throwOnError)
            {
                throw;
            }
            SetPendingError(ex);
            FailPending();
            return false;
        }
    }

    /// <summary>
    /// Blocking send used in handshake rounds. False means the error has already been stored and
    /// the pending work failed.
    /// </summary>
    private bool SendAllOrFail(byte[] data, int offset)
    {
        return SendAll(data, offset, false);
    }

    private bool SendAll(byte[] data, int offset, bool throwOnError)
    {
        try
        {
            do
            {
                // Example: a 1500-byte array whose first Send returns 1000 goes round again for
                // the remaining 500 from offset 1000. An array with no bytes left to send asks
                // Send for zero bytes, and the zero result is treated as failure.
                int sent = socket.Send(data, offset, data.Length - offset, SocketFlags.None);
                offset += sent;
                if (sent <= 0)
                {
                    throw new TransportException(ObfuscatedStrings.GetString(1865670640));
                }
            } while (offset != data.Length);
            return true;
        }
        catch (Exception ex)
        {
            if (throwOnError)
            {
                throw;
            }
            SetPendingError(ex);
            FailPending();
            return false;
        }
    }

    private int EndReceiveData(IAsyncResult asyncResult)
    {
        // A closed connection returns 0, and a socket fault throws. Both end at or below zero and
        // record an error, and the caller runs FailPending.
        Exception error = null;
        int received = -1;
        try
        {
            received = socket.EndReceive(asyncResult);
        }
        catch (Exception ex)
        {
            error = ex;
        }
        if (received <= 0)
        {
            // A zero receive, meaning the peer closed, is recorded as a TransportException with
            // InternalError because there is no exception to keep.
            SetPendingError(error != null ? error : new TransportException(ObfuscatedStrings.GetString(1865670612), SslErrorCode.InternalError));
        }
        return received;
    }

    private int EndSendData(IAsyncResult asyncResult)
    {
        Exception error = null;
        int sent = -1;
        try
        {
            sent = socket.EndSend(asyncResult);
        }
        catch (Exception ex)
        {
            error = ex;
        }
        if (sent <= 0)
        {
            // Same as EndReceiveData, but the TransportException is built without an explicit
            // error code.
            SetPendingError(error != null ? error : new TransportException(ObfuscatedStrings.GetString(1865670612)));
        }
        return sent;
    }

    /// <summary>
    /// Completes every pending operation so that its callback sees the stored error.
    /// </summary>
    private void FailPending()
    {
        // Each Complete call sets its phase to Completed before invoking the callback, so a later
        // FailPending skips operations already completed. The callbacks themselves run while
        // failLock is held.
        lock (failLock)
        {
            if (connection.Phase == ConnectionState.ConnectionPhase.Pending)
            {
                CompleteConnect(false, false);
            }
            if (read.Phase == ReadOperation.ReadPhase.Pending)
            {
                CompleteRead(false, false);
            }
            if (write.Phase == WriteOperation.WritePhase.Pending)
            {
                CompleteWrite(false, false);
            }
        }
    }

    private TransportException CreateSslException(string message, SslErrorCode status)
    {
        string nativeMessage;
        lock (streamLock)
        {
            // Taken under streamLock so the handle is read while Dispose cannot zero it. A
            // non-empty native message is carried along with the local message.
            nativeMessage = NativeTls.GetErrorMessage(handle);
        }
        if (nativeMessage.Length > 0)
        {
            return new TransportException(message, nativeMessage, status);
        }
        return new TransportException(message, status);
    }

    private void SetPendingError(Exception error)
    {
        // The same exception goes to every pending operation. For example, a receive error during
        // a read also fails a write that is pending at the time.
        if (connection.Phase == ConnectionState.ConnectionPhase.Pending)
        {
            connection.Error = error;
        }
        if (read.Phase == ReadOperation.ReadPhase.Pending)
        {
            read.Error = error;
        }
        if (write.Phase == WriteOperation.WritePhase.Pending)
        {
            write.Error = error;
        }
    }

    private bool IsHandshakeFinished(SslErrorCode status)
    {
        // Success and the four certificate problems end the handshake. Everything else, including
        // WantRead, does not.
        switch (status)
        {
        case SslErrorCode.Success:
        case SslErrorCode.CertificateUntrusted:
        case SslErrorCode.CertificateExpired:
        case SslErrorCode.CertificateRevoked:
        case SslErrorCode.CertificateNameMismatch:
            return true;
        default:
            return false;
        }
    }

    private void CompleteHandshake()
    {
        lock (streamLock)
        {
            // The native handshake result is stored before the callback runs, so
            // OnClientAuthenticated and other callbacks can already read it.
            SetErrorInfo(NativeTls.GetHandshakeResult(handle));
        }
        CompleteConnect(false, true);
    }

    private bool EncryptData(byte[] buffer, int offset, int count)
    {
        // Called by BeginWrite under streamLock. Success returns true, WantWrite returns false,
        // and any other status throws out of that lock to the caller.
        SslErrorCode status = NativeTls.WriteData(handle, buffer, offset, count);
        if (status == SslErrorCode.Success)
        {
            return true;
        }
        if (status == SslErrorCode.WantWrite)
        {
            return false;
        }
        throw new TransportException(ObfuscatedStrings.GetString(1865670581), status);
    }

    /// <summary>
    /// Copies buffered decrypted data into the caller's buffer. Returns true when the buffer was emptied.
    /// </summary>
    private bool CopyReceivedData()
    {
        // Example: Data holds 100 bytes with Offset 30 and the request asks for 50. Then available
        // is 70, 50 bytes are copied, Offset moves to 80, and the result is false. The next read
        // finds 20 left, copies 20, resets the buffer and returns true.
        int available = read.ReadBuffer.Data.Length - read.ReadBuffer.Offset;
        int count = Math.Min(available, read.Request.Count);
        if (available > 0)
        {
            System.Buffer.BlockCopy(read.ReadBuffer.Data, read.ReadBuffer.Offset, read.Request.Buffer, read.Request.Offset, count);
        }
        read.BytesTransferred = count;
        // A request count of 0 copies nothing and keeps the whole remainder for later reads.
        if (available > count)
        {
            read.ReadBuffer.Offset += count;
            return false;
        }
        read.ReadBuffer.Reset();
        return true;
    }

    private AsyncOperationResult CompleteConnect(bool completedSynchronously, bool completed)
    {
        // The phase is set before the callback, so the End method called from inside the callback
        // finds Completed.
        connection.Phase = ConnectionState.ConnectionPhase.Completed;
        AsyncOperationResult result = new AsyncOperationResult();
        result.SetAsyncState(connection.Request.State);
        result.SetCompletedSynchronously(completedSynchronously);
        result.SetCompletedFlag(completed);
        // The callback runs on the current thread, which is the caller's thread or a socket
        // callback thread, and before this method returns.
        connection.Request.Callback(result);
        return result;
    }

    private AsyncOperationResult CompleteRead(bool completedSynchronously, bool completed)
    {
        read.Phase = ReadOperation.ReadPhase.Completed;
        AsyncOperationResult result = new AsyncOperationResult();
        result.SetAsyncState(read.Request.State);
        result.SetCompletedSynchronously(completedSynchronously);
        result.SetCompletedFlag(completed);
        read.Request.Callback(result);
        return result;
    }

    private AsyncOperationResult CompleteWrite(bool completedSynchronously, bool completed)
    {
        // Completed lets EndWrite pass and keeps FailPending from completing this write a second
        // time.
        write.Phase = WriteOperation.WritePhase.Completed;
        AsyncOperationResult result = new AsyncOperationResult();
        result.SetAsyncState(write.Request.State);
        result.SetCompletedSynchronously(completedSynchronously);
        result.SetCompletedFlag(completed);
        write.Request.Callback(result);
        return result;
    }

    /// <summary>
    /// The outcome of one handshake step. Continue asks for another receive, Finished completes the
    /// handshake, Disposed fails it, and Failed means the failure has already been handled.
    /// </summary>
    private enum PumpResult
    {
        Continue,
        Failed,
        Finished,
        Disposed
    }

    /// <summary>
    /// Decrypted bytes not yet handed to a caller. A null Data means empty, and Offset marks the
    /// first unread byte.
    /// </summary>
    private struct ReceiveBuffer
    {
        public byte[] Data;
        public int Offset;

        public void Reset()
        {
            Data = null;
            Offset = 0;
        }

        public bool IsEmpty()
        {
            return Data == null;
        }
    }

    /// <summary>
    /// Result information of a handshake.
    /// </summary>
    internal sealed class ErrorInfo
    {
        private SslErrorCode status;
        private string message;
        private string detail;
        private int code;
        private string source;
        private string target;
        private string reason;
        private string context;
        private string description;

        public SslErrorCode GetProtocol() => status;

        public string GetAuthenticationType() => message;

        public string GetCipherAlgorithm() => detail;

        public int GetCipherStrength() => code;

        public string GetKeyExchangeAlgorithm() => source;

        public string GetKeyExchangeStrength() => target;

        public SslErrorCode GetStatus()
        {
            return status;
        }

        public void SetStatus(SslErrorCode value)
        {
            status = value;
        }

        public string GetMessage()
        {
            return message;
        }

        public void SetMessage(string value)
        {
            message = value;
        }

        public string GetDetail()
        {
            return detail;
        }

        public void SetDetail(string value)
        {
            detail = value;
        }

        public int GetCode()
        {
            return code;
        }

        public void SetCode(int value)
        {
            code = value;
        }

        public string GetSource()
        {
            return source;
        }

        public void SetSource(string value)
        {
            source = value;
        }

        public string GetTarget()
        {
            return target;
        }

        public void SetTarget(string value)
        {
            target = value;
        }

        public string GetReason()
        {
            return reason;
        }

        public void SetReason(string value)
        {
            reason = value;
        }

        public string GetContext()
        {
            return context;
        }

        public void SetContext(string value)
        {
            context = value;
        }

        public string GetDescription()
        {
            return description;
        }

        public void SetDescription(string value)
        {
            description = value;
        }
    }

    /// <summary>
    /// BeginWrite moves Phase from Idle to Pending, the send callback or FailPending moves it to
    /// Completed, and EndWrite moves it back to Idle. Error is set only while Pending.
    /// </summary>
    private struct WriteOperation
    {
        public AsyncRequest Request;
        public WritePhase Phase;
        public Exception Error;

        public enum WritePhase
        {
            Idle,
            Pending,
            Completed
        }
    }

    /// <summary>
    /// A class, not a struct, because it is passed to the socket as the AsyncState object and cast
    /// back in the send callbacks.
    /// </summary>
    private sealed class SendBuffer
    {
        public byte[] Buffer;
        public int Offset;
    }

    /// <summary>
    /// Follows the same phase cycle as WriteOperation. ReadBuffer carries leftover decrypted bytes
    /// across reads, and BytesTransferred holds the count from the last copy.
    /// </summary>
    private struct ReadOperation
    {
        public AsyncRequest Request;
        public ReadPhase Phase;
        public int BytesTransferred;
        public ReceiveBuffer ReadBuffer;
        public Exception Error;

        public enum ReadPhase
        {
            Idle,
            Pending,
            Completed
        }
    }

    /// <summary>
    /// The caller's request. The buffer fields are used by reads and writes, while the handshakes
    /// fill only Callback and State.
    /// </summary>
    private sealed class AsyncRequest
    {
        public byte[] Buffer;
        public int Offset;
        public int Count;
        public AsyncCallback Callback;
        public object State;
        public int Size;
    }

    /// <summary>
    /// Moves from Idle to Pending when a Begin call runs, then to Completed when the handshake
    /// completes or fails. It becomes Established only when an End call finds no error.
    /// </summary>
    private struct ConnectionState
    {
        public ConnectionPhase Phase;
        public AsyncRequest Request;
        public Exception Error;

        public enum ConnectionPhase
        {
            Idle,
            Pending,
            Completed,
            Established
        }
    }
}
