using Grpc.Core;
using Runtime.GrpcServices;
using Serilog;

/// <summary>
/// Base of the notification streams: holds one client stream from InitializeStream until
/// ResetStream, and writes each dispatched event to it, wrapped by the creator that
/// CreateHandlerMap gives for the event's type. Events with no creator are not sent.
/// </summary>
internal abstract class NotificationDispatcher<T> : IGrpcStreamWriter<T>
{
    private readonly object _writeLock = new();
    private IServerStreamWriter<T>? _stream;
    private IDictionary<Type, Delegate> _creators = new Dictionary<Type, Delegate>();

    public void InitializeStream(IServerStreamWriter<T> stream)
    {
        _creators = CreateHandlerMap();
        _stream = stream;
        OnStreamInitialized();
    }

    public void ResetStream()
    {
        OnStreamReset();
        lock (_writeLock)
        {
            _stream = null;
        }
    }

    protected abstract IDictionary<Type, Delegate> CreateHandlerMap();

    protected abstract void OnStreamInitialized();

    protected abstract void OnStreamReset();

    protected void Dispatch<TEvent>(TEvent data)
    {
        if (!_creators.TryGetValue(typeof(TEvent), out var creator))
            return;
        var message = ((Func<TEvent, T>)creator)(data);
        try
        {
            // A server stream allows one pending write, so events raised on several threads are
            // written one at a time.
            lock (_writeLock)
            {
                _stream?.WriteAsync(message).GetAwaiter().GetResult();
            }
        }
        catch (Exception e)
        {
            Log.Logger.Error(e, "Unable to send notification over grpc stream");
        }
    }
}
