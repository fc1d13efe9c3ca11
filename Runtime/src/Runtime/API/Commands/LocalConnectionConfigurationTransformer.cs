/*
 * Maps a local connection configuration query result to an HTTP response. Success returns 200 with
 * the LocalConnectionConfiguration as the body, and an unexpected error becomes a problem response
 * through the UnexpectedError extension. Metadata declares the same 200 and 500 ProblemDetails
 * outcomes on the route builder.
 */
using Runtime.API.OutputTransformers;
using Runtime.API.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;

namespace Runtime.API.Commands;

public class LocalConnectionConfigurationTransformer : IOutputTransformer<QueryLocalConnectionConfigurationResult> {
    public IResult Transform(QueryLocalConnectionConfigurationResult commandResponse, HttpRequest request) {
        // Any unmatched subclass throws ArgumentOutOfRangeException with its full type name.
        return commandResponse switch {
            QueryLocalConnectionConfigurationResult.Succeeded success => Results.Ok(success.LocalConnectionConfiguration),
            QueryLocalConnectionConfigurationResult.UnexpectedError error =>
                Results.Extensions.UnexpectedError(request, error.Message),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata {
        public void Produces(RouteHandlerBuilder builder) {
            builder.Produces<QueryLocalConnectionConfigurationResult.Succeeded>()
                .Produces<ProblemDetails>(500);
        }
    }
}
