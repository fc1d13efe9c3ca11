/*
 * Turns change notifications from the host's agent controller, its server connection and an
 * optional registry watcher into the typed events of IRuntimeEvent. The constructor subscribes to
 * those sources. Their handlers map a property name or message code to one Trigger method, which
 * reads the current value from its source and invokes the matching delegate field if anything is
 * subscribed. TriggerAllEvents raises the state events with present values whether or not anything
 * changed. Dispose removes the constructor's subscriptions, and a second call returns at once.
 */
using System;
using System.Linq;


using static Runtime.API.Notifications.IRuntimeEvent;

namespace Runtime.API.Notifications
{
    internal class RuntimeEvent : IRuntimeEvent, IDisposable
    {
        /// <summary>
        /// Backing delegates for the custom add/remove accessors below. Each stays null until a
        /// handler is added, which is why every Trigger method invokes it with ?.Invoke.
        /// </summary>
        private StringPropertyChangedHandler deviceNameChanged;
        private AnonymousCredentialChangedHandler anonymousCredentialChanged;
        private BoolPropertyChangedHandler canRequestAssistanceRequestChanged;
        private BoolPropertyChangedHandler assistanceRequestStatusChanged;
        private ConnectionStatusChangedHandler connectionStatusChanged;
        private LicenseStatusChangedEventHandler licenseStatusChanged;
        private StringPropertyChangedHandler domainNameChanged;
        private BoolPropertyChangedHandler registrationStatusChanged;
        private BoolPropertyChangedHandler requireInfoForAssistanceRequestChanged;
        private ConnectionsChangedEventHandler connectionsChanged;
        private UecStatusChangedEventHandler uecStatusChanged;
        private SSLErrorStatusChangedEventHandler sslErrorStatusChanged;
        private RegistrationErrorStatusChangedEventHandler registrationErrorStatusChanged;
        private RuntimeAuthorizationRequestedEventHandler runtimeAuthorizationRequested;
        private ChatMessageReceivedEventHandler chatMessageReceived;
        private WebUIPasswordProtectionChangedEventHandler webUIPasswordProtectionChanged;

        /// <summary>
        /// Source of almost every value the events carry and of the PropertyChanged and
        /// NotificationReceived events this class listens to. It is taken from the host service in
        /// the constructor.
        /// </summary>
        private readonly AgentController fleckLog;
        /// <summary>
        /// Read from fleckLog.ServerConn once, in the constructor. Only ConnectionStatus changes on
        /// this object reach the ConnectionStatusChanged event.
        /// </summary>
        private readonly FailoverConnection serverConnection;
        /// <summary>
        /// Only created when OptionalFeatures.IsManageUecInstallationAvailable is true and
        /// otherwise left null. For that reason every use is guarded by the same flag.
        /// </summary>
        private readonly UecRegistryWatcher uecRegistryWatcher;
        /// <summary>
        /// Set at the end of Dispose(bool) so that later calls skip unsubscribing.
        /// </summary>
        private bool disposed;

        public RuntimeEvent(RuntimeHostService ubiquityRuntimeService)
        {
            fleckLog = ubiquityRuntimeService.FleckLog;
            // These subscriptions give fleckLog a reference back to this instance. It keeps
            // receiving and forwarding changes until Dispose removes them.
            fleckLog.PropertyChanged += FleckLog_PropertyChanged;
            fleckLog.NotificationReceived += FleckLog_NotificationReceived;
            // Registers a callback that receives password-protection updates; it must be removed
            // in Dispose through RemovePasswordProtectionStatusChanged.
            fleckLog.AddPasswordProtectionStatusChanged(WebUIPasswordProtectionUpdated);

            serverConnection = fleckLog.ServerConn;
            serverConnection.PropertyChanged += ServerConnection_PropertyChanged;

            // The same flag is checked again in TriggerUecStatusChangedEvent and Dispose. Those
            // checks rely on it keeping the value it had here, because the watcher only exists
            // when it was true at construction.
            if (OptionalFeatures.IsManageUecInstallationAvailable)
            {
                uecRegistryWatcher = new UecRegistryWatcher();
                uecRegistryWatcher.PropertyChanged += UecRegistryWatcher_PropertyChanged;
            }
        }

        /// <summary>
        /// Each event's add and remove combine into or remove from its delegate field. Delegates
        /// are immutable, so a Trigger call already invoking keeps the invocation list it read.
        /// </summary>
        public event StringPropertyChangedHandler DeviceNameChanged
        {
            add => deviceNameChanged += value;
            remove => deviceNameChanged -= value;
        }

