/*
 * Carries a ConnectionLogsQueryResult to subscribers of the connection-logs export event, exposing
 * it read-only.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class ExportConnectionLogsEventArgs
{
	private readonly ConnectionLogsQueryResult _result;

	public ConnectionLogsQueryResult Result { get => _result; }

	public ExportConnectionLogsEventArgs(ConnectionLogsQueryResult result)
	{
		_result = result;

	}
}
