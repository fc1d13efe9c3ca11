/*
 * Converts each outcome of closing an assistance request into an HTTP response. Success becomes an
 * empty 200. Most failure kinds are delegated to shared Results.Extensions helpers. AlreadyClosed
 * instead builds its own 417 problem with a dedicated error code. Metadata declares the 200, 417,
 * 429 and 500 responses for the route.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Data;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class CloseAssistanceRequestTransformer : IOutputTransformer<CloseAssistanceRequestResult>
{
    public IResult Transform(CloseAssistanceRequestResult commandResponse, HttpRequest request)
    {
        // Matching is by concrete result type, and UnexpectedError is the only case whose data is
        // read (its Message). An unlisted subtype throws ArgumentOutOfRangeException, with the
        // type's full name as the parameter name.
        switch (commandResponse)
        {
            case CloseAssistanceRequestResult.Succeeded:
                return Results.Ok();
            case CloseAssistanceRequestResult.Timeout:
                return Results.Extensions.Timeout(request);
            case CloseAssistanceRequestResult.NotRegistered:
                return Results.Extensions.NotRegistered(request);
            case CloseAssistanceRequestResult.NotConnected:
                return Results.Extensions.NotConnected(request);
            case CloseAssistanceRequestResult.GenericError:
                return Results.Extensions.GenericError(request);
            case CloseAssistanceRequestResult.AlreadyExecuting:
                return Results.Extensions.AlreadyExecuting(request);
            case CloseAssistanceRequestResult.UnexpectedError unexpectedError:
                return Results.Extensions.UnexpectedError(request, unexpectedError.Message);
            case CloseAssistanceRequestResult.AlreadyClosed:
                // Unlike the other failures, this case is built inline: status 417, identical
                // detail and title text, and RequestAlreadyClosed as the error enum.
                return Results.Extensions.Problem(
                    statusCode: StatusCodes.Status417ExpectationFailed,
                    detail: "The user already closed this assistance session",
                    title: "The user already closed this assistance session",
                    errorEnum: CloseAssistanceRequestErrorCodes.RequestAlreadyClosed, request: request
                );
            default:
                throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName);
        }
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            // These calls only attach response metadata to the route and don't limit what
            // Transform returns. A status added to Transform has to be listed here as well for the
            // route description to match.
            builder
                .Produces<CloseAssistanceRequestResult.Succeeded>(StatusCodes.Status200OK)
                .Produces<ProblemDetails>(StatusCodes.Status417ExpectationFailed)
                .Produces<ProblemDetails>(StatusCodes.Status429TooManyRequests)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
