/*
 * Turns an edit-VPN-configuration result into an HTTP response and registers the response types on
 * the route builder. Transform keeps no state and chooses its branch by the result's subtype,
 * while the nested Metadata adds response descriptions that do not influence Transform.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class EditVpnConfigurationTransformer : IOutputTransformer<EditVpnConfigurationResult>
{
    public IResult Transform(EditVpnConfigurationResult commandResponse, HttpRequest request)
    {
        // Invalid arguments forward their dictionary unchanged to the helper along with the
        // request. The discard arm throws ArgumentOutOfRangeException for any subtype not listed,
        // so adding a result case means adding an arm.
        return commandResponse switch
        {
            EditVpnConfigurationResult.Succeeded => Results.NoContent(),
            EditVpnConfigurationResult.UnexpectedError err =>
                Results.Extensions.UnexpectedError(request, err.Message),
            EditVpnConfigurationResult.InvalidArguments inv =>
                Results.Extensions.InvalidParameters(request, inv.Dictionary),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<EditVpnConfigurationResult.Succeeded>(StatusCodes.Status204NoContent)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
