namespace Runtime.API.Notifications;

/// <summary>
/// Methods providing subscription serevice for registration status change event
/// and passing detailed parameter information in an event args
/// </summary>
public interface IRuntimeEvent
{
    /// <summary>
    /// Event handler for handling <see cref="TextString.DeviceName"/> string property change
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain <see cref="TextString.DeviceName"/> (new value only)</param>
    public delegate void StringPropertyChangedHandler(object? sender, StringPropertyChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling <see cref="TextString.DeviceName"/> string property change
    /// </summary>
    event StringPropertyChangedHandler DeviceNameChanged;

    /// <summary>
    /// Subscription service for handling <see cref="TextString.DomainName"/> string property change
    /// </summary>
    event StringPropertyChangedHandler DomainNameChanged;

    /// <summary>
    /// Event handler for handling <see cref="IAccessServer.ConnectionStatus"/>
    /// integer enum property change
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain <see cref="IAccessServer.ConnectionStatus"/> (new value only)</param>
    public delegate void ConnectionStatusChangedHandler(object? sender, ConnectionStatusChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling <see cref="IAccessServer.ConnectionStatus"/>
    /// integer enum property change
    /// </summary>
    event ConnectionStatusChangedHandler ConnectionStatusChanged;

    /// <summary>
    /// Event handler for handling <see cref="RuntimeFeatures.CanRequestAssistanceRequest"/>
    /// bool property change
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain <see cref="RuntimeFeatures.CanRequestAssistanceRequest"/> (new value only)</param>
    public delegate void BoolPropertyChangedHandler(object? sender, BoolPropertyChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling <see cref="RuntimeFeatures.CanRequestAssistanceRequest"/>
    /// bool property change
    /// </summary>
    event BoolPropertyChangedHandler CanRequestAssistanceRequestChanged;

    /// <summary>
    /// Subscription service for handling <see cref="IRuntime.RequireInfoForAssistanceRequest"/>
    /// bool property change
    /// </summary>
    event BoolPropertyChangedHandler RequireInfoForAssistanceRequestChanged;

    /// <summary>
    /// Subscription service for handling <see cref="IRuntime.IsLocalUser"/>
    /// bool property change
    /// </summary>
    event BoolPropertyChangedHandler RegistrationStatusChanged;

    /// <summary>
    /// Subscription service for handling <see cref="IRuntime.HasOpenAssistanceRequest"/>
    /// bool property change
    /// </summary>
    event BoolPropertyChangedHandler AssistanceRequestStatusChanged;

    /// <summary>
    /// Event handler for handling <see cref="Anonymous"/> property change
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain <see cref="Anonymous"/> (new value only)</param>
    public delegate void AnonymousCredentialChangedHandler(object? sender, AnonymousCredentialChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling <see cref="Anonymous"/> property change
    /// </summary>
    event AnonymousCredentialChangedHandler AnonymousCredentialChanged;

    /// <summary>
    /// Event handler for handling <see cref="RegisterServer.LicenseStatus"/> integer property change
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain <see cref="RegisterServer.LicenseStatus"/> (new value only)</param>
    public delegate void LicenseStatusChangedEventHandler(object? sender, LicenseStatusChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling <see cref="RegisterServer.LicenseStatus"/> integer property change
    /// </summary>
    event LicenseStatusChangedEventHandler LicenseStatusChanged;

    /// <summary>
    /// Event handler for handling <see cref="RuntimeFeatures.Connections"/> integer property change
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain <see cref="RuntimeFeatures.Connections"/> (new value only)</param>
    public delegate void ConnectionsChangedEventHandler(object? sender, ConnectionsChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling <see cref="RuntimeFeatures.Connections"/> integer property change
    /// </summary>
    event ConnectionsChangedEventHandler ConnectionsChanged;

    /// <summary>
    /// Event handler for SSlErrorStatus property change
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain SslErrorStatus (new value only)</param>
    public delegate void SSLErrorStatusChangedEventHandler(object? sender, SslErrorStatusEventArgs e);

    /// <summary>
    /// Subscription service for handling SslErrorStatus property change
    /// </summary>
    event SSLErrorStatusChangedEventHandler SSLErrorStatusChanged;

    /// <summary>
    /// Event handler for handling registration failure
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">Contain <see cref="RegistrationErrorStatusEventArgs"/> (new value only)</param>
    public delegate void RegistrationErrorStatusChangedEventHandler(object? sender, RegistrationErrorStatusEventArgs e);

    /// <summary>
    /// Subscription service for handling registration failure
    /// </summary>
    event RegistrationErrorStatusChangedEventHandler RegistrationErrorStatusChanged;

    /// <summary>
    /// Event handler for handling change in Remote Device Connections via Galrivia
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">
    /// Contain <see cref="IRuntime.RemoteDeviceConnectionViaGalriviaStatus"/> (new value only)
    /// </param>
    public delegate void UecStatusChangedEventHandler(object? sender, UecStatusChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling change in Remote Device Connections via Galrivia
    /// </summary>
    event UecStatusChangedEventHandler UecStatusChanged;

    /// <summary>
    /// Event handler for handling runtime authorization request from a remote AccessServer.
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">
    /// Request to start remote device authorization
    /// </param>
    public delegate void RuntimeAuthorizationRequestedEventHandler(object? sender, RuntimeAuthorizationRequestedEventArgs e);

    /// <summary>
    /// Subscription service for handling runtime authorization request from a remote AccessServer.
    /// </summary>
    event RuntimeAuthorizationRequestedEventHandler RuntimeAuthorizationRequested;

    /// <summary>
    /// Event handler for handling incoming chat message.
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">
    /// Received chat message
    /// </param>
    public delegate void ChatMessageReceivedEventHandler(object? sender, ChatMessageReceivedEventArgs e);

    /// <summary>
    /// Subscription service for handling incoming chat message.
    /// </summary>
    event ChatMessageReceivedEventHandler ChatMessageReceived;

    /// <summary>
    /// Event handler for handling Web UI password protection change.
    /// </summary>
    /// <param name="sender">Object triggering the event, can be cast as <see cref="IRuntime"/> </param>
    /// <param name="e">
    /// Contain <see cref="IRuntime.WebUIPasswordProtection"/> (<see langword="true"/>, or <see langword="false"/></param>
    public delegate void WebUIPasswordProtectionChangedEventHandler(object? sender, WebUIPasswordProtectionChangedEventArgs e);

    /// <summary>
    /// Subscription service for handling Web UI password protection change.
    /// </summary>
    event WebUIPasswordProtectionChangedEventHandler WebUIPasswordProtectionChanged;

    /// <summary>
    /// Triggers all <see cref="IRuntimeEvent"/> events
    /// </summary>
    void TriggerAllEvents();
}
