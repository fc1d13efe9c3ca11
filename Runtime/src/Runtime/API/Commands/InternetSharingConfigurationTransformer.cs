/*
 * Maps an internet sharing configuration query result to an HTTP response. Success returns 200
 * with the configuration as the body, and an unexpected error goes through the UnexpectedError
 * result extension. The nested Metadata class declares these outcomes for the route, so endpoint
 * descriptions list a 200 response and a 500 ProblemDetails.
 */
using Runtime.API.OutputTransformers;
using Runtime.API.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;

namespace Runtime.API.Commands;

public class InternetSharingConfigurationTransformer : IOutputTransformer<QueryInternetSharingConfigurationResult> {
    public IResult Transform(QueryInternetSharingConfigurationResult commandResponse, HttpRequest request) {
        // Any other subclass throws ArgumentOutOfRangeException naming its type, so each new
        // result variant needs an arm here.
        return commandResponse switch {
            QueryInternetSharingConfigurationResult.Succeeded success => Results.Ok(success.VpnConfiguration),
            QueryInternetSharingConfigurationResult.UnexpectedError error =>
                Results.Extensions.UnexpectedError(request, error.Message),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata {
        public void Produces(RouteHandlerBuilder builder) {
            // Produces without a status code declares 200.
            builder.Produces<QueryInternetSharingConfigurationResult.Succeeded>()
                .Produces<ProblemDetails>(500);
        }
    }
}
