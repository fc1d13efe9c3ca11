using Grpc.Core;

namespace Runtime.Grpc.Server;

/// <summary>
///     This interface represents an output stream that can be used as a response to a gRPC request.
/// </summary>
/// <typeparam name="T">The type of the messages that can be written to the stream.</typeparam>
public interface IGrpcStreamWriter<T>
{
    /// <summary>
    ///     Sets the gRPC streaming interface that will be used as a response to a gRPC request.
    /// </summary>
    /// <param name="stream">An instance of the IServerStreamWriter interface that will be used to send messages to the client.</param>
    void InitializeStream(IServerStreamWriter<T> stream);

    /// <summary>
    ///     Removes the current gRPC streaming interface, which was set by the InitializeStream method.
    /// </summary>
    void ResetStream();
}
