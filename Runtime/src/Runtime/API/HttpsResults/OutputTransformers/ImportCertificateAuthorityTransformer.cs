/*
 * Maps an import-certificate-authority result to an HTTP response and declares the route's
 * response types. Unlike the edit transformers, success here returns Results.Ok, a 200 with no
 * body, rather than a 204.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class ImportCertificateAuthorityTransformer : IOutputTransformer<ImportCertificateAuthorityResult>
{
    public IResult Transform(ImportCertificateAuthorityResult commandResponse, HttpRequest request)
    {
        // Unexpected errors and invalid arguments go to the shared helpers with the request. The
        // var _ arm throws ArgumentOutOfRangeException for any other subtype, and a null response
        // throws from GetType().
        return commandResponse switch
        {
            ImportCertificateAuthorityResult.Succeeded => Results.Ok(),
            ImportCertificateAuthorityResult.UnexpectedError err =>
                Results.Extensions.UnexpectedError(request, err.Message),
            ImportCertificateAuthorityResult.InvalidArguments inv =>
                Results.Extensions.InvalidParameters(request, inv.Dictionary),
            var _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            // Declares 200 for success plus ProblemDetails for 400 and 424. The generic argument
            // only sets the response type recorded in the metadata and does not affect Transform.
            builder
                .Produces<EditConnectionConfigurationResult.Succeeded>(StatusCodes.Status200OK)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status424FailedDependency);
        }
    }
}
