/*
 * Converts the result of a connection-log export query into an HTTP response. Both success kinds
 * return 200 with an OkPayload wrapping the file content and a flag saying whether everything was
 * returned. Argument errors are handed to InvalidParameters with their dictionary. A
 * database-query timeout gets its own 400 problem, and the remaining failures go to shared
 * helpers. Metadata lists the declared statuses, from 200 to 500.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Data;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class ConnectionLogsQueryTransformer : IOutputTransformer<ConnectionLogsQueryResult>
{
    public IResult Transform(ConnectionLogsQueryResult commandResponse, HttpRequest request)
    {
        switch (commandResponse)
        {
            // The two success cases differ only in AllDataReturned. A client must read that flag
            // to know whether NotAllDataReturned truncated the content.
            case ConnectionLogsQueryResult.Succeeded succeeded:
                return Results.Ok(new OkPayload(allDataReturned: true, fileContent: succeeded.FileContent));
            case ConnectionLogsQueryResult.NotAllDataReturned notAll:
                return Results.Ok(new OkPayload(allDataReturned: false, fileContent: notAll.FileContent));
            // The dictionary carried by the result is passed through unchanged to build the
            // invalid-parameters response.
            case ConnectionLogsQueryResult.InvalidArguments invalidArguments:
                return Results.Extensions.InvalidParameters(
                    request,
                    invalidArguments.Dictionary
                );
            case ConnectionLogsQueryResult.Timeout:
                return Results.Extensions.Timeout(request);
            case ConnectionLogsQueryResult.NotRegistered:
                return Results.Extensions.NotRegistered(request);
            case ConnectionLogsQueryResult.NotConnected:
                return Results.Extensions.NotConnected(request);
            case ConnectionLogsQueryResult.GenericError:
                return Results.Extensions.GenericError(request);
            case ConnectionLogsQueryResult.TimeoutWhileExecutingDatabaseQuery:
                // A timeout inside the database query is reported as a 400 client error, separate
                // from the general Timeout case above. Its text and
                // CantProcessTheAmountOfDataRequested code ask the caller to narrow the time
                // frame.
                return Results.Extensions.Problem(
                    statusCode: StatusCodes.Status400BadRequest,
                    detail: "The amount of requested data is too big, try to reduce the time frame",
                    title: "The amount of requested data is too big, try to reduce the time frame",
                    errorEnum: ExportConnectionLogsErrorCodes.CantProcessTheAmountOfDataRequested, request: request
                );
            case ConnectionLogsQueryResult.AlreadyExecuting:
                return Results.Extensions.AlreadyExecuting(request);
            case ConnectionLogsQueryResult.UnexpectedError unexpectedError:
                return Results.Extensions.UnexpectedError(request, unexpectedError.Message);
            // Any result subtype without a case here throws ArgumentOutOfRangeException, with the
            // type's full name as the parameter name.
            default:
                throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName);
        }
    }
    
    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<ConnectionLogsQueryResult.Succeeded>(StatusCodes.Status200OK)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status417ExpectationFailed)
                .Produces<ProblemDetails>(StatusCodes.Status429TooManyRequests)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }

    /// <summary>
    /// Response body for both success cases. Both values are fixed in the constructor and exposed
    /// only through read-only properties.
    /// </summary>
    public class OkPayload
    {
        private readonly bool _allDataReturned;
        private readonly string? _fileContent;

        public OkPayload(bool allDataReturned, string? fileContent)
        {
            _allDataReturned = allDataReturned;
            _fileContent = fileContent;
        }

        public bool AllDataReturned => _allDataReturned;
        /// <summary>
        /// This is null whenever the query result carried null file content, since the value is
        /// stored exactly as given.
        /// </summary>
        public string? fileContent => _fileContent;
    }
}
