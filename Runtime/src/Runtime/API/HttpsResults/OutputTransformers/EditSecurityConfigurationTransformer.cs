/*
 * Maps an edit-security-configuration result to an HTTP response and declares its response types
 * on the route, using a narrower set of outcomes than the other edit transformers.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class EditSecurityConfigurationTransformer : IOutputTransformer<EditSecurityConfigurationResult>
{
    public IResult Transform(EditSecurityConfigurationResult commandResponse, HttpRequest request)
    {
        // Only two outcomes are mapped: success becomes an empty 204, and an unexpected error goes
        // to the helper with its message. Every other subtype, including any argument-validation
        // result, reaches the last arm and throws ArgumentOutOfRangeException.
        return commandResponse switch
        {
            EditSecurityConfigurationResult.Succeeded => Results.NoContent(),
            EditSecurityConfigurationResult.UnexpectedError err =>
                Results.Extensions.UnexpectedError(request, err.Message),
            var _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<EditSecurityConfigurationResult>(StatusCodes.Status204NoContent)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
