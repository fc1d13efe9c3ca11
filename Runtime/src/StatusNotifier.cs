/*
 * Relays state changes from an AgentController, its server connection and, when IncludeBroadcast
 * is set, a UecRegistryWatcher to the delegates registered through the ISessionEvents subscribe
 * methods. The constructor hooks the source events. Each source handler maps a property name or
 * message code to an Invoke_ helper, which reads the current value from the source and hands it to
 * the matching delegate field in new event args. Subscribers join and leave those fields through
 * lock-free add and remove helpers. ClearSubscriptions pushes current values to the state
 * subscribers at once, and Dispose unhooks the sources so relaying stops.
 */
using System;
using System.Linq;
using System.Threading;
using Runtime;
using Runtime.API;
using Runtime.API.Notifications;
using ConnectionInfo = Runtime.API.Notifications.ConnectionInfo;

sealed class StatusNotifier : ISessionEvents, IDisposable
{
    /// <summary>
    /// Each of these multicast delegate fields is null while it has no subscribers. It is changed
    /// only through AddHandler and RemoveHandler, so callers on different threads can subscribe and
    /// unsubscribe concurrently.
    /// </summary>
    ISessionEvents.StringPropertyChangedHandler deviceNameChanged;
    ISessionEvents.AnonymousCredentialChangedHandler anonymousCredentialChanged;
    ISessionEvents.BoolPropertyChangedHandler canRequestAssistanceChanged;
    ISessionEvents.BoolPropertyChangedHandler assistanceRequestedChanged;
    ISessionEvents.StatusChangedHandler serverConnectionStatusChanged;
    ISessionEvents.LicenseStatusChangedHandler licenseStatusChanged;
    ISessionEvents.StringPropertyChangedHandler domainNameChanged;
    ISessionEvents.DomainRegistrationStatusHandler domainRegistrationStatusChanged;
    ISessionEvents.BoolPropertyChangedHandler requireInfoForAssistanceRequestChanged;
    ISessionEvents.ConnectionsChangedHandler connectionsChanged;
    ISessionEvents.UecStatusChangedHandler uecStatusChanged;
    ISessionEvents.SslErrorStatusHandler sslErrorStatus;
    ISessionEvents.IdentityValidationErrorHandler identityValidationErrorOccurred;
    ISessionEvents.RuntimeAuthorizationRequestedHandler runtimeAuthorizationRequested;
    ISessionEvents.ChatMessageReceivedHandler chatMessageReceived;
    ISessionEvents.WebUIPasswordProtectionHandler webUIPasswordProtectionChanged;
    /// <summary>
    /// Read in the constructor, in ReleaseHandlers and in Invoke_UecStatusChanged; IncludeBroadcast
    /// decides whether uecRegistryWatcher exists at all.
    /// </summary>
    readonly FeatureFlags2 settings;
    readonly AgentController agentManager;
    /// <summary>
    /// Taken from agentManager.ServerConn once at construction, so later changes to ServerConn are
    /// not followed.
    /// </summary>
    readonly FailoverConnection serverConnection;
    /// <summary>
    /// Stays null unless settings.IncludeBroadcast was true at construction, so every use is
    /// guarded by that flag.
    /// </summary>
    readonly Runtime.API.Notifications.UecRegistryWatcher uecRegistryWatcher;
    public StatusNotifier(AgentController agentManager, FeatureFlags2 settings)
    {
        this.agentManager = agentManager;
        this.settings = settings;
        // Subscribes to the four sources in turn; ReleaseHandlers removes the same handlers, so
        // any source added here must also be removed there.
        this.agentManager.PropertyChanged += AgentManager_PropertyChanged;
        this.agentManager.OnAgentNotificationEvent += AgentManager_OnAgentNotificationEvent;
        this.agentManager.AddPasswordProtectionStatusChanged(AgentManager_WebUIPasswordProtectionChanged);
        serverConnection = agentManager.ServerConn;
        serverConnection.PropertyChanged += ServerConnection_PropertyChanged;
        if (settings.IncludeBroadcast)
        {
            // Created only when broadcast is included; Invoke_UecStatusChanged and ReleaseHandlers
            // check the same flag before touching it.
            uecRegistryWatcher = new Runtime.API.Notifications.UecRegistryWatcher();
            uecRegistryWatcher.PropertyChanged += UecStatusWatcher_PropertyChanged;
        }
    }

