/*
 * Forwards chat messages raised by the session events to a gRPC server stream. InitializeStream
 * stores the stream and subscribes to chat events, and ResetStream unsubscribes and drops the
 * stream. Each event becomes a ChatMessage whose sender is the supervisor name, and it is written
 * synchronously under a lock.
 */
using Grpc.Core;
using Runtime.API.Notifications;
using Serilog;
using System;

namespace Runtime.Grpc.Server
{
	internal class GrpcChatStreamWriter : Runtime.GrpcServices.IGrpcStreamWriter<RuntimeConnector.ChatMessage>
	{
		private IServerStreamWriter<RuntimeConnector.ChatMessage>? chatStream;

		private readonly object syncRoot = new object();

		private readonly ISessionEvents runtimeEvent;

		public GrpcChatStreamWriter(ISessionEvents runtimeEvent)
		{
			this.runtimeEvent = runtimeEvent;
		}

		public void InitializeStream(IServerStreamWriter<RuntimeConnector.ChatMessage> stream)
		{
			chatStream = stream;
			runtimeEvent.SubscribeChatMessageReceived(Instance_OnChatMessageReceived);
		}

		public void ResetStream()
		{
			// Unsubscribing first stops new events from arriving, and a write that checks after
			// the clear returns without writing.
			runtimeEvent.UnsubscribeChatMessageReceived(Instance_OnChatMessageReceived);
			chatStream = null;
		}

		private void Instance_OnChatMessageReceived(object? sender, ChatMessageReceivedEventArgs e)
		{
			var message = new RuntimeConnector.ChatMessage
			{
				Sender = e.SupervisorName,
				Message = e.Message
			};
			WriteMessage(message);
		}

		private void WriteMessage(RuntimeConnector.ChatMessage message)
		{
			try
			{
				// The lock serializes writes, because a gRPC server stream allows only one pending
				// write. Blocking on WriteAsync keeps the lock held until the write finishes.
				lock (syncRoot)
				{
					if (chatStream == null)
					{
						return;
					}
					chatStream?.WriteAsync(message).GetAwaiter().GetResult();
				}
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed, so they do not propagate back to whoever
				// raised the event.
				Log.Logger.Error(e, "Error while sending chat message data to GRPC notification stream");
			}
		}
	}
}
