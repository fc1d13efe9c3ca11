using System;
using System.Net.Mime;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Data;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

#nullable enable

/// <summary>
/// Default output transformer for <see cref="ExportConnectionLogsResult"/>.
/// </summary>
public class ExportConnectionLogsTransformer : IOutputTransformer<ExportConnectionLogsResult>
{
    /// <inheritdoc />
    public class Metadata : IProducerMetadata
    {
        /// <inheritdoc />
        public void Produces(RouteHandlerBuilder builder)
        {
            // Declares every status the Transform switch can produce, so the endpoint's published
            // responses stay in step with the cases below; a new result type that maps to a new
            // status needs a line here too.
            builder
                .Produces<ExportConnectionLogsResult.Succeeded>()
                .Produces<ProblemDetails>(400)
                .Produces<ProblemDetails>(417)
                .Produces<ProblemDetails>(429)
                .Produces<ProblemDetails>(500);
        }
    }

    /// <inheritdoc />
    public IResult Transform(ExportConnectionLogsResult commandResponse, HttpRequest request)
    {
        // Each result subtype maps to exactly one response; an unlisted subtype reaches the
        // discard arm and throws, so adding a result type means adding a case here.
        return commandResponse switch
        {
            ExportConnectionLogsResult.Succeeded success
                => Results.Ok<OkPayload>(new(
                    allDataReturned: true,
                    success.FileContent)),
            ExportConnectionLogsResult.NotAllDataReturned notAllDataReturned
                => Results.Ok<OkPayload>(new(
                    allDataReturned: false,
                    notAllDataReturned.FileContent)),
            ExportConnectionLogsResult.InvalidArguments invalidArguments
                => Results.Extensions.InvalidParameters(request, invalidArguments.Dictionary),
            ExportConnectionLogsResult.Timeout => Results.Extensions.Timeout(request),
            ExportConnectionLogsResult.NotRegistered => Results.Extensions.NotRegistered(request),
            ExportConnectionLogsResult.NotConnected => Results.Extensions.NotConnected(request),
            ExportConnectionLogsResult.GenericError => Results.Extensions.GenericError(request),
            ExportConnectionLogsResult.TimeoutWhileExecutingDatabaseQuery
                => Results.Extensions.Problem(MediaTypeNames.Application.ProblemJson, MediaTypeNames.Application.ProblemJson, 400, ExportConnectionLogsErrorCodes.CantProcessTheAmountOfDataRequested, request),
            ExportConnectionLogsResult.AlreadyExecuting => Results.Extensions.AlreadyExecuting(request),
            ExportConnectionLogsResult.UnexpectedError unexpectedError => Results.Extensions.UnexpectedError(request, unexpectedError.Message),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    /// <summary>
    /// Represents the 200 Ok response.
    /// </summary>
    /// <param name="allDataReturned">Specifies if the data was returned in chunks or if everything could be returned.</param>
    /// <param name="fileContent">The "file", which is what the API is returning.</param>
    public class OkPayload(
        bool allDataReturned,
        string fileContent
    )
    {
        /// <summary>
        /// False means the export was cut short and FileContent holds only part of the logs, while
        /// the status is still 200.
        /// </summary>
        public bool AllDataReturned { get; } = allDataReturned;

        /// <summary>
        /// The lower-case name is part of the serialized payload, so renaming it changes the JSON
        /// that callers read.
        /// </summary>
        public string fileContent { get; } = fileContent;
    }
}
