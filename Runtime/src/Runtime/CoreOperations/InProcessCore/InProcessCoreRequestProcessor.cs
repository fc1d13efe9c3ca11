/*
 * Runs a subclass's handler on a queued in-process request and settles the message's response
 * source with the handler's result or exception. The message's request is cast to the handler's
 * request type, so a mismatched request surfaces as a cast exception. Failures are logged and
 * handed to the waiting caller rather than rethrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Runtime.CoreOperations.InProcessCore;

public abstract class InProcessCoreRequestProcessor<TMessageRequest, TMessage, TMessageResponse>
    : IInProcessCoreRequestProcessor<TMessageRequest, TMessage, TMessageResponse>
    where TMessageRequest : MessageRequest
    where TMessage : InProcessCoreRequestMessage<TMessageResponse>
    where TMessageResponse : MessageResponse
{
    private readonly ILogger<InProcessCoreRequestProcessor<TMessageRequest, TMessage, TMessageResponse>> logger;

    protected InProcessCoreRequestProcessor(
        ILogger<InProcessCoreRequestProcessor<TMessageRequest, TMessage, TMessageResponse>> logger)
    {
        this.logger = logger;
    }

    public async Task ProcessMessageAsync(TMessage message)
    {
        try
        {
            var response = await ProcessMessageAsync((TMessageRequest)message.Request);
            // TrySetResult leaves an already-settled response source, for example one faulted
            // through SetException, unchanged instead of throwing.
            message.ResponseSource.TrySetResult(response);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to process {messagType} in process.", message.Type);
            message.ResponseSource.TrySetException(ex);
        }
    }

    protected abstract Task<TMessageResponse> ProcessMessageAsync(TMessageRequest payload);
}
