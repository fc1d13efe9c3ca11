namespace Runtime
{
	public partial class CommandLineArgumentHandlerLinux
	{
		/// <summary>
		/// The running service's reply to a connection-log export: its result code as a 32-bit
		/// integer (0 when the export was written).
		/// </summary>
		private void OnMessageReceived(IPCMessageType messageType, byte[] payload)
		{
			if (messageType != IPCMessageType.ConnectionLogsExportReply)
			{
				return;
			}

			_exportLogsResponse = payload.Length >= sizeof(int) ? BitConverter.ToInt32(payload, 0) : 1;
			_ = _connectionLogsAutoResetEvent.Set();
		}
	}
}
