/*
 * Adds a configured header and value to responses, then passes the request to the next pipeline
 * step.
 */
using Microsoft.AspNetCore.Http;

namespace Runtime.API.Middlewares;

public class CustomHeaderMiddleware
{
    private readonly RequestDelegate _next;
    private readonly string _header;
    private readonly string _value;

    public CustomHeaderMiddleware(RequestDelegate next, string header, string value)
    {
        _next = next;
        _header = header;
        _value = value;
    }

    public Task InvokeAsync(HttpContext context)
    {
        // Registered on OnStarting so it runs just before headers are sent, after later steps.
        context.Response.OnStarting(() =>
        {
            context.Response.Headers.Append(_header, _value);
            return Task.CompletedTask;
        });

        return _next(context);
    }
}
