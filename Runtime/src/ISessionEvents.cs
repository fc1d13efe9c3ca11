/// <summary>
/// The runtime's session events as the gRPC, COPC and web notifiers see them (implemented by
/// StatusNotifier): subscribe and unsubscribe per event kind; ClearSubscriptions replays the current
/// state to every handler.
/// </summary>
internal interface ISessionEvents
{
    delegate void StringPropertyChangedHandler(object? sender, Runtime.API.Notifications.StringPropertyChangedEventArgs e);
    delegate void AnonymousCredentialChangedHandler(object? sender, Runtime.API.Notifications.AnonymousCredentialChangedEventArgs e);
    delegate void BoolPropertyChangedHandler(object? sender, Runtime.API.Notifications.BoolPropertyChangedEventArgs e);
    delegate void StatusChangedHandler(object? sender, ServerConnectionPair e);
    delegate void LicenseStatusChangedHandler(object? sender, Runtime.API.Notifications.LicenseStatusChangedEventArgs e);
    delegate void DomainRegistrationStatusHandler(object? sender, Runtime.API.Notifications.DomainRegistrationStatusChangedEventArgs e);
    delegate void ConnectionsChangedHandler(object? sender, Runtime.API.Notifications.ConnectionsChangedEventArgs e);
    delegate void UecStatusChangedHandler(object? sender, Runtime.API.Notifications.UecStatusChangedEventArgs e);
    delegate void SslErrorStatusHandler(object? sender, Runtime.API.Notifications.SslErrorStatusEventArgs e);
    delegate void IdentityValidationErrorHandler(object? sender, Runtime.API.Notifications.IdentityValidationErrorOccurredEventArgs e);
    delegate void RuntimeAuthorizationRequestedHandler(object? sender, Runtime.API.Notifications.RuntimeAuthorizationRequestedEventArgs e);
    delegate void ChatMessageReceivedHandler(object? sender, Runtime.API.Notifications.ChatMessageReceivedEventArgs e);
    delegate void WebUIPasswordProtectionHandler(object? sender, Runtime.API.Notifications.WebUIPasswordProtectionChangedEventArgs e);

    void SubscribeStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler);
    void UnsubscribeStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler);
    void SubscribeAnonymousCredentialChanged(ISessionEvents.AnonymousCredentialChangedHandler handler);
    void UnsubscribeAnonymousCredentialChanged(ISessionEvents.AnonymousCredentialChangedHandler handler);
    void SubscribeBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler);
    void UnsubscribeBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler);
    void SubscribeBoolStateChanged(ISessionEvents.BoolPropertyChangedHandler handler);
    void UnsubscribeBoolStateChanged(ISessionEvents.BoolPropertyChangedHandler handler);
    void SubscribeStatusChanged(ISessionEvents.StatusChangedHandler handler);
    void UnsubscribeStatusChanged(ISessionEvents.StatusChangedHandler handler);
    void SubscribeLicenseStatusChanged(ISessionEvents.LicenseStatusChangedHandler handler);
    void UnsubscribeLicenseStatusChanged(ISessionEvents.LicenseStatusChangedHandler handler);
    void AttachStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler);
    void DetachStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler);
    void SubscribeDomainRegistrationChanged(ISessionEvents.DomainRegistrationStatusHandler handler);
    void UnsubscribeDomainRegistrationChanged(ISessionEvents.DomainRegistrationStatusHandler handler);
    void AttachBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler);
    void DetachBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler);
    void SubscribeConnectionsChanged(ISessionEvents.ConnectionsChangedHandler handler);
    void UnsubscribeConnectionsChanged(ISessionEvents.ConnectionsChangedHandler handler);
    void SubscribeUecStatusChanged(ISessionEvents.UecStatusChangedHandler handler);
    void UnsubscribeUecStatusChanged(ISessionEvents.UecStatusChangedHandler handler);
    void SubscribeSslErrorStatus(ISessionEvents.SslErrorStatusHandler handler);
    void UnsubscribeSslErrorStatus(ISessionEvents.SslErrorStatusHandler handler);
    void SubscribeIdentityValidationError(ISessionEvents.IdentityValidationErrorHandler handler);
    void UnsubscribeIdentityValidationError(ISessionEvents.IdentityValidationErrorHandler handler);
    void SubscribeAuthorizationRequested(ISessionEvents.RuntimeAuthorizationRequestedHandler handler);
    void UnsubscribeAuthorizationRequested(ISessionEvents.RuntimeAuthorizationRequestedHandler handler);
    void SubscribeChatMessageReceived(ISessionEvents.ChatMessageReceivedHandler handler);
    void UnsubscribeChatMessageReceived(ISessionEvents.ChatMessageReceivedHandler handler);
    void SubscribeWebUIPasswordProtectionChanged(ISessionEvents.WebUIPasswordProtectionHandler handler);
    void UnsubscribeWebUIPasswordProtectionChanged(ISessionEvents.WebUIPasswordProtectionHandler handler);
    void ClearSubscriptions();
}
