using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Runtime.GrpcServices;
using Runtime.GrpcServices.Connector;
using RuntimeConnector;
using Serilog;

/// <inheritdoc />
internal sealed class RuntimeConnectorService(IGrpcCommandExecutor grpcCommandExecutor, IGrpcStreamWriter<ChatMessage> chatWriter, IGrpcStreamWriter<ApplicationLog> logWriter, IGrpcStreamWriter<Notification> notificationWriter) : RuntimeConnector.ServiceContract.ServiceContractBase
{
	public override Task<ConnectToServerReply> ConnectToServer(Empty request, ServerCallContext context)
	{
		// Fire and forget: the reply is sent before the connect attempt finishes, and its outcome
		// or exception never reaches the caller.
		_ = grpcCommandExecutor.ConnectToServerAsync();
		return Task.FromResult(new ConnectToServerReply());
	}
	
	public override Task<DisconnectFromServerReply> DisconnectFromServer(Empty request, ServerCallContext context)
	{
		// As with connect, the reply does not wait for the disconnect to complete.
		_ = grpcCommandExecutor.DisconnectFromServerAsync();
		return Task.FromResult(new DisconnectFromServerReply());
	}

	public override Task<StatusReply> GetStatus(Empty request, ServerCallContext context)
	{
		return Task.FromResult(grpcCommandExecutor.GetStatus());
	}

	public override Task<OpenAssistanceRequestReply> OpenAssistanceRequest(AssistanceRequestInfo request, ServerCallContext context)
	{
		return grpcCommandExecutor.OpenAssistanceRequestAsync(request);
	}

	public override Task<CloseAssistanceRequestReply> CloseAssistanceRequest(Empty request, ServerCallContext context)
	{
		return grpcCommandExecutor.CloseAssistanceRequestAsync();
	}

	public override Task<AnonymousReply> GetAnonymousID(Empty request, ServerCallContext context)
	{
		return Task.FromResult(grpcCommandExecutor.GetAnonymousID());
	}

	public override Task<ApproveIncomingRemoteConnectionReply> ApproveIncomingRemoteConnection(ApproveIncomingRemoteConnectionRequest request, ServerCallContext context)
	{
		return Task.FromResult(grpcCommandExecutor.ApproveIncomingRemoteConnection(request));
	}

	public override Task<DenyIncomingRemoteConnectionReply> DenyIncomingRemoteConnection(DenyIncomingRemoteConnectionRequest request, ServerCallContext context)
	{
		return Task.FromResult(grpcCommandExecutor.DenyIncomingRemoteConnection(request));
	}

	public override async Task NotificationSubscribe(Empty request, IServerStreamWriter<Notification> responseStream, ServerCallContext context)
	{
		// Stream registration runs on the thread pool so the wait below starts at once,
		// whatever InitializeStream does.
		_ = Task.Run(() =>
		{
			notificationWriter.InitializeStream(responseStream);
		});
		
		// Waits, without holding a thread, until the client cancels; the stream stays registered with the
		// writer the whole time and is reset only after cancellation.
		await Task.Delay(Timeout.Infinite, context.CancellationToken).ContinueWith(_ => { });
		
		notificationWriter.ResetStream();
	}

	public override async Task GetApplicationLogs(Empty request, IServerStreamWriter<ApplicationLog> responseStream, ServerCallContext context)
	{
		_ = Task.Run(() =>
		{
			logWriter.InitializeStream(responseStream);
		});
		
		await Task.Delay(Timeout.Infinite, context.CancellationToken).ContinueWith(_ => { });
		
		logWriter.ResetStream();
	}

	public override async Task Chat(IAsyncStreamReader<ChatMessage> requestStream, IServerStreamWriter<ChatMessage> responseStream, ServerCallContext context)
	{
		// Incoming chat is read on its own task; read errors, including cancellation of the token,
		// are only logged and never end the call.
		_ = Task.Run(async () =>
		{
			try
			{
				await foreach (var request in requestStream.ReadAllAsync(context.CancellationToken))
				{
					await grpcCommandExecutor.SendChatMessageAsync(request);
				}
			}
			catch (Exception e)
			{
				Log.Logger.Error(e, "Chat-Request error");
			}
		});
		
		_ = Task.Run(() =>
		{
			chatWriter.InitializeStream(responseStream);
		});
		
		// The call returns only after cancellation, so both chat directions live exactly as long
		// as the client's call.
		await Task.Delay(Timeout.Infinite, context.CancellationToken).ContinueWith(_ => { });
		
		chatWriter.ResetStream();
	}
}
