/*
 * Maps the outcome of the edit-connection-configuration command to an HTTP response and declares
 * those responses on the route. Transform picks a branch by the result's subtype. The nested
 * Metadata only describes responses for endpoint metadata, so the two must be changed together.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class EditConnectionConfigurationTransformer : IOutputTransformer<EditConnectionConfigurationResult>
{
    public IResult Transform(EditConnectionConfigurationResult commandResponse, HttpRequest request)
    {
        // Success becomes an empty 204, and the two failures go to the shared helpers with the
        // request and either the message or the argument dictionary. A null response also reaches
        // the discard arm, where GetType() throws NullReferenceException instead of
        // ArgumentOutOfRangeException.
        return commandResponse switch
        {
            EditConnectionConfigurationResult.Succeeded => Results.NoContent(),
            EditConnectionConfigurationResult.UnexpectedError err =>
                Results.Extensions.UnexpectedError(request, err.Message),
            EditConnectionConfigurationResult.InvalidArguments inv =>
                Results.Extensions.InvalidParameters(request, inv.Dictionary),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<EditConnectionConfigurationResult.Succeeded>(StatusCodes.Status204NoContent)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status424FailedDependency);
        }
    }
}
