/*
 * Turns runtime status events into one asynchronous stream of typed device status notifications.
 * The constructor attaches a handler to each event on the runtime event source, creates an
 * unbounded channel, then asks the source to raise every event so the current state is queued
 * before any reader arrives. Each handler builds one notification from its event arguments,
 * converting codes where needed, and writes it to the channel. GetNotificationsAsync is the
 * consumer that drains the channel, and Dispose detaches the handlers so nothing new is queued.
 */
using System.Runtime.CompilerServices;
using System.Threading.Channels;

namespace Runtime.API.Notifications;

public class DeviceStatusNotificationGenerator : INotificationGenerator<DeviceStatusNotification>, IDisposable
{
    private readonly Channel<DeviceStatusNotification> _notificationQueue;
    private readonly IRuntimeEvent _runtimeEvent;
    private bool _disposed;

    public DeviceStatusNotificationGenerator(IRuntimeEvent runtimeEvent)
    {
        runtimeEvent.DeviceNameChanged += OnDeviceNameChanged;
        runtimeEvent.DomainNameChanged += OnDomainNameChanged;
        runtimeEvent.RegistrationStatusChanged += OnRegistrationStatusChanged;
        runtimeEvent.CanRequestAssistanceRequestChanged += OnCanRequestAssistanceRequestChanged;
        runtimeEvent.RequireInfoForAssistanceRequestChanged += OnRequireInfoForAssistanceRequestChanged;
        runtimeEvent.AnonymousCredentialChanged += OnAnonymousCredentialChanged;
        runtimeEvent.AssistanceRequestStatusChanged += OnAssistanceRequestStatusChanged;
        runtimeEvent.LicenseStatusChanged += OnLicenseStatusChanged;
        runtimeEvent.ConnectionStatusChanged += OnConnectionStatusChanged;
        runtimeEvent.ConnectionsChanged += OnConnectionsChanged;
        runtimeEvent.RegistrationErrorStatusChanged += OnRegistrationErrorStatusChanged;
        runtimeEvent.SSLErrorStatusChanged += OnSslErrorStatusChanged;
        runtimeEvent.UecStatusChanged += OnUecStatusChanged;
        runtimeEvent.WebUIPasswordProtectionChanged += OnWebUIPasswordProtectionChanged;
        // Many handlers may write, so SingleWriter is false; SingleReader matches one enumerator
        // reading. With AllowSynchronousContinuations, a waiting reader may resume on the thread
        // that raised the event.
        var channel = Channel.CreateUnbounded<DeviceStatusNotification>(
            new UnboundedChannelOptions
            {
                SingleWriter = false,
                SingleReader = true,
                AllowSynchronousContinuations = true
            });
        // The channel must be assigned before TriggerAllEvents runs, because handlers that fire
        // during that call write through this field.
        _notificationQueue = channel;
        // Handlers are already attached here, so the events raised now reach the queue and form
        // the initial snapshot for the first reader.
        runtimeEvent.TriggerAllEvents();
        _runtimeEvent = runtimeEvent;
    }

