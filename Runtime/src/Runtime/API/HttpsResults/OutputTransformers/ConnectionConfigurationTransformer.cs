/*
 * Turns a connection-configuration query result into an HTTP response. A successful result is
 * returned as the 200 body itself, an unexpected error goes to the shared error helper with its
 * message, and any other subtype throws.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class ConnectionConfigurationTransformer : IOutputTransformer<QueryConnectionConfigurationResult>
{
    public IResult Transform(QueryConnectionConfigurationResult commandResponse, HttpRequest request)
    {
        // The whole Succeeded object is passed to Results.Ok, so its public members become the
        // shape of the JSON response body.
        if (commandResponse is QueryConnectionConfigurationResult.Succeeded succeeded) return Results.Ok(succeeded);
        
        if (commandResponse is QueryConnectionConfigurationResult.UnexpectedError unexpectedError) 
            return Results.Extensions.UnexpectedError(request, unexpectedError.Message);
        
        throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName);
    }
    
    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<QueryConnectionConfigurationResult.Succeeded>(StatusCodes.Status200OK)
                .Produces<ProblemDetails>(StatusCodes.Status500InternalServerError);
        }
    }
}
