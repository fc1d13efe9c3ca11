/*
 * Maps the outcome of disconnecting from a domain to an HTTP response. Success gives an empty 200,
 * AlreadyDisconnected reuses the NotConnected helper, and an unexpected error forwards its
 * message. Any other subtype throws ArgumentOutOfRangeException.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class DisconnectFromDomainTransformer : IOutputTransformer<DisconnectFromDomainResult>
{
    public IResult Transform(DisconnectFromDomainResult commandResponse, HttpRequest request)
    {
        // Cases are chosen by the result's runtime type. UnexpectedError is the only one whose
        // contents (its Message) reach the response.
        switch (commandResponse)
        {
            case DisconnectFromDomainResult.Succeeded:
                return Results.Ok();
            case DisconnectFromDomainResult.AlreadyDisconnected:
                // Disconnecting when no domain connection exists is answered with the same
                // NotConnected response used by other commands, not with a dedicated error.
                return Results.Extensions.NotConnected(request);
            case DisconnectFromDomainResult.UnexpectedError unexpectedError:
                return Results.Extensions.UnexpectedError(request, unexpectedError.Message);
            default:
                throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName);
        }
    }
    
    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<ConnectToDomainResult.Succeeded>(StatusCodes.Status200OK)
                .Produces<ProblemDetails>(StatusCodes.Status417ExpectationFailed)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