        public event AnonymousCredentialChangedHandler AnonymousCredentialChanged
        {
            add => anonymousCredentialChanged += value;
            remove => anonymousCredentialChanged -= value;
        }

        public event BoolPropertyChangedHandler CanRequestAssistanceRequestChanged
        {
            add => canRequestAssistanceRequestChanged += value;
            remove => canRequestAssistanceRequestChanged -= value;
        }

        public event BoolPropertyChangedHandler AssistanceRequestStatusChanged
        {
            add => assistanceRequestStatusChanged += value;
            remove => assistanceRequestStatusChanged -= value;
        }

        public event ConnectionStatusChangedHandler ConnectionStatusChanged
        {
            add => connectionStatusChanged += value;
            remove => connectionStatusChanged -= value;
        }

        public event LicenseStatusChangedEventHandler LicenseStatusChanged
        {
            add => licenseStatusChanged += value;
            remove => licenseStatusChanged -= value;
        }

        public event StringPropertyChangedHandler DomainNameChanged
        {
            add => domainNameChanged += value;
            remove => domainNameChanged -= value;
        }

        public event BoolPropertyChangedHandler RegistrationStatusChanged
        {
            add => registrationStatusChanged += value;
            remove => registrationStatusChanged -= value;
        }

        public event BoolPropertyChangedHandler RequireInfoForAssistanceRequestChanged
        {
            add => requireInfoForAssistanceRequestChanged += value;
            remove => requireInfoForAssistanceRequestChanged -= value;
        }

        public event ConnectionsChangedEventHandler ConnectionsChanged
        {
            add => connectionsChanged += value;
            remove => connectionsChanged -= value;
        }

        public event UecStatusChangedEventHandler UecStatusChanged
        {
            add => uecStatusChanged += value;
            remove => uecStatusChanged -= value;
        }

        public event SSLErrorStatusChangedEventHandler SSLErrorStatusChanged
        {
            add => sslErrorStatusChanged += value;
            remove => sslErrorStatusChanged -= value;
        }

        public event RegistrationErrorStatusChangedEventHandler RegistrationErrorStatusChanged
        {
            add => registrationErrorStatusChanged += value;
            remove => registrationErrorStatusChanged -= value;
        }

        public event RuntimeAuthorizationRequestedEventHandler RuntimeAuthorizationRequested
        {
            add => runtimeAuthorizationRequested += value;
            remove => runtimeAuthorizationRequested -= value;
        }

        public event ChatMessageReceivedEventHandler ChatMessageReceived
        {
            add => chatMessageReceived += value;
            remove => chatMessageReceived -= value;
        }

        public event WebUIPasswordProtectionChangedEventHandler WebUIPasswordProtectionChanged
        {
            add => webUIPasswordProtectionChanged += value;
            remove => webUIPasswordProtectionChanged -= value;
        }

        /// <summary>
        /// Raises every state event with the values the sources hold now. Chat and authorization
        /// events are not included because they come from one-off notifications rather than stored
        /// state. The UEC event stays silent when the feature flag is off. The password-protection
        /// status is read from fleckLog.PasswordProtectionStatus, whereas on a change it comes from
        /// the callback argument.
        /// </summary>
        public void TriggerAllEvents()
        {
            TriggerCanRequestAssistanceRequestChangedEvent();
            TriggerRequireInfoForAssistanceRequestChangedEvent();
            TriggerAnonymousCredentialChangedEvent();
            TriggerLicenseStatusChangedEvent();
            TriggerDomainNameChangedEvent();
            TriggerDeviceNameChangedEvent();
            TriggerConnectionStatusChangedEvent();
            TriggerRegistrationStatusChangedEvent();
            TriggerConnectionsChangedEvent();
            TriggerUecStatusChangedEvent();
            TriggerAssistanceRequestStatusChangedEvent();
            TriggerRegistrationErrorStatusChangeEvent();
            TriggerSSLErrorStatusChangeEvent();
            TriggerWebUIPasswordProtectionChangedEvent(fleckLog.PasswordProtectionStatus);
        }