    #region Subscriptions
    /// <summary>
    /// Lock-free append: read the field, build the combined list, and publish it only if the field
    /// still holds the list that was read. If another thread swapped the field in between,
    /// CompareExchange returns that newer list and the loop retries on it, so no concurrent
    /// subscription is lost. When the field is null, Delegate.Combine returns the handler itself.
    /// </summary>
    static void AddHandler<T>(ref T field, T handler) where T : Delegate
    {
        T current = field;
        T previous;
        do
        {
            previous = current;
            // Delegate.Combine makes a new invocation list and leaves previous untouched, which
            // keeps a copy already taken by an Invoke_ helper stable.
            var combined = (T)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref field, combined, previous);
        } while (!ReferenceEquals(current, previous));
    }
    /// <summary>
    /// Same compare-and-swap loop as AddHandler, with Delegate.Remove. Removing the last handler
    /// sets the field back to null. Removing a handler that was never added leaves the list as it
    /// was, and the swap still succeeds, so the call does nothing.
    /// </summary>
    static void RemoveHandler<T>(ref T field, T handler) where T : Delegate
    {
        T current = field;
        T previous;
        do
        {
            previous = current;
            var remaining = (T)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref field, remaining, previous);
        } while (!ReferenceEquals(current, previous));
    }
    /// <summary>
    /// Adds to deviceNameChanged; the Attach/Detach pair of the same handler type feeds
    /// domainNameChanged instead.
    /// </summary>
    public void SubscribeStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler)
    {
        AddHandler(ref deviceNameChanged, handler);
    }
    public void UnsubscribeStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler)
    {
        RemoveHandler(ref deviceNameChanged, handler);
    }
    public void SubscribeAnonymousCredentialChanged(ISessionEvents.AnonymousCredentialChangedHandler handler)
    {
        AddHandler(ref anonymousCredentialChanged, handler);
    }
    public void UnsubscribeAnonymousCredentialChanged(ISessionEvents.AnonymousCredentialChangedHandler handler)
    {
        RemoveHandler(ref anonymousCredentialChanged, handler);
    }
    /// <summary>
    /// Adds to canRequestAssistanceChanged; SubscribeBoolStateChanged feeds
    /// assistanceRequestedChanged and AttachBoolPropertyChanged feeds
    /// requireInfoForAssistanceRequestChanged, all with the same handler type.
    /// </summary>
    public void SubscribeBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler)
    {
        AddHandler(ref canRequestAssistanceChanged, handler);
    }
    public void UnsubscribeBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler)
    {
        RemoveHandler(ref canRequestAssistanceChanged, handler);
    }
    public void SubscribeBoolStateChanged(ISessionEvents.BoolPropertyChangedHandler handler)
    {
        AddHandler(ref assistanceRequestedChanged, handler);
    }
    public void UnsubscribeBoolStateChanged(ISessionEvents.BoolPropertyChangedHandler handler)
    {
        RemoveHandler(ref assistanceRequestedChanged, handler);
    }
    public void SubscribeStatusChanged(ISessionEvents.StatusChangedHandler handler)
    {
        AddHandler(ref serverConnectionStatusChanged, handler);
    }
    public void UnsubscribeStatusChanged(ISessionEvents.StatusChangedHandler handler)
    {
        RemoveHandler(ref serverConnectionStatusChanged, handler);
    }
    public void SubscribeLicenseStatusChanged(ISessionEvents.LicenseStatusChangedHandler handler)
    {
        AddHandler(ref licenseStatusChanged, handler);
    }
    public void UnsubscribeLicenseStatusChanged(ISessionEvents.LicenseStatusChangedHandler handler)
    {
        RemoveHandler(ref licenseStatusChanged, handler);
    }
    /// <summary>
    /// Adds to domainNameChanged, separate from the device-name list that
    /// SubscribeStringPropertyChanged uses.
    /// </summary>
    public void AttachStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler)
    {
        AddHandler(ref domainNameChanged, handler);
    }
    public void DetachStringPropertyChanged(ISessionEvents.StringPropertyChangedHandler handler)
    {
        RemoveHandler(ref domainNameChanged, handler);
    }
    public void SubscribeDomainRegistrationChanged(ISessionEvents.DomainRegistrationStatusHandler handler)
    {
        AddHandler(ref domainRegistrationStatusChanged, handler);
    }
    public void UnsubscribeDomainRegistrationChanged(ISessionEvents.DomainRegistrationStatusHandler handler)
    {
        RemoveHandler(ref domainRegistrationStatusChanged, handler);
    }
    /// <summary>
    /// Adds to requireInfoForAssistanceRequestChanged.
    /// </summary>
    public void AttachBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler)
    {
        AddHandler(ref requireInfoForAssistanceRequestChanged, handler);
    }
    public void DetachBoolPropertyChanged(ISessionEvents.BoolPropertyChangedHandler handler)
    {
        RemoveHandler(ref requireInfoForAssistanceRequestChanged, handler);
    }
    public void SubscribeConnectionsChanged(ISessionEvents.ConnectionsChangedHandler handler)
    {
        AddHandler(ref connectionsChanged, handler);
    }
    public void UnsubscribeConnectionsChanged(ISessionEvents.ConnectionsChangedHandler handler)
    {
        RemoveHandler(ref connectionsChanged, handler);
    }
    public void SubscribeUecStatusChanged(ISessionEvents.UecStatusChangedHandler handler)
    {
        AddHandler(ref uecStatusChanged, handler);
    }
    public void UnsubscribeUecStatusChanged(ISessionEvents.UecStatusChangedHandler handler)
    {
        RemoveHandler(ref uecStatusChanged, handler);
    }
    public void SubscribeSslErrorStatus(ISessionEvents.SslErrorStatusHandler handler)
    {
        AddHandler(ref sslErrorStatus, handler);
    }
    public void UnsubscribeSslErrorStatus(ISessionEvents.SslErrorStatusHandler handler)
    {
        RemoveHandler(ref sslErrorStatus, handler);
    }
    public void SubscribeIdentityValidationError(ISessionEvents.IdentityValidationErrorHandler handler)
    {
        AddHandler(ref identityValidationErrorOccurred, handler);
    }
    public void UnsubscribeIdentityValidationError(ISessionEvents.IdentityValidationErrorHandler handler)
    {
        RemoveHandler(ref identityValidationErrorOccurred, handler);
    }
    public void SubscribeAuthorizationRequested(ISessionEvents.RuntimeAuthorizationRequestedHandler handler)
    {
        AddHandler(ref runtimeAuthorizationRequested, handler);
    }
    public void UnsubscribeAuthorizationRequested(ISessionEvents.RuntimeAuthorizationRequestedHandler handler)
    {
        RemoveHandler(ref runtimeAuthorizationRequested, handler);
    }
    public void SubscribeChatMessageReceived(ISessionEvents.ChatMessageReceivedHandler handler)
    {
        AddHandler(ref chatMessageReceived, handler);
    }
    public void UnsubscribeChatMessageReceived(ISessionEvents.ChatMessageReceivedHandler handler)
    {
        RemoveHandler(ref chatMessageReceived, handler);
    }
    public void SubscribeWebUIPasswordProtectionChanged(ISessionEvents.WebUIPasswordProtectionHandler handler)
    {
        AddHandler(ref webUIPasswordProtectionChanged, handler);
    }
    public void UnsubscribeWebUIPasswordProtectionChanged(ISessionEvents.WebUIPasswordProtectionHandler handler)
    {
        RemoveHandler(ref webUIPasswordProtectionChanged, handler);
    }
    #endregion //Subscriptions

    /// <summary>
    /// Despite its name, it removes no handlers. It raises each state notification with the values
    /// the sources hold now, so every current subscriber receives a full snapshot. Chat messages
    /// and authorization requests are left out because they carry no stored state to resend.
    /// Helpers with no subscribers return at once.
    /// </summary>
    public void ClearSubscriptions()
    {
        Invoke_CanRequestAssistanceChanged();
        Invoke_RequireInfoForAssistanceRequestChanged();
        Invoke_AnonymousCredentialChanged();
        Invoke_LicenseStatusChanged();
        Invoke_DomainNameChanged();
        Invoke_DeviceNameChanged();
        Invoke_ServerConnectionStatusChanged();
        Invoke_DomainRegistrationStatusChanged();
        Invoke_ConnectionsChanged();
        // Safe even when broadcast is off, because Invoke_UecStatusChanged returns before touching
        // the missing watcher.
        Invoke_UecStatusChanged();
        Invoke_AssistanceRequestedChanged();
        Invoke_IdentityValidationErrorOccurred();
        Invoke_SslErrorStatus();
        // The password status comes from the agent property here, while the live path in
        // AgentManager_WebUIPasswordProtectionChanged passes the value supplied by the event.
        Invoke_WebUIPasswordProtectionChanged(agentManager.PasswordProtectionStatus);
    }
    void AgentManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(agentManager.LicenseType))
        {
            Invoke_LicenseStatusChanged();
        }
        else if (e.PropertyName == ObfuscatedStrings.GetString(1865653481))
        {
            Invoke_ConnectionsChanged();
        }
        else if (e.PropertyName == nameof(agentManager.DeviceName))
        {
            Invoke_DeviceNameChanged();
        }
        else if (e.PropertyName == nameof(agentManager.DomainName))
        {
            Invoke_DomainNameChanged();
        }
        else if (e.PropertyName == ObfuscatedStrings.GetString(1865653301))
        {
            Invoke_DomainRegistrationStatusChanged();
        }
        else if (e.PropertyName == ObfuscatedStrings.GetString(1865653469))
        {
            Invoke_AnonymousCredentialChanged();
        }
        else if (e.PropertyName == nameof(agentManager.CanRequestAssistance))
        {
            Invoke_CanRequestAssistanceChanged();
        }
        else if (e.PropertyName == nameof(agentManager.AssistanceRequested))
        {
            Invoke_AssistanceRequestedChanged();
        }
        else if (e.PropertyName == nameof(agentManager.RequireInfoForAssistanceRequest))
        {
            Invoke_RequireInfoForAssistanceRequestChanged();
        }
        else if (e.PropertyName == ObfuscatedStrings.GetString(1865653570))
        {
            Invoke_IdentityValidationErrorOccurred();
        }
        else if (e.PropertyName == nameof(agentManager.SSLErrorStatus))
        {
            Invoke_SslErrorStatus();
        }
    }
    void AgentManager_WebUIPasswordProtectionChanged(object sender, WebUIPasswordProtectionStatus passwordProtectionStatus)
    {
        Invoke_WebUIPasswordProtectionChanged(passwordProtectionStatus);
    }
    /// <summary>
    /// A change to either the actual or the requested connection status raises the same
    /// notification, whose args carry both values, so a subscriber always sees the pair together.
    /// </summary>
    void ServerConnection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(serverConnection.ConnectionStatus) ||
            e.PropertyName == nameof(serverConnection.RequestedServerConnectionStatus))
        {
            Invoke_ServerConnectionStatusChanged();
        }
    }
    /// <summary>
    /// Only the Status property of the watcher matters; other property names are ignored.
    /// </summary>
    void UecStatusWatcher_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Runtime.API.Notifications.UecRegistryWatcher.Status))
        {
            Invoke_UecStatusChanged();
        }
    }
    /// <summary>
    /// The type of message depends on the code, and the casts below throw InvalidCastException if
    /// the two don't match. Codes other than these two are ignored.
    /// </summary>
    void AgentManager_OnAgentNotificationEvent(AgentMessageCode messageCode, object message)
    {
        switch (messageCode)
        {
            case AgentMessageCode.Chat:
                {
                    var chatPacket = (LoginPair)message;
                    // The chat args receive the pair's Secret first and its Login second.
                    chatMessageReceived?.Invoke(this, new Runtime.API.Notifications.ChatMessageReceivedEventArgs(chatPacket.Secret, chatPacket.Login));
                }
                break;

            case AgentMessageCode.RuntimeAccessAuthorizationRequest:
                {
                    var req = (SignedMessage)message;
                    // new Guid(byte[]) requires exactly 16 bytes in req.Body and throws
                    // ArgumentException otherwise.
                    runtimeAuthorizationRequested?.Invoke(this, new Runtime.API.Notifications.RuntimeAuthorizationRequestedEventArgs(new Guid(req.Body), req.Sender, req.Recipient));
                }
                break;
        }
    }
    #region API helper functions
    /// <summary>
    /// Each helper copies the field to a local before the null check, so an unsubscribe on another
    /// thread between the check and the call cannot leave a null to invoke. The value is read from
    /// the source when the helper runs, not taken from the change event.
    /// </summary>
    void Invoke_CanRequestAssistanceChanged()
    {
        var handler = canRequestAssistanceChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.BoolPropertyChangedEventArgs(agentManager.CanRequestAssistance));
    }
    void Invoke_AssistanceRequestedChanged()
    {
        var handler = assistanceRequestedChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.BoolPropertyChangedEventArgs(agentManager.AssistanceRequested));
    }
    void Invoke_RequireInfoForAssistanceRequestChanged()
    {
        var handler = requireInfoForAssistanceRequestChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.BoolPropertyChangedEventArgs(agentManager.RequireInfoForAssistanceRequest));
    }
    void Invoke_AnonymousCredentialChanged()
    {
        var handler = anonymousCredentialChanged;
        if (handler == null) return;
        // ID and password are read one after the other, so a change between the two reads could
        // deliver a mixed pair.
        handler(this, new Runtime.API.Notifications.AnonymousCredentialChangedEventArgs(agentManager.AnonymousID, agentManager.AnonymousPassword));
    }
    void Invoke_LicenseStatusChanged()
    {
        var handler = licenseStatusChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.LicenseStatusChangedEventArgs(agentManager.LicenseSerialNumber, agentManager.LicenseType));
    }
    void Invoke_DeviceNameChanged()
    {
        var handler = deviceNameChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.StringPropertyChangedEventArgs(agentManager.DeviceName));
    }
    void Invoke_DomainNameChanged()
    {
        var handler = domainNameChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.StringPropertyChangedEventArgs(agentManager.DomainName));
    }
    void Invoke_DomainRegistrationStatusChanged()
    {
        var handler = domainRegistrationStatusChanged;
        if (handler == null) return;
        // Registered is reported as the inverse of IsAnonymous: an anonymous agent yields false.
        handler(this, new Runtime.API.Notifications.DomainRegistrationStatusChangedEventArgs(!agentManager.IsAnonymous, agentManager.DeviceID, agentManager.DomainGuid, agentManager.TenantGuid));
    }
    void Invoke_ServerConnectionStatusChanged()
    {
        var handler = serverConnectionStatusChanged;
        if (handler == null) return;
        // Both statuses are read again from the connection here, whichever of the two triggered
        // the change.
        handler(this, new ServerConnectionPair(serverConnection.ConnectionStatus, serverConnection.RequestedServerConnectionStatus));
    }
    void Invoke_ConnectionsChanged()
    {
        var handler = connectionsChanged;
        if (handler == null) return;
        // LINQ Select is lazy, so the session values are mapped only when the sequence is
        // enumerated, not at this call.
        handler(this, new Runtime.API.Notifications.ConnectionsChangedEventArgs(agentManager.Sessions.Values.Select(e =>
        {
            // A session becomes remote info when it has a non-empty alias, or when its display
            // name equals the looked-up string even without an alias. Any other session becomes
            // local info with its display name only. For example, alias "" with any other name
            // gives LocalConnectionInfo.
            if (!string.IsNullOrEmpty(e.GetAlias()) || e.GetDisplayName() == ObfuscatedStrings.GetString(1865653507))
                return new Runtime.API.Notifications.RemoteConnectionInfo(e.GetDisplayName(), e.GetAlias()) as ConnectionInfo;
            return new Runtime.API.Notifications.LocalConnectionInfo(e.GetDisplayName()) as ConnectionInfo;
        })));
    }
    void Invoke_IdentityValidationErrorOccurred()
    {
        var handler = identityValidationErrorOccurred;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.IdentityValidationErrorOccurredEventArgs(agentManager.LastRegistrationStatus));
    }
    void Invoke_SslErrorStatus()
    {
        var handler = sslErrorStatus;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.SslErrorStatusEventArgs(agentManager.SSLErrorStatus));
    }
    void Invoke_WebUIPasswordProtectionChanged(WebUIPasswordProtectionStatus passwordProtectionStatus)
    {
        var handler = webUIPasswordProtectionChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.WebUIPasswordProtectionChangedEventArgs(passwordProtectionStatus));
    }
    void Invoke_UecStatusChanged()
    {
        // Checked first because uecRegistryWatcher is null when broadcast is off; without this
        // guard ClearSubscriptions would throw when it reads Status.
        if (!settings.IncludeBroadcast) return;
        var handler = uecStatusChanged;
        if (handler == null) return;
        handler(this, new Runtime.API.Notifications.UecStatusChangedEventArgs(uecRegistryWatcher.Status));
    }
    #endregion //API helper function

    #region IDisposable
    // Flag: Has Dispose already been called?
    bool disposed = false;

    // Public implementation of Dispose pattern callable by consumers.
    public void Dispose()
    {
        // Passing true unhooks every source event so the sources stop calling back into this
        // object.
        ReleaseHandlers(true);
        GC.SuppressFinalize(this);
    }

    // Protected implementation of Dispose pattern.
    protected void ReleaseHandlers(bool disposing)
    {
        // The disposed flag makes a second call do nothing, so the event removals run at most
        // once.
        if (disposed)
            return;

        // With disposing false, nothing is unhooked and the object is just marked disposed.
        if (disposing)
        {
            agentManager.PropertyChanged -= AgentManager_PropertyChanged;
            agentManager.OnAgentNotificationEvent -= AgentManager_OnAgentNotificationEvent;
            agentManager.RemovePasswordProtectionStatusChanged(AgentManager_WebUIPasswordProtectionChanged);
            serverConnection.PropertyChanged -= ServerConnection_PropertyChanged;
            // Mirrors the constructor: the watcher was hooked only under this flag, so it is
            // unhooked only under it.
            if (settings.IncludeBroadcast)
            {
                uecRegistryWatcher.PropertyChanged -= UecStatusWatcher_PropertyChanged;
            }
        }
        disposed = true;
    }
    #endregion //IDisposable
}
