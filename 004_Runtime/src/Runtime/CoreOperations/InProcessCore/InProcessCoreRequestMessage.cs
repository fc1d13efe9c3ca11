using System.Threading.Tasks;

namespace Runtime.CoreOperations.InProcessCore;

public abstract class InProcessCoreRequestMessage<TMessageResponse> : IInProcessCoreRequestMessage
    where TMessageResponse : MessageResponse
{
    protected InProcessCoreRequestMessage(RequestMessageType type, MessageRequest request)
    {
        Type = type;
        Request = request;
        // Created without options, so the awaiting caller's continuation may run inline on the
        // thread that completes the response.
        ResponseSource = new TaskCompletionSource<TMessageResponse>();
    }

    public RequestMessageType Type { get; init; }
    public MessageRequest Request { get; init; }
    public TaskCompletionSource<TMessageResponse> ResponseSource { get; init; }
}
