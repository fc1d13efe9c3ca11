/*
 * Passes request messages from any number of senders to one reader through an unbounded channel. A
 * sender queues its message and then awaits that message's ResponseSource task; if the write fails
 * or is cancelled, that source is completed with the failure or cancellation. Disposing completes
 * the writer, so the reader's enumeration ends once queued messages are drained.
 */
using System.Runtime.CompilerServices;
using System.Threading.Channels;

namespace Runtime.CoreOperations.InProcessCore;

public class InProcessCoreChannel : IInProcessCoreRequestSender, IInProcessCoreRequestReceiver, IDisposable
{
    private readonly Channel<IInProcessCoreRequestMessage> _channel;

    public InProcessCoreChannel()
    {
        // Disabling synchronous continuations keeps a writer's call from running the reader's
        // continuation inline on its own thread.
        UnboundedChannelOptions options = new()
        {
            SingleReader = true,
            SingleWriter = false,
            AllowSynchronousContinuations = false
        };
        _channel = Channel.CreateUnbounded<IInProcessCoreRequestMessage>(options);
    }

    public async Task<TMessageResponse> SendMessageAsync<TMessageResponse>(
        InProcessCoreRequestMessage<TMessageResponse> messageRequest, CancellationToken cancellationToken = default)
        where TMessageResponse : MessageResponse
    {
        try
        {
            await _channel.Writer.WriteAsync(messageRequest, cancellationToken);
        }
        catch (OperationCanceledException)
        {
            messageRequest.ResponseSource.TrySetCanceled(cancellationToken);
        }
        catch (Exception ex)
        {
            messageRequest.ResponseSource.TrySetException(ex);
        }

        // After a successful write, this waits until a consumer completes ResponseSource; the
        // token is only used for the write.
        return await messageRequest.ResponseSource.Task;
    }

    public async IAsyncEnumerable<IInProcessCoreRequestMessage> ReceiveMessageAsync(
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        await foreach (IInProcessCoreRequestMessage message in _channel.Reader.ReadAllAsync(cancellationToken))
        {
            yield return message;
        }
    }

    public void Dispose()
    {
        // TryComplete returns false instead of throwing when already completed, so repeated
        // Dispose calls are harmless.
        _channel?.Writer.TryComplete();
    }
}
