using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Runtime.CoreOperations.InProcessCore;

/// <summary>
/// A request as the server sees it: its type and its payload.
/// </summary>
public interface IInProcessCoreRequestMessage
{
    RequestMessageType Type { get; }
    MessageRequest Request { get; }

    /// <summary>
    /// Fails the waiting caller when no processor handled the request.
    /// </summary>
    void SetException(Exception exception);
}

/// <summary>
/// Posts a request to the in-process core and waits for its answer.
/// </summary>
public interface IInProcessCoreRequestSender
{
    Task<TMessageResponse> SendMessageAsync<TMessageResponse>(InProcessCoreRequestMessage<TMessageResponse> messageRequest,
        CancellationToken cancellationToken = default)
        where TMessageResponse : MessageResponse;
}

/// <summary>
/// Yields the posted requests in arrival order.
/// </summary>
public interface IInProcessCoreRequestReceiver
{
    IAsyncEnumerable<IInProcessCoreRequestMessage> ReceiveMessageAsync(CancellationToken cancellationToken = default);
}

/// <summary>
/// Handles one kind of request and completes its response.
/// </summary>
public interface IInProcessCoreRequestProcessor<TMessageRequest, TMessage, TMessageResponse>
    where TMessageRequest : MessageRequest
    where TMessage : InProcessCoreRequestMessage<TMessageResponse>
    where TMessageResponse : MessageResponse
{
    Task ProcessMessageAsync(TMessage message);
}

/// <summary>
/// The client side of the in-process core.
/// </summary>
public interface IInProcessCoreClient : ICoreCertificateGenerator, ICoreRemoteDesktop, ICoreProcesses, ICoreFileTransfer,
    ICoreRestartRuntime, ICoreSECLauncher, ICoreRebootSystem
{
}
