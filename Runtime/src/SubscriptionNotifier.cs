/*
 * Turns domain registration and connection status events from the session broker into
 * NotificationSubscribeResponse messages sent through the base dispatcher. Handlers are attached
 * when the stream is initialized and detached on reset, both using the same overloaded Notify
 * methods. Registration events are forwarded on every call, while connection events are forwarded
 * only when the actual or requested state differs from the last one sent.
 */
using Grpc.Core;
using Torvaza.Ftra.Copc.V1;
using Runtime;
using Runtime.API.Notifications;
using Runtime.GrpcServices;

internal sealed class SubscriptionNotifier(
	ISessionEvents broker) : NotificationDispatcher<NotificationSubscribeResponse>
{
	protected override void OnStreamInitialized()
	{
		broker.SubscribeDomainRegistrationChanged(Notify);
		broker.SubscribeStatusChanged(Notify);
	}

	/// <summary>
	/// Must mirror OnStreamInitialized so each subscribe has a matching unsubscribe.
	/// </summary>
	protected override void OnStreamReset()
	{
		broker.UnsubscribeDomainRegistrationChanged(Notify);
		broker.UnsubscribeStatusChanged(Notify);
	}

	/// <summary>
	/// Pairs each payload type with a function that wraps it in the matching field of
	/// NotificationSubscribeResponse.
	/// </summary>
	protected override IDictionary<Type, Delegate> CreateHandlerMap()
	{
		return new Dictionary<Type, Delegate>
		{
			{typeof(GetEnrollmentStateResponse), new Func<GetEnrollmentStateResponse, NotificationSubscribeResponse>(e => new NotificationSubscribeResponse {GetEnrollmentStateChanged = e})},
			{typeof(GetConnectionStateResponse), new Func<GetConnectionStateResponse, NotificationSubscribeResponse>(e => new NotificationSubscribeResponse {GetConnectionStateChanged = e})}
		};
	}

	#region EnrollmentState
	private void Notify(object? sender, DomainRegistrationStatusChangedEventArgs data)
	{
		var dataBuilder = new GetEnrollmentStateResponse
		{
			EnrollmentState = data.IsRegistered ? EnrollmentState.Enrolled : EnrollmentState.NotEnrolled,
			DeviceId = data.DeviceId.ConvertToByteString(),
			TenantId = data.TenantId.ConvertToByteString(),
			DomainId = data.DomainId.ConvertToByteString(),
		};
	
		Dispatch(dataBuilder);
	}
	#endregion
	
	#region Connection State

	/// <summary>
	/// Starts as an empty response, so a first event whose two states equal the message defaults is
	/// never sent.
	/// </summary>
	private GetConnectionStateResponse _lastState = new GetConnectionStateResponse();
	private void Notify(object? sender, ServerConnectionPair data)
	{
		var state = ToGetConnectionStateResponse(data.GetFirstConnection(), data.GetSecondConnection());
		// Only the actual and requested states are compared; the stored state is replaced only
		// after a dispatch.
		if (!AreEqual(_lastState, state))
		{
			Dispatch(state);
			_lastState = state;
		}
	}

	private static bool AreEqual(GetConnectionStateResponse left, GetConnectionStateResponse right)
	{
		return left.ActualConnectionState == right.ActualConnectionState &&
		       left.RequestedState == right.RequestedState;
	}

	private static GetConnectionStateResponse ToGetConnectionStateResponse(ConnectionState connectionState, ConnectionState desiredState)
	{
		return new GetConnectionStateResponse
		{
			ActualConnectionState = connectionState.ToActualConnectionState(),
			RequestedState = desiredState.ToRequestedState()
		};
	}
	#endregion
}
