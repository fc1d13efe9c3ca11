namespace Runtime
{
	public partial class CommandLineArgumentHandlerLinux
	{
		/// <summary>
		/// The running service's reply to a connection-log export: its result code in an
		/// IntValuePipeMsg (0 when the export was written).
		/// </summary>
		private void OnMessageReceived(IPCMessageType messageType, byte[] payload)
		{
			if (messageType != IPCMessageType.ConnectionLogsExportReply)
			{
				return;
			}

			_exportLogsResponse = ObjectSerializer.Deserialize<Runtime.Internal.IPC.IntValuePipeMsg>(payload).value;
			_ = _connectionLogsAutoResetEvent.Set();
		}
	}
}
