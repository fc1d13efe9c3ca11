/*
 * Listens to messages from the runtime host's message broker, turns connection-logs export replies
 * into ConnectionLogsQueryResult values and raises ConnectionLogsExported with them. Subscribers
 * live in one delegate field that is updated without locks, and the reply processor works on a
 * snapshot of that field. Messages with other codes are ignored. Failures while converting a reply
 * are logged instead of being raised.
 */
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;
using Runtime.API.Data;

namespace Runtime.API.Commands;

internal class ExportConnectionLogsReplyHandler
{
	private readonly AgentController agentMessageBroker;
	private readonly AgentMessageHandler _processConnectionLogsQueryReplyDelegate;
	private readonly ILogger<ExportConnectionLogsReplyReceivedEventHandler> logger;

	private ExportConnectionLogsReplyReceivedEventHandler? exportConnectionLogsCallback;

	public event ExportConnectionLogsReplyReceivedEventHandler ConnectionLogsExported
	{
		add
		{
			ExportConnectionLogsReplyReceivedEventHandler initial, computed;

			// Lock-free subscribe: if another thread changes the field between the read and the
			// compare-exchange, the loop retries with the newer value, so no handler is lost.
			do
			{
				initial = exportConnectionLogsCallback;
				computed = (ExportConnectionLogsReplyReceivedEventHandler)Delegate.Combine(initial, value);
			} while (initial != Interlocked.CompareExchange(ref exportConnectionLogsCallback, computed, initial));
		}

		remove
		{
			ExportConnectionLogsReplyReceivedEventHandler initial, computed;

			do
			{
				initial = exportConnectionLogsCallback;
				computed = (ExportConnectionLogsReplyReceivedEventHandler)Delegate.Remove(initial, value);
			} while (initial != Interlocked.CompareExchange(ref exportConnectionLogsCallback, computed, initial));
		}
	}

	public ExportConnectionLogsReplyHandler(RuntimeHostService ubiquityRuntimeService, ILogger<ExportConnectionLogsReplyReceivedEventHandler> logger)
	{
		this.agentMessageBroker = ubiquityRuntimeService.MessageBroker;
			 _processConnectionLogsQueryReplyDelegate = ProcessConnectionLogsQueryReply;
		this.agentMessageBroker.AgentMessageReceived += _processConnectionLogsQueryReplyDelegate;
		this.logger = logger;
	}

	/// <summary>
	/// Being async void, exceptions here cannot reach the caller, so everything is caught and
	/// logged below. An unknown status, or data of the wrong type, ends there without notifying
	/// subscribers.
	/// </summary>
	private async void ProcessConnectionLogsQueryReply(AgentMessageCode code, object data)
	{
		try
		{
			if (code == AgentMessageCode.ConnectionLogsExportReply)
			{
				var localExportReply = (ConnectionLogsExportReply)data;
				// Snapshot of the subscriber list; with no subscribers the reply is dropped
				// without reading its content.
				var callback = exportConnectionLogsCallback;

				if(callback is not null)
				{
					ConnectionLogsQueryResult result;

					switch(localExportReply.Status)
					{
						case ConnectionLogsExportReply.Types.ReplyStatus.Success:
							{
								var content = await localExportReply.GetContentAsync();
								result = new ConnectionLogsQueryResult.Succeeded(content);
								break;
							}
						case ConnectionLogsExportReply.Types.ReplyStatus.GenericError:
						// Invalid request values reach subscribers as the same generic error.
						case ConnectionLogsExportReply.Types.ReplyStatus.InvalidRequestValue:
							{
								result = new ConnectionLogsQueryResult.GenericError();
								break;
							}
						case ConnectionLogsExportReply.Types.ReplyStatus.TimeoutWhileExecutingDatabaseQuery:
							{
								result = new ConnectionLogsQueryResult.TimeoutWhileExecutingDatabaseQuery();
								break;
							}
						case ConnectionLogsExportReply.Types.ReplyStatus.NotAllDataReturned:
							{
								var content = await localExportReply.GetContentAsync();
								result = new ConnectionLogsQueryResult.NotAllDataReturned(content);
								break;
							}
						default:
							{
								throw new ArgumentOutOfRangeException(nameof(data));
							}

					}

					callback(this, new ExportConnectionLogsEventArgs(result));

				}
			}
		}
		catch(Exception e)
		{
			logger.LogError(e, e.Message);
		}
	}
}
