/*
 * ASP.NET Core middleware that adds one fixed header and value, given at construction, to every
 * response. It registers an OnStarting callback before calling the next delegate, so the header is
 * appended just before headers are sent, after later middleware has run.
 */
using Microsoft.AspNetCore.Http;

namespace Runtime.API;

/// <summary>
/// Reference:
/// https://learn.microsoft.com/en-us/aspnet/core/fundamentals/middleware/?view=aspnetcore-6.0#write-middleware
/// </summary>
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
        context.Response.OnStarting(() =>
        {
            context.Response.Headers.Append(_header, _value);
            return Task.CompletedTask;
        });

        return _next(context);
    }
}