        private void FleckLog_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names not listed here are ignored. A registration-status change is raised
            // when IsAnonymous changes, and the connections list is raised on Sessions changes
            // even though the event reads ConnectionInfo.
            switch (e.PropertyName)
            {
                // The credential event carries both AnonymousID and AnonymousPassword, but it is
                // only triggered by AnonymousPassword. A change to AnonymousID alone is not raised
                // here.
                case nameof(fleckLog.AnonymousPassword): TriggerAnonymousCredentialChangedEvent(); return;
                case nameof(fleckLog.CanRequestAssistance): TriggerCanRequestAssistanceRequestChangedEvent(); return;
                case nameof(fleckLog.RequireInfoForAssistanceRequest): TriggerRequireInfoForAssistanceRequestChangedEvent(); return;
                // Likewise, the license event carries LicenseSerialNumber as well, yet only a
                // LicenseType change raises it.
                case nameof(fleckLog.LicenseType): TriggerLicenseStatusChangedEvent(); return;
                case nameof(fleckLog.DomainName): TriggerDomainNameChangedEvent(); return;
                case nameof(fleckLog.DeviceName): TriggerDeviceNameChangedEvent(); return;
                case nameof(fleckLog.IsAnonymous): TriggerRegistrationStatusChangedEvent(); return;
                case nameof(fleckLog.Sessions): TriggerConnectionsChangedEvent(); return;
                case nameof(fleckLog.LastRegistrationStatus): TriggerRegistrationErrorStatusChangeEvent(); return;
                case nameof(fleckLog.AssistanceRequested): TriggerAssistanceRequestStatusChangedEvent(); return;
                case nameof(fleckLog.SSLErrorStatus): TriggerSSLErrorStatusChangeEvent(); return;
            }
        }

        /// <summary>
        /// Callback registered in the constructor. It passes on the status it is given rather than
        /// re-reading it from fleckLog.
        /// </summary>
        private void WebUIPasswordProtectionUpdated(object sender, WebUIPasswordProtectionStatus status)
        {
            TriggerWebUIPasswordProtectionChangedEvent(status);
        }

