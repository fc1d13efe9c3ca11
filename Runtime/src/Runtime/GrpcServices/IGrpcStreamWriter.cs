using Grpc.Core;

namespace Runtime.GrpcServices;

/// <summary>
/// IGrpcStreamWriter wraps an gRPC stream.
/// Enables the use of multi-threading when using asynchronous gRPC methods.
/// </summary>
public interface IGrpcStreamWriter<T>
{
    /// <summary>
    /// Setter for gRPC stream.
    /// </summary>
    /// <param name="stream">Server stream writer of type T.</param>
    void InitializeStream(IServerStreamWriter<T> stream);

    /// <summary>
    /// Sets the stream of to null.
    /// </summary>
    void ResetStream();
}