    /// <summary>
    /// The channel is never completed, so this loop ends only through cancellation. The token is
    /// checked between items and also passed to ReadAsync, so cancelling while waiting throws
    /// OperationCanceledException instead of ending quietly.
    /// </summary>
    public async IAsyncEnumerable<DeviceStatusNotification> GetNotificationsAsync(
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            var notification = await _notificationQueue.Reader.ReadAsync(cancellationToken);
            yield return notification;
        }
    }

    /// <summary>
    /// No token is passed; on this unbounded channel, which is never marked complete, the write
    /// finishes without waiting for space.
    /// </summary>
    private ValueTask Enqueue(DeviceStatusNotification notification)
    {
        return _notificationQueue.Writer.WriteAsync(notification);
    }

    /// <summary>
    /// These handlers are async void, so the event source cannot await them, and an exception
    /// thrown inside one is not returned to the code that raised the event.
    /// </summary>
    private async void OnRegistrationStatusChanged(object? sender,
        BoolPropertyChangedEventArgs e)
        => await Enqueue(new RegistrationStatusNotification(e.Value));

    /// <summary>
    /// The raw value is cast to ConnectionState before being mapped to the notification's status
    /// type.
    /// </summary>
    private async void OnConnectionStatusChanged(object? sender,
        ConnectionStatusChangedEventArgs e)
        => await Enqueue(new ConnectionStatusNotification(((ConnectionState)e.Value).ToConnectionStatus()));

    private async void OnLicenseStatusChanged(object? sender,
        LicenseStatusChangedEventArgs e)
        => await Enqueue(new LicenseStatusNotification(e.LicenseSerialNumber, e.LicenseType.ToLicenseType()));

    private async void OnAssistanceRequestStatusChanged(object? sender,
        BoolPropertyChangedEventArgs e)
        => await Enqueue(new AssistanceRequestStatusNotification(e.Value));

    /// <summary>
    /// Both the anonymous id and password are passed through unchanged.
    /// </summary>
    private async void OnAnonymousCredentialChanged(object? sender,
        AnonymousCredentialChangedEventArgs e)
        => await Enqueue(new AnonymousCredentialNotification(e.AnonymousId,
            e.AnonymousPassword));

    private async void OnCanRequestAssistanceRequestChanged(object? sender,
        BoolPropertyChangedEventArgs e)
        => await Enqueue(new CanOpenAssistanceRequestNotification(e.Value));

    private async void OnRequireInfoForAssistanceRequestChanged(object? sender,
        BoolPropertyChangedEventArgs e)
        => await Enqueue(new RequireInfoForAssistanceRequestNotification(e.Value));

    private async void OnDeviceNameChanged(object? sender, StringPropertyChangedEventArgs e)
        => await Enqueue(new DeviceNameNotification(e.Value));

    private async void OnDomainNameChanged(object? sender, StringPropertyChangedEventArgs e)
        => await Enqueue(new DomainNameNotification(e.Value));

    private async void OnConnectionsChanged(object? sender, ConnectionsChangedEventArgs e)
        => await Enqueue(new ConnectionsNotification(e.Connections));

    /// <summary>
    /// The raw error code is converted by an extension method before being queued; the registration
    /// error handler below works the same way.
    /// </summary>
    private async void OnSslErrorStatusChanged(object? sender,
        SslErrorStatusEventArgs e)
        => await Enqueue(new SslErrorNotification(e.ErrorCode.ToSslError()));

    private async void OnRegistrationErrorStatusChanged(object? sender,
        RegistrationErrorStatusEventArgs e)
        => await Enqueue(new RegistrationErrorNotification(e.ErrorCode.ToRegistrationErrorCode()));

    private async void OnUecStatusChanged(object? sender,
        UecStatusChangedEventArgs e)
        => await Enqueue(new UecStatusNotification(e.UecStatus));

    private async void OnWebUIPasswordProtectionChanged(object? sender,
        WebUIPasswordProtectionChangedEventArgs e)
        => await Enqueue(new PasswordProtectionNotification(e.PasswordProtectionStatus));

    /// <summary>
    /// Dispose(true) does the cleanup, then finalization is suppressed.
    /// </summary>
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Second and later calls return here, so the handlers are detached only once.
        if (_disposed)
            return;

        // Detaching releases the event source's references to this object and stops new
        // notifications. The channel is left open, so a running enumeration keeps waiting until
        // its token is cancelled.
        if (disposing)
        {
            _runtimeEvent.DeviceNameChanged -= OnDeviceNameChanged;
            _runtimeEvent.DomainNameChanged -= OnDomainNameChanged;
            _runtimeEvent.RegistrationStatusChanged -= OnRegistrationStatusChanged;
            _runtimeEvent.CanRequestAssistanceRequestChanged -= OnCanRequestAssistanceRequestChanged;
            _runtimeEvent.RequireInfoForAssistanceRequestChanged -= OnRequireInfoForAssistanceRequestChanged;
            _runtimeEvent.AnonymousCredentialChanged -= OnAnonymousCredentialChanged;
            _runtimeEvent.AssistanceRequestStatusChanged -= OnAssistanceRequestStatusChanged;
            _runtimeEvent.LicenseStatusChanged -= OnLicenseStatusChanged;
            _runtimeEvent.ConnectionStatusChanged -= OnConnectionStatusChanged;
            _runtimeEvent.ConnectionsChanged -= OnConnectionsChanged;
            _runtimeEvent.RegistrationErrorStatusChanged -= OnRegistrationErrorStatusChanged;
            _runtimeEvent.SSLErrorStatusChanged -= OnSslErrorStatusChanged;
            _runtimeEvent.UecStatusChanged -= OnUecStatusChanged;
            _runtimeEvent.WebUIPasswordProtectionChanged -= OnWebUIPasswordProtectionChanged;
        }

        _disposed = true;
    }
}
