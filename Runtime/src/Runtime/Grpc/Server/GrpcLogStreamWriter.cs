/*
 * Streams application log lines to a gRPC client. InitializeStream stores the stream and registers
 * a PostLogEventSink with the logger manager. The sink's callback wraps each line in an
 * ApplicationLog and writes it synchronously under a lock. ResetStream unregisters the sink and
 * clears both fields.
 */
using ZENSATIA.Common;
using Grpc.Core;
using Serilog;
using System;

namespace Runtime.Grpc.Server
{
	public class GrpcLogStreamWriter : IGrpcStreamWriter<RuntimeConnector.ApplicationLog>
	{
		private PostLogEventSink? sink;

		private IServerStreamWriter<RuntimeConnector.ApplicationLog>? logStream;

		private readonly object syncRoot = new object();

		/// <summary>
		/// This per-thread flag is set while a write error is being logged. If that log call
		/// re-enters sendData on the same thread and fails again, sendData returns instead of
		/// logging again.
		/// </summary>
		[ThreadStatic]
		private static bool reportingWriteError;

		private readonly ILoggerManager loggerManager;

		public GrpcLogStreamWriter(ILoggerManager loggerManager)
		{
			this.loggerManager = loggerManager;
		}

		public void InitializeStream(IServerStreamWriter<RuntimeConnector.ApplicationLog> stream)
		{
			logStream = stream;
			sink = new PostLogEventSink(OnLogEntryAdded);
			loggerManager.RegisterSink(sink);
		}

		public void ResetStream()
		{
			loggerManager.UnregisterSink(sink);
			sink = null;
			logStream = null;
		}

		private void OnLogEntryAdded(string line)
		{
			var message = new RuntimeConnector.ApplicationLog { Log = line };
			sendData(message);
		}

		private void sendData(RuntimeConnector.ApplicationLog message)
		{
			try
			{
				lock (syncRoot)
				{
					if (logStream == null)
					{
						return;
					}
					logStream?.WriteAsync(message).GetAwaiter().GetResult();
				}
			}
			catch (Exception e)
			{
				if (reportingWriteError)
				{
					return;
				}
				reportingWriteError = true;
				try
				{
					Log.Logger.Error(e, "Error while sending log data to GRPC notification stream");
				}
				finally
				{
					reportingWriteError = false;
				}
			}
		}
	}
}
