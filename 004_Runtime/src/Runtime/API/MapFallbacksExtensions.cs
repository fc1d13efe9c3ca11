using Microsoft.AspNetCore.Routing;

namespace Runtime.API;

public static class MapFallbacksExtensions
{
    /// <summary>
    /// Every unmatched route gets the SPA's index.html from the web root, so the UI's own routes load
    /// the app.
    /// </summary>
    public static IEndpointConventionBuilder MapFallbackToSpaIndexHtml(
    this IEndpointRouteBuilder endpoints)
    {
        return endpoints.MapFallbackToFile("index.html");
    }

    public static IEndpointConventionBuilder MapFallbacks(this WebApplication app, int port) =>
        app.MapFallbackToSpaIndexHtml().RequireHost($"*:{port}");
}
