namespace Runtime.API;

/// <summary>
/// Used to register a Runtime device to an ISL AccessServer
/// and relay/share Runtime’s web interface to clients prior
/// to UEC being enabled
/// </summary>
public interface IAccessServer
{
    /// <summary>
    /// Indicates if a Runtime device is registered with an AccessServer
    /// </summary>
    bool IsRegistered { get; }

    /// <summary>
    /// Indicates if a Runtime device is connected with its registered AccessServer.
    /// </summary>
    bool IsConnected { get; }

    /// <summary>
    /// Indicates if a Runtime device is disconnected (with an error state) from its
    /// registered AccessServer.
    /// </summary>
    bool IsDisconnected { get; }

    /// <summary>
    /// Anonymous Id generated locally which acts as the username to access the web
    /// interface from an AccessServer
    /// </summary>
    /// <example>
    /// s8x5JD3h
    /// </example>
    string AnonymousId { get; }

    /// <summary>
    /// Anonymous password generated locally which acts as the password to access the
    /// web interface from an AccessServer
    /// </summary>
    /// <example>
    /// ShW9S3PGeT
    /// </example>
    string AnonymousPassword { get; }

    /// <summary>
    /// Indicates if an assistance request form is required to open an
    /// assistance request
    /// </summary>
    bool RequiresInfoAssistanceRequest { get; }

    /// <summary>
    /// Indicates if an assistance request can be opened. This is linked to
    /// <see cref="RequiresInfoAssistanceRequest"/>. If assistance request form
    /// information is required, it forces the information to supplied first before
    /// an assistance request can be opened.
    /// </summary>
    /// <remarks>If <see cref="RequiresInfoAssistanceRequest"/> is false then this
    /// property is always true</remarks>
    bool CanOpenAssistanceRequest { get; }

    /// <summary>
    /// Indicates if an assistance request is currently open regardless of connection
    /// status to an AccessServer.
    /// </summary>
    /// <remarks>
    /// The remote access session count will not increase if the Runtime device loses
    /// its connection to the AccessServer regardless of whether an assistance request
    /// has been opened or not.
    /// </remarks>
    bool HasOpenAssistanceRequest { get; }

    /// <summary>
    /// The number of remote access session count.
    /// </summary>
    /// <remarks>
    /// The count will decrease when a remote session has completed. Conditions where
    /// the count will decrease includes ending the remote session if the remote session
    /// has been established; or, when a request has been cancelled and no remote session
    /// had been established.
    /// </remarks>
    int RemoteAccessSessionCount { get; }

    /// <summary>
    /// The <see cref="API.AccessServerConnectionStatus">AccessServerConnectionStatus</see>
    /// enum corresponding value.
    /// </summary>
    /// <remarks>
    /// This property is the backing field of <see cref="AccessServerConnectionStatus"/>
    /// </remarks>
    int ConnectionStatus { get; }

    /// <summary>
    /// Command for connecting a Runtime device to its registered AccessServer.
    /// </summary>
    /// <exception cref="Exceptions.InvalidOperationException">AccessServer connection
    /// status is not appropriate for the specified operation.</exception>
    void Connect();

    /// <summary>
    /// Command for disconnecting a Runtime device from its registered AccessServer.
    /// </summary>
    /// <exception cref="Exceptions.InvalidOperationException">AccessServer connection
    /// status is not appropriate for the specified operation.</exception>
    void Disconnect();

    /// <summary>
    /// Command for opening an assistance request with Runtime device's registered
    /// AccessServer.
    /// </summary>
    /// <param name="requestName">Name of the person requesting the session.</param>
    /// <param name="requestContactInfo">Contact Information of the person requesting the
    /// session</param>
    /// <param name="requestDescription">A short description of the assistance needed.</param>
    /// <exception cref="Exceptions.InvalidOperationException">AccessServer connection
    /// status is not appropriate for the specified operation.</exception>
    void OpenAssistanceRequest(string requestName, string requestContactInfo,
        string requestDescription);

    /// <summary>
    /// Command for closing an assistance request with Runtime device's registered
    /// AccessServer.
    /// </summary>
    /// <exception cref="Exceptions.InvalidOperationException">AccessServer connection
    /// status is not appropriate for the specified operation.</exception>
    void CloseAssistanceRequest();

    /// <summary>
    /// Command for requesting a new username and password pair, done through seperate
    /// requests.
    /// Runtime will generates a random 8-32 character long alphanumeric (latin)
    /// credentials that can be used to access the web interface.
    /// The new credentials are pushed to the connected AccessServer in order to replace the
    /// the default security credentials which protect the web interface. When the runtime device
    /// is online (e.g. not downloading updates) UEC session can be enabled, so if the UEC feature
    /// is restricted the user won't be able to just open the web interface.
    /// </summary>
    /// <exception cref="Exceptions.InvalidOperationException">AccessServer connection
    /// status is not appropriate for the specified operation.</exception>
    void RequestPasswordChange();

    /// <summary>
    /// Command to export AccessServer connection logs
    /// </summary>
    /// <param name="From">Start of the logs timestamp</param>
    /// <param name="To">End of the logs timestamp</param>
    void RequestConnectionLogsExport(DateTimeOffset From, DateTimeOffset To);

    /// <summary>
    /// Command to delete all Runtime's identity attempt
    /// </summary>
    void ResetIdentity();
}
