/*
 * Turns the result of connecting to a domain into an HTTP response. Success is an empty 200, an
 * existing connection becomes a 417 problem with its own error code, and an unexpected error
 * forwards its message. Any other subtype throws.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class ConnectToDomainTransformer : IOutputTransformer<ConnectToDomainResult>
{
    public IResult Transform(ConnectToDomainResult commandResponse, HttpRequest request)
    {
        // The switch works on the runtime type of the result. Only UnexpectedError contributes
        // data (its Message) to the response.
        switch (commandResponse)
        {
            case ConnectToDomainResult.Succeeded:
                return Results.Ok();
            case ConnectToDomainResult.AlreadyConnected:
                // An already-connected user gets 417 with
                // ConnectToDomainErrorCode.AlreadyConnected as the error enum, and the same
                // sentence as both detail and title.
                return Results.Extensions.Problem(
                    statusCode: StatusCodes.Status417ExpectationFailed,
                    detail: "The user is already connected to a domain",
                    title: "The user is already connected to a domain",
                    errorEnum: ConnectToDomainErrorCode.AlreadyConnected, request: request
                );
            case ConnectToDomainResult.UnexpectedError unexpectedError:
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
