/*
 * Maps an edit-runtime-language result to an HTTP response and describes the route's responses for
 * endpoint metadata. The result is matched by subtype, and failures are delegated to shared
 * helpers that receive the current request.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class EditRuntimeLanguageTransformer : IOutputTransformer<EditRuntimeLanguageResult>
{
    public IResult Transform(EditRuntimeLanguageResult commandResponse, HttpRequest request)
    {
        // The final arm uses var _, which, like a plain discard, matches every remaining value,
        // including null. For null, the GetType() call throws NullReferenceException rather than
        // ArgumentOutOfRangeException.
        return commandResponse switch
        {
            EditRuntimeLanguageResult.Succeeded => Results.NoContent(),
            EditRuntimeLanguageResult.UnexpectedError err =>
                Results.Extensions.UnexpectedError(request, err.Message),
            EditRuntimeLanguageResult.InvalidArguments inv =>
                Results.Extensions.InvalidParameters(request, inv.Dictionary),
            var _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<EditRuntimeLanguageResult.Succeeded>(StatusCodes.Status204NoContent)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
