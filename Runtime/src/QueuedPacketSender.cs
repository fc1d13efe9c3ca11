using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Serilog;

internal partial class QueuedPacketSender : WrappedConnection
{
    private bool _warningLogged;
    private BlockingCollection<byte[]> _sendQueueBlocking;
    private CancellationTokenSource _cancellationTokenSource;
    private Task _sendAsyncTask;
    private SemaphoreSlim _sender_Semaphore;
    private DispatchWorker? _sendThread;
    private StateChangedHandler2? _sentBlocks;
    private int _currentTaskId = -1;
    private Queue<object> _sentBlocksQueue = [];
    private readonly Lock _sentBlocksLock = new();
    private readonly Lock _sentBlockExceptionLock = new();
    
    public QueuedPacketSender(IRemoteSession handler) : base(handler)
    {
        AddDisconnectedHandler((_, _) => _isDisconnected = true);
        Reset();
    }

    private void Reset()
    {
        ResetSentBlocksArray();
        ResetSendingThread();
    }

    private void ResetSentBlocksArray()
    {
        _sentBlocksQueue = new Queue<object>();
    }

    private void ResetSendingThread()
    {
        // Keeps a running sender worker: a new queue, token and worker are made only when none is
        // active.
        if (_sendAsyncTask is { IsCompleted: false }) return;

        DisposeConnectionRessources();

        _cancellationTokenSource = new CancellationTokenSource();
        _sender_Semaphore = new SemaphoreSlim(1, 1);
        
        _sendAsyncTask = Task.Factory.StartNew(SenderThread, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    private void DisposeConnectionRessources()
    {
        // With the discard flag the queue is capped at 500000 packets so TryAdd fails instead of
        // growing memory; otherwise it is unbounded.
        _sendQueueBlocking = GetConfig().HasFlag(ConnectionFlags3.DiscardPackectsOnThresholdReached) ? new BlockingCollection<byte[]>(500000) : new BlockingCollection<byte[]>();
    }

    public override void AddStatusHandler(StateChangedHandler2 value)
    {
        // Lock-free add: retries the compare-exchange until no other thread replaced the handler
        // list between read and write.
        var localHandler = _sentBlocks;
        StateChangedHandler2? newHandler;
        do
        {
            newHandler = localHandler;
            StateChangedHandler2 newLocalHandler = (StateChangedHandler2)Delegate.Combine(newHandler, value);
            localHandler = Interlocked.CompareExchange(ref _sentBlocks, newLocalHandler, newHandler);
        } while (localHandler != newHandler);
    }

    public override void RemoveStatusHandler(StateChangedHandler2 value)
    {
        var localHandler = _sentBlocks;
        StateChangedHandler2? newHandler;
        do
        {
            newHandler = localHandler;
            StateChangedHandler2? newLocalHandler = (StateChangedHandler2?)Delegate.Remove(newHandler, value);
            localHandler = Interlocked.CompareExchange(ref _sentBlocks, newLocalHandler, newHandler);
        } while (localHandler != newHandler);
    }
    
    public override void Connect(IPEndPoint endPoint)
    {
        Reset();
        Inner.Connect(endPoint);
    }

    public override void Connect(string ip, int port)
    {
        Reset();
        Inner.Connect(ip, port);
    }

    public override void Connect(string ip, int port, ConnectionSettings2 options)
    {
        Reset();
        Inner.Connect(ip, port, options);
    }

    public override void Connect(string ip, int port, ConnectionSettings2 options, string pathToServerCertificate, int publicKeySize, string publicKeyHashAlgorithm, string pathToClientCertificate)
    {
        Reset();
        Inner.Connect(ip, port, options, pathToServerCertificate, publicKeySize, publicKeyHashAlgorithm, pathToClientCertificate);
    }

    public override bool TrySend(byte[] bytes, int startIndex = 0, int? count = null)
    {
        count ??= bytes.Length - startIndex;
        
        if (!IsConnected()) return false;
        
        byte[] data;
        int start;
        int dataLength;

        if (HasCipher())
        {
            // Encrypted payloads are framed with a 2-byte length prefix in BitConverter byte
            // order; a payload over 65535 bytes would wrap in the ushort cast.
            var dtlsData = Cipher.PackageDataForDtlsSending(bytes, startIndex, count.Value);
            byte[] dataLengthBytes = BitConverter.GetBytes((ushort)dtlsData.Length);
            
            var prefixedData = new byte[dtlsData.Length + 2];
            
            Buffer.BlockCopy(dataLengthBytes, 0, prefixedData, 0, 2);
            Buffer.BlockCopy(dtlsData, 0, prefixedData, 2, dtlsData.Length);
            
            data = prefixedData;
            start = 0;
            dataLength = prefixedData.Length;
        }
        else
        {
            data = bytes;
            start = startIndex;
            dataLength = count.Value;
        }
        
        // Always copies, so the caller may reuse its buffer once TrySend returns.
        var dataToSend = new byte[dataLength];
        Buffer.BlockCopy(data, start, dataToSend, 0, dataLength);

        try
        {
            if (_sendQueueBlocking.IsAddingCompleted || _cancellationTokenSource.Token.IsCancellationRequested)
                return false;

            if (!_sendQueueBlocking.TryAdd(dataToSend))
            {
                // Only the first discarded packet is logged, until DisposeConnection clears the
                // flag.
                if (!_warningLogged)
                {
                    Log.Logger.Warning("Send buffer full. Discarding packet...");
                    _warningLogged = true;
                }

                return false;
            }
        }
        catch (Exception e)
        {
            // These exceptions are expected when the queue is completed or disposed during
            // shutdown, so they return false without logging.
            if (e is not (ObjectDisposedException or InvalidOperationException or NullReferenceException))
                Log.Logger.Error(e, "Exception while adding data to buffer");

            return false;
        }

        return true;
    }

    public override bool IsReady()
    {
        return Inner.IsReady();
    }

    protected override void OnReset()
    {
        try
        {
            // Stopping the dispatch worker and the sender under one lock keeps concurrent resets
            // from interleaving.
            using (_sentBlockExceptionLock.EnterScope())
            {
                StopDispatchThread();
                DisposeConnection();
            }
        }
        catch
        {
        }
    }

    private void StopDispatchThread()
    {
        if (_sendThread is not null && !_sendThread.IsStopping)
        {
            _sendThread.IsStopping = true;
            _sendThread?.Signal?.Set();

            var sendAndRecThread = _sendThread?.Thread;
            if (sendAndRecThread is not null)
                if (Environment.CurrentManagedThreadId != sendAndRecThread.ManagedThreadId && !sendAndRecThread.Join(1000))
                    Log.Logger.Error("Timeout while sending thread to join");
        }
    }

    private void DisposeConnection()
    {
        if (_sendAsyncTask is null) return;

        // When the sender worker itself resets, it must not wait for its own task, which would
        // deadlock.
        var isCalledInASeparatedThread = _currentTaskId != Environment.CurrentManagedThreadId;
        try
        {
            if (!_sendQueueBlocking.IsAddingCompleted) _sendQueueBlocking.CompleteAdding();

            // Completing the queue lets the worker drain and exit; it is cancelled only if it is
            // still running after five seconds.
            if (isCalledInASeparatedThread && !_sendAsyncTask.Wait(5000) && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
                
                if (!_sendAsyncTask.Wait(5000))
                    Log.Logger.Warning("Sending task not completed after cancellation.");
            }
        }
        catch (AggregateException exception)
        {
            var innerExceptions = exception.InnerExceptions;
            if (innerExceptions.All(e => e is TaskCanceledException || e is OperationCanceledException)) return;
            
            Log.Logger.Warning(exception, "Exception in stack of Sending Thread.");
        }
        finally
        {
            // Queue and token are disposed only once the worker has surely ended; otherwise they
            // are left for the running worker.
            var disposeNow = isCalledInASeparatedThread && _sendAsyncTask.IsCompleted;
            
            if (disposeNow)
            {
                _sendQueueBlocking?.Dispose();
                _sendQueueBlocking = null;
            
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;
            }
            
            _sendAsyncTask = null;
            _currentTaskId = -1;
            _warningLogged = false;
        }
    }

    protected override void OnError()
    {
        // An error frees the send slot so the worker can try the next packet.
        _sender_Semaphore.Release();
    }

    protected override void OnMessage(byte[] bytes, int startIndex, int count)
    {
        var bytesToQueue = new byte[count];
        Buffer.BlockCopy(bytes, startIndex, bytesToQueue, 0, count);
        
        AddBytesToSendingBufferQueue(bytesToQueue);
    }

    private void SenderThread()
    {
        IEnumerator<byte[]>? enumerator = null;
        byte[] dataToSend = null;
        try
        {
            _currentTaskId = Environment.CurrentManagedThreadId;
            enumerator = _sendQueueBlocking.GetConsumingEnumerable(_cancellationTokenSource.Token).GetEnumerator();
            while (enumerator.MoveNext())
            {
                var currentBytes = enumerator.Current;
                
                dataToSend = currentBytes;
                // One packet in flight at a time: the slot taken here is freed by OnError or right
                // away on a failed send.
                _sender_Semaphore.Wait(_cancellationTokenSource.Token);
                if (!Inner.TrySend(dataToSend, 0, dataToSend.Length))
                {
                    Log.Logger.Warning("Failed to send packet to server");
                    _sender_Semaphore.Release();
                }
            }
        }
        catch (OperationCanceledException)
        {
            return;
        }
        catch (Exception e)
        {
            Log.Logger.Error(e, "Exception while iterating Sending Queue");
        }
        finally
        {
            enumerator?.Dispose();
        }
    }

    private void RaiseUdpBlockJsonHandlerAsync()
    {
        var worker = new DispatchWorker();
        worker.Thread = new Thread(SentBlocksThreadHandler);
        _sendThread = worker;
        _sendThread.Thread.IsBackground = true;
        _sendThread.Thread.Start();
    }

    private void SentBlocksThreadHandler()
    {
        Queue<object>? sendBlocks = null;

        if (_sendThread is null) return;

        var senderThread = _sendThread;
        // Ends when this worker is replaced, stopped or disconnected, so an old worker never
        // handles packets after a reset.
        while (_sendThread == senderThread)
        {
            senderThread.Signal.WaitOne();

            if (Disposed || senderThread.IsStopping || _sendThread != senderThread || !IsConnected()) break;

            using (_sentBlocksLock.EnterScope())
            {
                // Swaps in a fresh queue under the lock so packets are dispatched outside it while
                // producers keep adding.
                sendBlocks = _sentBlocksQueue;
                ResetSentBlocksArray();
            }
            
            while (sendBlocks.Count > 0)
            {
                DispatchPacket(sendBlocks.Dequeue());
                if (Disposed || senderThread.IsStopping || _sendThread != senderThread || !IsConnected()) break;
            }
        }

        // Clears the field only if no newer worker has taken its place.
        if (_sendThread == senderThread)
            _sendThread = null;
    }

    protected virtual void DispatchPacket(object blockToSend)
    {
        byte[] data = (byte[])blockToSend;
        try
        {
            // Reads the handler list once so a concurrent add or remove cannot change it
            // mid-invoke; with no handlers the packet is dropped.
            var handlers = _sentBlocks;
            if (handlers is null) return;

            var handler = this;
            var args = new DataReceivedEventArgs { Data = data, Offset = 0, Length = data.Length };
            handlers.Invoke(handler, args);
        }
        catch (Exception exception)
        {
            Log.Logger.Error(exception, exception.Message);
        }
    }

    private sealed class DispatchWorker
    {
        public bool IsStopping;
        public Thread Thread;
        public AutoResetEvent Signal = new(false);
    }
}
