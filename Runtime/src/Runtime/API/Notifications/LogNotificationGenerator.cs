/*
 * Turns log messages pushed by the buffered sink into an async stream: OnLog wraps each message in
 * a LogNotification and writes it to a channel, which GetNotificationsAsync drains. The
 * constructor subscribes and Dispose unsubscribes.
 */
using System.Runtime.CompilerServices;
using System.Threading.Channels;
using ZENSATIA.Common;
using Runtime.API.Middlewares;

namespace Runtime.API.Notifications;

public class LogNotificationGenerator : INotificationGenerator<LogNotification>
{
    private readonly Channel<LogNotification> _channel;
    private readonly ZENSATIA.Common.IBufferedSink _bufferedSink;

    public LogNotificationGenerator(ZENSATIA.Common.IBufferedSink bufferedSink)
    {
        _bufferedSink = bufferedSink;
        // Unbounded, so writes never wait for room. Many sink callbacks may write, but only one
        // enumeration should read at a time, and the reader may resume on the writer's thread.
        var channel = Channel.CreateUnbounded<LogNotification>(new UnboundedChannelOptions
            { SingleWriter = false, SingleReader = true, AllowSynchronousContinuations = true });
        _channel = channel;
        _bufferedSink.Subscribe(OnLog);
    }

    public async IAsyncEnumerable<LogNotification> GetNotificationsAsync(
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            // Cancellation during this wait ends the stream with an OperationCanceledException
            // rather than through the loop test.
            LogNotification? received =
                await _channel.Reader.ReadAsync(cancellationToken);

            yield return received!;
        }
    }

    public void Dispose()
    {
        _bufferedSink
            .Unsubscribe();
    }

    private async void OnLog(string message)
    {
        await WriteLogAsync(new LogNotification(message));
    }

    private async ValueTask WriteLogAsync(LogNotification logNotification)
    {
        await _channel.Writer.WriteAsync(logNotification);
    }
}
