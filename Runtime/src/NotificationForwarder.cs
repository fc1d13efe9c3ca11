/*
 * Relays runtime session events to a notification stream as protobuf messages, each wrapped in a
 * single Notification envelope. When the stream is initialized, OnStreamInitialized attaches eight
 * handlers to the session events, and OnStreamReset detaches the same eight. Each handler builds a
 * message from its event arguments, or from the data source when the arguments do not hold the
 * needed value, and passes it to Dispatch. CreateHandlerMap pairs each of the seven message types
 * dispatched here with a lambda that places it in the matching Notification field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Runtime.API.Notifications;
using RuntimeConnector;
using Serilog;
using Notification = RuntimeConnector.Notification;

internal sealed class NotificationForwarder : NotificationDispatcher<Notification>
{
    private ISessionEvents _sessionEvents;
    private IDataSource _dataSource;

    public NotificationForwarder(ISessionEvents sessionEvents, IDataSource dataSource)
    {
        _sessionEvents = sessionEvents;
        _dataSource = dataSource;
    }

    protected override void OnStreamInitialized()
    {
        _sessionEvents.SubscribeBoolPropertyChanged(OnAssistanceRequestModeChanged);
        _sessionEvents.AttachBoolPropertyChanged(OnAssistanceModeSettingChanged);
        _sessionEvents.SubscribeAnonymousCredentialChanged(OnAnonymousCredentialChanged);
        _sessionEvents.SubscribeDomainRegistrationChanged(OnRegistrationToDomainChanged);
        _sessionEvents.SubscribeConnectionsChanged(OnRemoteAccessSessionChanged);
        _sessionEvents.SubscribeStatusChanged(OnServerConnectionChanged);
        _sessionEvents.SubscribeBoolStateChanged(OnAssistanceRequestChanged);
        _sessionEvents.SubscribeAuthorizationRequested(OnRuntimeAuthorizationRequested);
    }

    protected override void OnStreamReset()
    {
        // These calls must name the same method groups used in OnStreamInitialized. Delegates made
        // from the same instance method compare equal, which is how each removal matches its
        // subscription.
        _sessionEvents.UnsubscribeBoolPropertyChanged(OnAssistanceRequestModeChanged);
        _sessionEvents.DetachBoolPropertyChanged(OnAssistanceModeSettingChanged);
        _sessionEvents.UnsubscribeAnonymousCredentialChanged(OnAnonymousCredentialChanged);
        _sessionEvents.UnsubscribeDomainRegistrationChanged(OnRegistrationToDomainChanged);
        _sessionEvents.UnsubscribeConnectionsChanged(OnRemoteAccessSessionChanged);
        _sessionEvents.UnsubscribeStatusChanged(OnServerConnectionChanged);
        _sessionEvents.UnsubscribeBoolStateChanged(OnAssistanceRequestChanged);
        _sessionEvents.UnsubscribeAuthorizationRequested(OnRuntimeAuthorizationRequested);
    }

    protected override IDictionary<Type, Delegate> CreateHandlerMap()
    {
        // Keyed by message type; each value is a typed Func that returns a Notification with only
        // that message's field set.
        var creators = new Dictionary<Type, Delegate>
        {
            { typeof(ServerConnectionChanged), (Func<ServerConnectionChanged, Notification>)(e => new Notification { ServerConnectionChanged = e }) },
            { typeof(AssistanceRequestModeChanged), (Func<AssistanceRequestModeChanged, Notification>)(e => new Notification { AssistanceRequestModeChanged = e }) },
            {
                typeof(AssistanceRequestChanged),
                (Func<AssistanceRequestChanged, Notification>)(e => new Notification
                {
                    AssistanceRequestChanged = e
                })
            },
            {
                typeof(RegistrationToDomainChanged),
                (Func<RegistrationToDomainChanged, Notification>)(
                    e => new Notification { RegistrationToDomainChanged = e })
            },
            {
                typeof(AnonymousInfoChanged),
                (Func<AnonymousInfoChanged, Notification>)(e => new Notification { AnonymousInfoChanged = e })
            },
            {
                typeof(IncomingRemoteConnectionApprovalRequest),
                (Func<IncomingRemoteConnectionApprovalRequest, Notification>)(e => new Notification
                {
                    IncomingRemoteConnectionApprovalRequest = e
                })
            },
            {
                typeof(RemoteAccessSessionChanged),
                (Func<RemoteAccessSessionChanged, Notification>)(e => new Notification { RemoteAccessSessionChanged = e })
            }
        };
        return creators;
    }

    private void OnAssistanceRequestModeChanged(object? sender, BoolPropertyChangedEventArgs e)
    {
        // The event value is ignored and the mode is recomputed from the data source. This handler
        // and OnAssistanceModeSettingChanged therefore publish the same message for either setting
        // change.
        PublishAssistanceRequestMode(AssistanceRequestModeExtensions.GetAssistanceRequestMode(_dataSource));
    }

    private void OnAssistanceModeSettingChanged(object? sender, BoolPropertyChangedEventArgs e)
    {
        PublishAssistanceRequestMode(AssistanceRequestModeExtensions.GetAssistanceRequestMode(_dataSource));
    }

    private void OnAnonymousCredentialChanged(object? sender, AnonymousCredentialChangedEventArgs e)
    {
        // Skipped only when both the id and the password are null or empty; a change carrying just
        // one of them is still dispatched.
        if (string.IsNullOrEmpty(e.AnonymousId) &&
            string.IsNullOrEmpty(e.AnonymousPassword))
        {
            return;
        }

        AnonymousInfoChanged anonymousInfoChanged = new AnonymousInfoChanged()
        {
            AnonymousID = e.AnonymousId,
            Password = e.AnonymousPassword
        };

        Dispatch<AnonymousInfoChanged>(anonymousInfoChanged);
    }

    private void OnRegistrationToDomainChanged(object? sender, DomainRegistrationStatusChangedEventArgs e)
    {
        RegistrationToDomainChanged registrationToDomainChanged = new RegistrationToDomainChanged()
        {
            IsRegisteredToDomain = e.IsRegistered
        };

        Dispatch<RegistrationToDomainChanged>(registrationToDomainChanged);

        // After the registration message, the dependent state is re-sent in this order: whether
        // assistance is requested (taken from _dataSource.IsValid()), the request mode, and a
        // session count reset to 0.
        PublishAssistanceRequested(_dataSource.IsValid());
        PublishAssistanceRequestMode(AssistanceRequestModeExtensions.GetAssistanceRequestMode(_dataSource));
        PublishRemoteAccessSessionCount(0);
    }

    private void OnRemoteAccessSessionChanged(object? sender, ConnectionsChangedEventArgs e)
    {
        // Count() enumerates the connections to produce the number sent; the connections
        // themselves are not forwarded.
        PublishRemoteAccessSessionCount(e.Connections.Count());
    }

    private void OnServerConnectionChanged(object? sender, ServerConnectionPair state)
    {
        // Only the first connection in the pair is reported, after conversion through ConvertGrpc.
        Dispatch(new ServerConnectionChanged()
        {
            ServerConnection = ConvertGrpc(state.GetFirstConnection())
        });
    }

    private void OnAssistanceRequestChanged(object? sender, BoolPropertyChangedEventArgs e)
    {
        PublishAssistanceRequested(e.Value);
    }

    private void OnRuntimeAuthorizationRequested(object? sender, RuntimeAuthorizationRequestedEventArgs e)
    {
        Guid guid = e.SupervisorId;
        // Guid.ToByteArray gives 16 bytes with the first three fields little-endian, so the
        // receiver must rebuild the Guid with the same layout to recover the id.
        Dispatch(new IncomingRemoteConnectionApprovalRequest()
        {
            SupervisorId = ByteString.CopyFrom(guid.ToByteArray()),
            Username = e.Name,
            IpAddress = e.PublicIP
        });
    }

    /// <summary>
    /// Each of the three Publish helpers sends one message carrying a single value.
    /// OnRegistrationToDomainChanged and the single-value handlers share them.
    /// </summary>
    private void PublishRemoteAccessSessionCount(int count)
    {
        Dispatch(new RemoteAccessSessionChanged()
        {
            RemoteAccessSessionCount = count
        });
    }

    private void PublishAssistanceRequested(bool isRequested)
    {
        Dispatch(new AssistanceRequestChanged()
        {
            IsAssistanceRequested = isRequested
        });
    }

    private void PublishAssistanceRequestMode(RuntimeConnector.AssistanceRequestMode mode)
    {
        Dispatch(new AssistanceRequestModeChanged()
        {
            AssistanceRequestMode = mode
        });
    }

    /// <summary>
    /// A cast that throws is logged and reported as Undefined, so one bad state never stops the event
    /// from being dispatched.
    /// </summary>
    private ServerConnection ConvertGrpc(ConnectionState status)
    {
        try
        {
            var ret = (ServerConnection)status;
            return ret;
        }
        catch (Exception e)
        {
            Log.Logger.Error(e, e.Message);
            return ServerConnection.Undefined;
        }
    }
}
