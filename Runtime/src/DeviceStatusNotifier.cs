/*
 * Turns the change events raised by an ISessionEvents source into one stream of typed
 * notifications. The constructor creates an unbounded channel and then passes one handler method
 * per event kind to the service. Each handler wraps the event data in a matching notification
 * record, sometimes mapping codes through NotificationEnum, and hands it to PublishAsync, which
 * writes it to the channel. One consumer drains the channel in arrival order through
 * GetNotificationsAsync. Dispose hands the same handler methods back to the service's unsubscribe
 * and detach calls, and a flag makes it run once.
 */
using Runtime.API.Notifications;
using Serilog;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Channels;

internal sealed class DeviceStatusNotifier : INotificationGenerator<DeviceStatusNotification>, IDisposable
{
    // MARK: private fields
    private readonly Channel<DeviceStatusNotification> _eventChannel;
    /// <summary>
    /// Kept only so that Dispose can hand the same handlers back to the service that received them.
    /// </summary>
    private readonly ISessionEvents _deviceStatusService;
    /// <summary>
    /// Set by Dispose12 so that the detach calls run at most once.
    /// </summary>
    private bool disposedValue;

    public DeviceStatusNotifier(ISessionEvents deviceStatusService)
    {
        // The channel is unbounded, so WriteAsync never waits for space and an event handler is
        // never held up by a slow reader. Notifications queue in memory until they are read. It
        // exists before any handler is attached, as an event may come from another thread at once.
        Channel<DeviceStatusNotification> channel = Channel.CreateUnbounded<DeviceStatusNotification>(new UnboundedChannelOptions
        {
            SingleWriter = false,
            SingleReader = true,
            AllowSynchronousContinuations = true
        });
        this._eventChannel = channel;
        // Each method group makes a new delegate, but delegates over the same method and target
        // compare equal, so the matching calls in Dispose12 can remove these handlers. Any event
        // added here needs its counterpart there.
        deviceStatusService.SubscribeStringPropertyChanged(this.OnDeviceNameChanged);
        deviceStatusService.AttachStringPropertyChanged(this.OnDomainNameChanged);
        deviceStatusService.SubscribeDomainRegistrationChanged(this.OnDomainRegistrationStatusChanged);
        deviceStatusService.SubscribeBoolPropertyChanged(this.OnCanOpenAssistanceRequestChanged);
        deviceStatusService.AttachBoolPropertyChanged(this.OnRequireInfoForAssistanceRequestChanged);
        deviceStatusService.SubscribeAnonymousCredentialChanged(this.OnAnonymousCredentialChanged);
        deviceStatusService.SubscribeBoolStateChanged(this.OnAssistanceRequestStatusChanged);
        deviceStatusService.SubscribeLicenseStatusChanged(this.OnLicenseStatusChanged);
        deviceStatusService.SubscribeStatusChanged(this.OnConnectionStatusChanged);
        deviceStatusService.SubscribeConnectionsChanged(this.OnConnectionsChanged);
        deviceStatusService.SubscribeIdentityValidationError(this.OnIdentityValidationError);
        deviceStatusService.SubscribeSslErrorStatus(this.OnSslErrorStatusChanged);
        deviceStatusService.SubscribeUecStatusChanged(this.OnUecStatusChanged);
        deviceStatusService.SubscribeWebUIPasswordProtectionChanged(this.OnPasswordProtectionChanged);
        deviceStatusService.ClearSubscriptions();
        // Stored after the handler calls and read only by Dispose12.
        this._deviceStatusService = deviceStatusService;
    }

    /// <summary>
    /// EnumeratorCancellation lets a token given through WithCancellation reach this method. The
    /// loop has no exit of its own, so enumeration ends only by cancellation. Because the channel
    /// is created with SingleReader set, only one enumeration should be reading at a time.
    /// </summary>
    public async IAsyncEnumerable<DeviceStatusNotification> GetNotificationsAsync([EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        while (true)
        {
            // A token that is already cancelled before a wait ends the sequence quietly. If
            // cancellation arrives while ReadAsync is waiting, OperationCanceledException
            // propagates to the caller instead.
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }

            // Waits until a handler has queued an item and returns items in the order they were
            // written.
            var v = await this._eventChannel.Reader.ReadAsync(cancellationToken);
            yield return v;
        }
    }

    /// <summary>
    /// On an unbounded channel WriteAsync does not wait for space. The await only surfaces a failed
    /// write to the handler that called it.
    /// </summary>
    private async ValueTask PublishAsync(DeviceStatusNotification notification)
    {
        await this._eventChannel.Writer.WriteAsync(notification);
    }

