/*
 * Sends command-line arguments from a Linux process to the running runtime over a lazily created,
 * process-wide connection client. ForwardCommands answers --version itself. Otherwise it starts
 * the connection if it is not running and waits up to five seconds for the connected callback to
 * signal an event. For --dump, the argument array is mapped to a log name, date range and export
 * path. These become start and end dates and a timestamped file path, which are sent as an export
 * request. The call then waits up to ten seconds on a second event and returns the stored response
 * code; each failure path returns 1.
 */
using BrandingResources;
using Runtime.CoreOperations;
using System;
using System.Threading;

namespace Runtime
{
	public partial class CommandLineArgumentHandlerLinux
	{
		private static CommandLineArgumentHandlerLinux _commandLineArgumentHandlerLinux;
		readonly ConnectionClientBase _coreConnection;
		/// <summary>
		/// Set by OnConnectedCallback and reset by OnDisconnectedCallback; ForwardCommands waits on
		/// it right after Start.
		/// </summary>
		readonly AutoResetEvent _connectionAutoResetEvent = new(false);
		readonly AutoResetEvent _connectionLogsAutoResetEvent = new(false);
		int _exportLogsResponse;
		readonly static object objLock = new object();

		private CommandLineArgumentHandlerLinux()
		{
			_coreConnection = PlatformServiceFactory2.CreateConnectionClient();
			_coreConnection.SetPipeName($"{PathBundle.AppPath}{AppResources.RuntimeAppName}");

			_coreConnection.AddConnected(OnConnectedCallback);
			_coreConnection.AddDisconnected(OnDisconnectedCallback);
			_coreConnection.AddMessageReceived(OnMessageReceived);
		}

		public static CommandLineArgumentHandlerLinux Instance
		{
			get
			{
				if (_commandLineArgumentHandlerLinux == null)
				{
					lock (objLock)
					{
						// The second null check under the lock stops two threads that both saw
						// null from each building a connection client.
						_commandLineArgumentHandlerLinux ??= new CommandLineArgumentHandlerLinux();
					}
				}
				return _commandLineArgumentHandlerLinux;
			}
		}

		public int ForwardCommands(string[] args)
		{
			if (args.Length == 0)
			{
				return 1;
			}

			if (args[0] == "--version")
			{
				Console.WriteLine(VersionInfo.VersionText);
				return 1;
			}

			if(!_coreConnection.GetRunning())
			{
				_coreConnection.Start();
				bool connected = _connectionAutoResetEvent.WaitOne(5000);
				if (!connected)
				{
					return 1;
				}
			}

			if (args[0] == "--dump")
			{ 
				return DumpConnectionLogs(args);
			}
			return 1;
		}

		int DumpConnectionLogs(string[] args)
		{
			string logFileName = string.Empty;
			string dateRange = string.Empty;
			string exportFilePath = string.Empty;
			// Two args mean --dump plus an export path, three add a log name and date range with
			// no path, and four give all three; any other count leaves all three empty.
			if (args.Length == 2)
			{
				exportFilePath = args[1];
			}
			else if (args.Length == 3)
			{
				logFileName = args[1];
				dateRange = args[2];
			}
			else if (args.Length == 4)
			{
				logFileName = args[1];
				dateRange = args[2];
				exportFilePath = args[3];
			}

			return DumpConnectionLogs(logFileName, dateRange, exportFilePath);
		}

		int DumpConnectionLogs(string logFileName, string dateRange, string exportFilePath)
		{
			DateTime endDate = PathAndDateHelper.ParseEndOfDay(dateRange);
			DateTime startDate = PathAndDateHelper.ParseStartOfDay(logFileName, endDate);
			string exportFilePathCopy = string.Empty;
			try
			{
				// An exception while preparing the directory or file returns 1 before any request
				// is sent.
				exportFilePath = PathAndDateHelper.EnsureDirectoryExists(exportFilePath);
				exportFilePathCopy = PathAndDateHelper.PrepareTimestampedFile(exportFilePath);
			}
			catch
			{
				return 1;
			}
			return DumpConnectionLogs(startDate, endDate, exportFilePathCopy);
		}

		int DumpConnectionLogs(DateTime startDate, DateTime endDate, string exportFilePath)
		{
			var data = new TimeWindow
			{
				Label = exportFilePath,
				Start = startDate,
				End = endDate
			};

			_coreConnection.SendMessage(IPCMessageType.ConnectionLogsExportRequest, data);

			bool received = _connectionLogsAutoResetEvent.WaitOne(10000);
			if (!received)
			{
				return 1;
			}

			return _exportLogsResponse;
		}

		private void OnConnectedCallback()
		{
			_ = _connectionAutoResetEvent.Set();
		}

		private void OnDisconnectedCallback()
		{
			_ = _connectionAutoResetEvent.Reset();
		}
	}
}
