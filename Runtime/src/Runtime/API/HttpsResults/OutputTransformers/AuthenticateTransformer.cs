/*
 * Maps the outcome of an authentication command to an HTTP response. On success it first signs the
 * caller in with a cookie carrying one fixed claim, then answers 200. A failed attempt becomes
 * 401, and an unexpected error is forwarded with its message to the shared UnexpectedError helper.
 * The nested Metadata class only describes response types for route registration.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands.Authentication;
using Runtime.API.OutputTransformers;

namespace Runtime.API.HttpsResults.OutputTransformers;

public class AuthenticateTransformer : IAsyncOutputTransformer<AuthenticationResult>
{
    public async Task<IResult> TransformAsync(AuthenticationResult commandResponse, HttpRequest request)
    {
        // Cases are matched on the runtime type of the result. Any subtype not listed throws
        // ArgumentOutOfRangeException, so a new result kind needs its own case here.
        switch (commandResponse)
        {
            case AuthenticationResult.Succeeded:
                return await Signin(request);
            case AuthenticationResult.Failed:
                return Results.Unauthorized();
            case AuthenticationResult.UnexpectedError unexpectedError:
                return Results.Extensions.UnexpectedError(request, unexpectedError.Message);
            default:
                throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName);
        }
    }
    
    /// <summary>
    /// Any exception from building the identity or from SignInAsync is caught and turned into an
    /// unexpected-error response carrying the exception message, so sign-in problems come back as
    /// an IResult instead of propagating.
    /// </summary>
    private static async Task<IResult> Signin(HttpRequest request)
    {
        try
        {
            // The identity is tagged with the cookie scheme. The same scheme name is passed to
            // SignInAsync below, so the cookie handler registered under that name writes the
            // sign-in cookie.
            var claimsIdentity = new ClaimsIdentity([new Claim("FullName", "Administrator")],
                CookieAuthenticationDefaults.AuthenticationScheme);

            // IssuedUtc stamps the ticket with the current UTC time as its issue moment.
            await request.HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme,
                new ClaimsPrincipal(claimsIdentity),
                new AuthenticationProperties { IssuedUtc = DateTimeOffset.UtcNow });
            
            return Results.Ok();
        }
        catch (Exception e)
        {
            return Results.Extensions.UnexpectedError(request, e.Message);
        }
    }
    
    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder
                .Produces<AuthenticationResult.Succeeded>()
                .Produces<ProblemDetails>(400)
                .Produces<ProblemDetails>(500);
        }
    }
}
