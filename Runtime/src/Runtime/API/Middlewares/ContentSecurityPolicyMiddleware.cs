/*
 * Puts one fixed Content-Security-Policy value on every response that passes through, then hands
 * the request on to the next middleware.
 */
using Microsoft.AspNetCore.Http;

namespace Runtime.API.Middlewares;

public class ContentSecurityPolicyMiddleware
{
    private readonly RequestDelegate _next;
    private readonly string _contentSecurityPolicyValue;

    public ContentSecurityPolicyMiddleware(RequestDelegate next, string value)
    {
        _next = next;
        _contentSecurityPolicyValue = value;
    }

    public Task InvokeAsync(HttpContext context)
    {
        // The callback runs just before headers are sent, so it overwrites any policy header that
        // later components set.
        context.Response.OnStarting(() =>
        {
            context.Response.Headers.ContentSecurityPolicy = _contentSecurityPolicyValue;
            return Task.CompletedTask;
        });

        return _next(context);
    }
}
