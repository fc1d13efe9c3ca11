namespace Runtime.API.Data;
// The outcomes without data of the web API results; each is matched by its transformer.

public partial class CloseAssistanceRequestResult
{
    public class Succeeded : CloseAssistanceRequestResult;
    public class Timeout : CloseAssistanceRequestResult;
    public class NotRegistered : CloseAssistanceRequestResult;
    public class NotConnected : CloseAssistanceRequestResult;
    public class GenericError : CloseAssistanceRequestResult;
    public class AlreadyExecuting : CloseAssistanceRequestResult;
    public class AlreadyClosed : CloseAssistanceRequestResult;
}

public partial class ConnectionLogsQueryResult
{
    public class Timeout : ConnectionLogsQueryResult;
    public class NotRegistered : ConnectionLogsQueryResult;
    public class NotConnected : ConnectionLogsQueryResult;
    public class GenericError : ConnectionLogsQueryResult;
    public class TimeoutWhileExecutingDatabaseQuery : ConnectionLogsQueryResult;
    public class AlreadyExecuting : ConnectionLogsQueryResult;
}

public partial class ExportConnectionLogsResult
{
    /// <summary>The same outcome, as the reply handler reports it for a connection-logs query.</summary>
    public static implicit operator ExportConnectionLogsResult(ConnectionLogsQueryResult result) => result switch
    {
        ConnectionLogsQueryResult.Succeeded succeeded => new Succeeded(succeeded.FileContent),
        ConnectionLogsQueryResult.NotAllDataReturned partial => new NotAllDataReturned(partial.FileContent),
        ConnectionLogsQueryResult.InvalidArguments invalid => new InvalidArguments(invalid.Dictionary),
        ConnectionLogsQueryResult.Timeout => new Timeout(),
        ConnectionLogsQueryResult.TimeoutWhileExecutingDatabaseQuery => new TimeoutWhileExecutingDatabaseQuery(),
        ConnectionLogsQueryResult.UnexpectedError error => new UnexpectedError(error.Message),
        _ => new GenericError(),
    };

    public class Timeout : ExportConnectionLogsResult;
    public class NotRegistered : ExportConnectionLogsResult;
    public class NotConnected : ExportConnectionLogsResult;
    public class GenericError : ExportConnectionLogsResult;
    public class TimeoutWhileExecutingDatabaseQuery : ExportConnectionLogsResult;
    public class AlreadyExecuting : ExportConnectionLogsResult;
}

public partial class OpenAssistanceRequestResult
{
    public class Succeeded : OpenAssistanceRequestResult;
    public class Timeout : OpenAssistanceRequestResult;
    public class NotRegistered : OpenAssistanceRequestResult;
    public class NotConnected : OpenAssistanceRequestResult;
    public class GenericError : OpenAssistanceRequestResult;
    public class NotEnabled : OpenAssistanceRequestResult;
    public class AlreadyOpen : OpenAssistanceRequestResult;
    public class AlreadyExecuting : OpenAssistanceRequestResult;
}
