namespace Runtime.LocalConnection;

/// <summary>
/// Local connection server provides an IPC server.
/// </summary>
public interface ILocalConnectionServer : IDisposable
{
    /// <summary>
    /// True while the server accepts local connections, which is after a successful StartListening
    /// and before StopListening or Dispose.
    /// </summary>
    bool IsListening { get; }

    /// <summary>
    /// Start listening through local connection.
    /// </summary>
    /// <returns>True, if local connection is started; otherwise, false.</returns>
    bool StartListening();

    /// <summary>
    /// Stop listening from local connection.
    /// </summary>
    void StopListening();
}
