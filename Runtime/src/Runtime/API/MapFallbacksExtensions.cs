/*
 * Answers every request that matches no other route with an empty 404, and only for requests whose
 * host is on the given port.
 */
using Microsoft.AspNetCore.Routing;

namespace Runtime.API;

public static class MapFallbacksExtensions
{
    public static IEndpointConventionBuilder MapFallbackToSpaIndexHtml(
    this IEndpointRouteBuilder endpoints)
    {
        return endpoints.MapFallback(e =>
        {
            e.Response.StatusCode = 404;
            return Task.CompletedTask;
        });
    }

    public static IEndpointConventionBuilder MapFallbacks(this WebApplication app, int port) =>
        app.MapFallbackToSpaIndexHtml().RequireHost($"*:{port}");
}
