/*
 * Converts an edit-local-connection-configuration result into an HTTP response and registers its
 * response types on the route builder. The class has no fields, so Transform depends only on its
 * two arguments.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class EditLocalConnectionConfigurationTransformer : IOutputTransformer<EditLocalConnectionConfigurationResult>
{
    public IResult Transform(EditLocalConnectionConfigurationResult commandResponse, HttpRequest request)
    {
        // Success yields Results.NoContent, a 204 without a body. An unexpected error passes its
        // message, and invalid arguments pass their dictionary, to the Results.Extensions helpers
        // together with the request.
        return commandResponse switch
        {
            EditLocalConnectionConfigurationResult.Succeeded => Results.NoContent(),
            EditLocalConnectionConfigurationResult.UnexpectedError err =>
                Results.Extensions.UnexpectedError(request, err.Message),
            EditLocalConnectionConfigurationResult.InvalidArguments inv =>
                Results.Extensions.InvalidParameters(request, inv.Dictionary),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            // Declares 204 for success and ProblemDetails bodies for 400 and 500. These entries
            // only describe the endpoint and have to follow Transform by hand.
            builder
                .Produces<EditLocalConnectionConfigurationResult.Succeeded>(StatusCodes.Status204NoContent)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
