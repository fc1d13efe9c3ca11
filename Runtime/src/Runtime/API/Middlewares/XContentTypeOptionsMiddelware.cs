/*
 * Sets the X-Content-Type-Options response header to a configured value, then passes the request
 * to the next pipeline step.
 */
using Microsoft.AspNetCore.Http;

namespace Runtime.API.Middlewares;

public class XContentTypeOptionsMiddelware
{
    private readonly RequestDelegate _next;
    private readonly string _value;

    public XContentTypeOptionsMiddelware(RequestDelegate next, string value)
    {
        _next = next;
        _value = value;
    }

    public Task InvokeAsync(HttpContext context)
    {
        context.Response.OnStarting(() =>
        {
            // Assignment overwrites any value a later step already set.
            context.Response.Headers.XContentTypeOptions = _value;
            return Task.CompletedTask;
        });

        return _next(context);
    }
}
