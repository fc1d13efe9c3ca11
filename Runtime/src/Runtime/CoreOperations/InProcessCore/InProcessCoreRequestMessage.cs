using System.Threading.Tasks;

namespace Runtime.CoreOperations.InProcessCore;

public abstract class InProcessCoreRequestMessage<TMessageResponse> : IInProcessCoreRequestMessage
    where TMessageResponse : MessageResponse
{
    protected InProcessCoreRequestMessage(RequestMessageType type, MessageRequest request)
    {
        Type = type;
        Request = request;
        // Continuations run asynchronously: run inline, a caller's code would run on the server's
        // receive loop, and a later blocking call into the core from it would never be read.
        ResponseSource = new TaskCompletionSource<TMessageResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public RequestMessageType Type { get; init; }
    public MessageRequest Request { get; init; }
    public TaskCompletionSource<TMessageResponse> ResponseSource { get; init; }

    public void SetException(Exception exception) => ResponseSource.TrySetException(exception);
}