        private void ServerConnection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other properties of the server connection are ignored.
            if (e.PropertyName == nameof(serverConnection.ConnectionStatus))
            {
                TriggerConnectionStatusChangedEvent();
            }
        }

        private void UecRegistryWatcher_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the Status property is forwarded, and any other property name falls through
            // without effect.
            switch (e.PropertyName)
            {
                case nameof(uecRegistryWatcher.Status): TriggerUecStatusChangedEvent(); return;
            }
        }

        /// <summary>
        /// The runtime type of data depends on eventId. A Chat message must carry a LoginPair and
        /// an authorization request a SignedMessage, or the cast throws InvalidCastException. Codes
        /// not listed are ignored.
        /// </summary>
        private void FleckLog_NotificationReceived(AgentMessageCode eventId, object data)
        {
            switch (eventId)
            {
                case AgentMessageCode.Chat:
                    var chat = (LoginPair)data;
                    chatMessageReceived?.Invoke(this, new ChatMessageReceivedEventArgs(chat.Secret, chat.Login));
                    break;
                case AgentMessageCode.RuntimeAccessAuthorizationRequest:
                    var authrequest = (SignedMessage)data;
                    // The message Body is passed to the Guid constructor, which throws if it is
                    // null or does not form a valid Guid. Sender and Recipient are forwarded
                    // unchanged.
                    runtimeAuthorizationRequested?.Invoke(this, new RuntimeAuthorizationRequestedEventArgs(new Guid(authrequest.Body), authrequest.Sender, authrequest.Recipient));
                    break;
            }
        }

        private void TriggerCanRequestAssistanceRequestChangedEvent()
        {
            canRequestAssistanceRequestChanged?.Invoke(this, new BoolPropertyChangedEventArgs(fleckLog.CanRequestAssistance));
        }

        private void TriggerAssistanceRequestStatusChangedEvent()
        {
            assistanceRequestStatusChanged?.Invoke(this, new BoolPropertyChangedEventArgs(fleckLog.AssistanceRequested));
        }

        private void TriggerRequireInfoForAssistanceRequestChangedEvent()
        {
            requireInfoForAssistanceRequestChanged?.Invoke(this, new BoolPropertyChangedEventArgs(fleckLog.RequireInfoForAssistanceRequest));
        }

        private void TriggerAnonymousCredentialChangedEvent()
        {
            anonymousCredentialChanged?.Invoke(this, new AnonymousCredentialChangedEventArgs(fleckLog.AnonymousID, fleckLog.AnonymousPassword));
        }

        private void TriggerLicenseStatusChangedEvent()
        {
            licenseStatusChanged?.Invoke(this, new LicenseStatusChangedEventArgs(fleckLog.LicenseSerialNumber, fleckLog.LicenseType));
        }

        private void TriggerDomainNameChangedEvent()
        {
            domainNameChanged?.Invoke(this, new StringPropertyChangedEventArgs(fleckLog.DomainName));
        }

        private void TriggerDeviceNameChangedEvent()
        {
            deviceNameChanged?.Invoke(this, new StringPropertyChangedEventArgs(fleckLog.DeviceName));
        }

        private void TriggerConnectionStatusChangedEvent()
        {
            connectionStatusChanged?.Invoke(this, new ConnectionStatusChangedEventArgs(serverConnection.ConnectionStatus));
        }

        private void TriggerRegistrationStatusChangedEvent()
        {
            // The event value is the inverse of IsAnonymous: true means the device is registered,
            // that is, not anonymous.
            registrationStatusChanged?.Invoke(this, new BoolPropertyChangedEventArgs(!fleckLog.IsAnonymous));
        }

        private void TriggerConnectionsChangedEvent()
        {
            // Builds one ConnectionInfo per session value. A session counts as local when its
            // alias is null or empty and its display name is not "RemoteSupportAgent". Every other
            // session is remote and keeps its alias. For example, alias "" with name "Console"
            // gives LocalConnectionInfo("Console"), while alias "" with name "RemoteSupportAgent"
            // gives RemoteConnectionInfo("RemoteSupportAgent", ""). The cast gives both branches
            // of the conditional a common type. Select is deferred, so Sessions is read when the
            // sequence is enumerated, not at this call.
            connectionsChanged?.Invoke(this,
                new ConnectionsChangedEventArgs(fleckLog.Sessions.Values.Select(c => string.IsNullOrEmpty(c.GetAlias()) && c.GetDisplayName() != ("RemoteSupportAgent")
                                                        ? (ConnectionInfo)new LocalConnectionInfo(c.GetDisplayName())
                                                        : new RemoteConnectionInfo(c.GetDisplayName(), c.GetAlias()))));
        }

        private void TriggerRegistrationErrorStatusChangeEvent()
        {
            registrationErrorStatusChanged?.Invoke(this,
                new RegistrationErrorStatusEventArgs(fleckLog.LastRegistrationStatus));
        }

        private void TriggerSSLErrorStatusChangeEvent()
        {
            sslErrorStatusChanged?.Invoke(this,
                new SslErrorStatusEventArgs(fleckLog.SSLErrorStatus));
        }

        private void TriggerWebUIPasswordProtectionChangedEvent(WebUIPasswordProtectionStatus status)
        {
            webUIPasswordProtectionChanged?.Invoke(this,
                new WebUIPasswordProtectionChangedEventArgs(status));
        }

        private void TriggerUecStatusChangedEvent()
        {
            // When the feature is unavailable the watcher is null, so nothing is raised even if
            // handlers are subscribed.
            if (OptionalFeatures.IsManageUecInstallationAvailable)
            {
                uecStatusChanged?.Invoke(this, new UecStatusChangedEventArgs(uecRegistryWatcher.Status));
            }
        }

        /// <summary>
        /// Runs the managed cleanup path of the dispose pattern and tells the garbage collector to
        /// skip finalization of this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false no subscriptions are touched, but the instance is still marked
        /// disposed. The method is virtual so that a derived class can extend cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
                fleckLog.PropertyChanged -= FleckLog_PropertyChanged;
                fleckLog.NotificationReceived -= FleckLog_NotificationReceived;
                // The password-protection callback is registered through AddPasswordProtectionStatusChanged
                // rather than an event, so it has its own removal call.
                fleckLog.RemovePasswordProtectionStatusChanged(WebUIPasswordProtectionUpdated);
                serverConnection.PropertyChanged -= ServerConnection_PropertyChanged;
                // Mirrors the constructor's check, so the watcher is only dereferenced when it was
                // created.
                if (OptionalFeatures.IsManageUecInstallationAvailable)
                {
                    uecRegistryWatcher.PropertyChanged -= UecRegistryWatcher_PropertyChanged;
                }

            }
            // Set outside the disposing branch, so any call marks the instance disposed and later
            // calls return immediately.
            disposed = true;
        }
    }
}
