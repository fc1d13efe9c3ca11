using System.Threading.Tasks;

/// <summary>Reply of the access server to a request to close the open assistance request.</summary>
[MessageContract]
internal struct ArtHolder
{
    [Order(0)]
    public int Status;
}

/// <summary>Reply of the access server to a single-use token request for a named application (COPC).</summary>
[MessageContract]
internal struct DeviceTokenReply
{
    [Order(0)]
    public ResultCode Result;
    [Order(1)]
    public string Jwt;
}

/// <summary>Reply of the access server to a connection-log export for a time range.</summary>
[MessageContract]
internal struct ConnectionLogsExportReply
{
    public static class Types
    {
        public enum ReplyStatus
        {
            Success,
            GenericError,
            InvalidRequestValue,
            TimeoutWhileExecutingDatabaseQuery,
            NotAllDataReturned
        }
    }

    [Order(0)]
    public Types.ReplyStatus Status;
    [Order(1)]
    public string Content;

    public Task<string> GetContentAsync() => Task.FromResult(Content ?? string.Empty);
}
