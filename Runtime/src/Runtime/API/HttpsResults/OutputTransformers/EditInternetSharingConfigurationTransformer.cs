/*
 * Translates an edit-internet-sharing-configuration result into an HTTP response and advertises
 * the possible responses for the route. Transform and the nested Metadata are independent: the
 * metadata lists 204, 400 and 500 for API description, while the Results.Extensions helpers decide
 * the actual status of the failure branches.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class EditInternetSharingConfigurationTransformer : IOutputTransformer<EditInternetSharingConfigurationResult>
{
    public IResult Transform(EditInternetSharingConfigurationResult commandResponse, HttpRequest request)
    {
        // Each arm tests one result subtype. An unlisted subtype throws
        // ArgumentOutOfRangeException with its full type name as the parameter name, so every new
        // result case needs its own arm here.
        return commandResponse switch
        {
            EditInternetSharingConfigurationResult.Succeeded => Results.NoContent(),
            EditInternetSharingConfigurationResult.UnexpectedError err =>
                Results.Extensions.UnexpectedError(request, err.Message),
            EditInternetSharingConfigurationResult.InvalidArguments inv =>
                Results.Extensions.InvalidParameters(request, inv.Dictionary),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<EditInternetSharingConfigurationResult.Succeeded>(StatusCodes.Status204NoContent)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