    /// <summary>
    /// Handlers are async void so they fit the event delegate signature. The raiser does not wait
    /// for them, and an exception here is not returned to the raiser but is raised on the captured
    /// context or the thread pool.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnDomainRegistrationStatusChanged(object? sender, DomainRegistrationStatusChangedEventArgs e)
    {
        await this.PublishAsync(new DomainRegistrationStatusNotification(e.IsRegistered));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnConnectionStatusChanged(object? sender, ServerConnectionPair e)
    {
        // Only the connection returned by GetFirstConnection decides the status, and
        // NotificationEnum maps it to the notification's status type.
        await this.PublishAsync(new ConnectionStatusNotification(NotificationEnum.ToConnectionStatus(e.GetFirstConnection())));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnDeviceNameChanged(object? sender, StringPropertyChangedEventArgs e)
    {
        await this.PublishAsync(new DeviceNameNotification(e.Value));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnDomainNameChanged(object? sender, StringPropertyChangedEventArgs e)
    {
        await this.PublishAsync(new DomainNameNotification(e.Value));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnLicenseStatusChanged(object? sender, LicenseStatusChangedEventArgs e)
    {
        // The serial number is passed through unchanged, while the license type is mapped through
        // NotificationEnum.
        await this.PublishAsync(new LicenseStatusNotification(e.LicenseSerialNumber, NotificationEnum.ToLicenseType(e.LicenseType)));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnConnectionsChanged(object? sender, ConnectionsChangedEventArgs e)
    {
        await this.PublishAsync(new ConnectionsNotification(e.Connections));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnSslErrorStatusChanged(object? sender, SslErrorStatusEventArgs e)
    {
        // The raw error code from the event is mapped to the notification's error type before
        // publishing.
        await this.PublishAsync(new SslErrorNotification(NotificationEnum.ToSslError(e.ErrorCode)));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnIdentityValidationError(object? sender, IdentityValidationErrorOccurredEventArgs e)
    {
        // The identity validation error code is mapped to a registration error code through
        // NotificationEnum.
        await this.PublishAsync(new IdentityValidationErrorNotification(NotificationEnum.ToRegistrationErrorCode(e.ErrorCode)));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnAnonymousCredentialChanged(object? sender, AnonymousCredentialChangedEventArgs e)
    {
        // The notification carries both the anonymous id and the password exactly as the event
        // supplied them.
        await this.PublishAsync(new AnonymousCredentialNotification(e.AnonymousId, e.AnonymousPassword));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnUecStatusChanged(object? sender, UecStatusChangedEventArgs e)
    {
        await this.PublishAsync(new UecStatusNotification(e.UecStatus));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnAssistanceRequestStatusChanged(object? sender, BoolPropertyChangedEventArgs e)
    {
        // This handler is wired to the bool state event. The two handlers below are wired to the
        // bool property events instead.
        await this.PublishAsync(new AssistanceRequestStatusNotification(e.Value));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnCanOpenAssistanceRequestChanged(object? sender, BoolPropertyChangedEventArgs e)
    {
        await this.PublishAsync(new CanOpenAssistanceRequestNotification(e.Value));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnRequireInfoForAssistanceRequestChanged(object? sender, BoolPropertyChangedEventArgs e)
    {
        await this.PublishAsync(new RequireInfoForAssistanceRequestNotification(e.Value));
    }

    [SuppressMessage("Major Code Smell", "S3168:\"async\" methods should not return \"void\"", Justification = "Fires as async event handlers")]
    private async void OnPasswordProtectionChanged(object? sender, WebUIPasswordProtectionChangedEventArgs e)
    {
        await this.PublishAsync(new PasswordProtectionNotification(e.PasswordProtectionStatus));
    }

    // MARK: IDisposable implementation

    public void Dispose()
    {
        // Passing true makes Dispose12 run the event detach block.
        this.Dispose12(disposing: true);
        // Follows the standard dispose pattern, so that a finalizer would not run the cleanup
        // again after Dispose.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// When disposing is false, the method only sets the flag and detaches nothing.
    /// </summary>
    protected void Dispose12(bool disposing)
    {
        // A second Dispose returns here, so the service never receives the same unsubscribe calls
        // twice.
        if (this.disposedValue)
        {
            return;
        }

        if (disposing)
        {
            // MARK: Unsubscribe events.
            this._deviceStatusService.UnsubscribeStringPropertyChanged(this.OnDeviceNameChanged);
            // Each call here mirrors a constructor call with the same handler. This one and the
            // bool property detach below use the Detach pair that matches the Attach calls.
            this._deviceStatusService.DetachStringPropertyChanged(this.OnDomainNameChanged);
            this._deviceStatusService.UnsubscribeDomainRegistrationChanged(this.OnDomainRegistrationStatusChanged);
            this._deviceStatusService.UnsubscribeBoolPropertyChanged(this.OnCanOpenAssistanceRequestChanged);
            this._deviceStatusService.DetachBoolPropertyChanged(this.OnRequireInfoForAssistanceRequestChanged);
            this._deviceStatusService.UnsubscribeAnonymousCredentialChanged(this.OnAnonymousCredentialChanged);
            this._deviceStatusService.UnsubscribeBoolStateChanged(this.OnAssistanceRequestStatusChanged);
            this._deviceStatusService.UnsubscribeLicenseStatusChanged(this.OnLicenseStatusChanged);
            // Removes the connection status handler that the constructor passed to
            // SubscribeStatusChanged.
            this._deviceStatusService.UnsubscribeStatusChanged(this.OnConnectionStatusChanged);
            this._deviceStatusService.UnsubscribeConnectionsChanged(this.OnConnectionsChanged);
            this._deviceStatusService.UnsubscribeIdentityValidationError(this.OnIdentityValidationError);
            this._deviceStatusService.UnsubscribeSslErrorStatus(this.OnSslErrorStatusChanged);
            this._deviceStatusService.UnsubscribeUecStatusChanged(this.OnUecStatusChanged);
            // This is the last handler of the pairs. After this line no handler from the
            // constructor remains with the service.
            this._deviceStatusService.UnsubscribeWebUIPasswordProtectionChanged(this.OnPasswordProtectionChanged);
        }

        // The flag is set on both paths, including disposing false, so a later call with true
        // would skip the detach block.
        this.disposedValue = true;
    }
}
