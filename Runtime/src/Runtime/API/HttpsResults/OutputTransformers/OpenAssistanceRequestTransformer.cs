/*
 * Maps every outcome of opening an assistance request to an HTTP response and declares the route's
 * response types. Success is a 200 with no body. Timeout, NotRegistered, NotConnected,
 * GenericError and AlreadyExecuting each use a dedicated Results.Extensions helper, while
 * NotEnabled and AlreadyOpen build a ProblemDetails inline. Their error codes come from
 * OpenAssistanceRequestErrorCodes through the CommandErrorCodes alias.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Metadata;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Data;
using Runtime.API.OutputTransformers;
using CommandErrorCodes=Runtime.API.OutputTransformers.OpenAssistanceRequestErrorCodes;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class OpenAssistanceRequestTransformer : IOutputTransformer<OpenAssistanceRequestResult>
{
    public IResult Transform(OpenAssistanceRequestResult commandResponse, HttpRequest request)
    {
        // NotEnabled and AlreadyOpen share one title and status 417 but carry different detail
        // strings and error codes, so only the detail and the code distinguish them in the
        // response. An unlisted subtype reaches the discard arm and throws
        // ArgumentOutOfRangeException, and a null response throws from GetType().
        return commandResponse switch
        {
            OpenAssistanceRequestResult.Succeeded => Results.Ok(),
            OpenAssistanceRequestResult.Timeout => Results.Extensions.Timeout(request),
            OpenAssistanceRequestResult.NotRegistered => Results.Extensions.NotRegistered(request),
            OpenAssistanceRequestResult.NotConnected => Results.Extensions.NotConnected(request),
            OpenAssistanceRequestResult.GenericError => Results.Extensions.GenericError(request),
            OpenAssistanceRequestResult.NotEnabled => Results.Extensions.Problem(
                                                                                 Strings.RemoteControl_RequestError_Title,
                                                                                 Strings.RemoteControl_RequestError_Detail_Disabled,
                                                                                 StatusCodes.Status417ExpectationFailed,
                                                                                 CommandErrorCodes.NotEnabled,
                                                                                 request: request),
            OpenAssistanceRequestResult.AlreadyOpen => Results.Extensions.Problem(
                                                                                  Strings.RemoteControl_RequestError_Title,
                                                                                  Strings.RemoteControl_RequestError_Detail_CantCreate,
                                                                                  StatusCodes.Status417ExpectationFailed,
                                                                                  CommandErrorCodes.RequestAlreadyOpen,
                                                                                  request: request),
            OpenAssistanceRequestResult.AlreadyExecuting => Results.Extensions.AlreadyExecuting(request),
            OpenAssistanceRequestResult.UnexpectedError err => Results.Extensions.UnexpectedError(request, err.Message),
            OpenAssistanceRequestResult.InvalidArguments inv => Results.Extensions.InvalidParameters(request, inv.Dictionary),
            _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
        };
    }

    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            // Declares 200 for success and ProblemDetails bodies for 400, 417, 429 and 500. The
            // 417 entry covers the two inline Problem results, while the other codes are not tied
            // to branches in this class and depend on what the helpers return.
            builder
                .Produces<OpenAssistanceRequestResult.Succeeded>(StatusCodes.Status200OK)
                .Produces<ProblemDetails>(StatusCodes.Status400BadRequest)
                .Produces<ProblemDetails>(StatusCodes.Status417ExpectationFailed)
                .Produces<ProblemDetails>(StatusCodes.Status429TooManyRequests)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
