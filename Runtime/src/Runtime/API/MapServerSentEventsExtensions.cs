/*
 * Streams notifications to signed-in clients as server-sent events on two routes,
 * /logging/requests and /devices. Each route resolves its notification generator from the
 * request's services. Each route also links the host's stopping token with the request's token, so
 * a stream ends when either fires. KeepSendingSse reads the generator's async stream and writes
 * each item as one JSON event, flushing it at once. The public Map...Events methods limit the
 * routes to the web UI's port.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Runtime.API.Notifications;

namespace Runtime.API;

public static class MapServerSentEventsExtensions
{
    public static IEndpointConventionBuilder MapLogSse(this IEndpointRouteBuilder endpoints,
    Microsoft.Extensions.Logging.ILogger logger)
    {
        // This reads the host lifetime's stopping token once, when the route is mapped, and every
        // request to this route shares it.
        var applicationStoppingToken = endpoints.ServiceProvider
            .GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;

        return endpoints.Map("/logging/requests",
            [Authorize("AuthenticatedUsers")]
            async (HttpContext ctx, [FromServices]INotificationGenerator<LogNotification> notificationGenerator, CancellationToken ct) =>
            {
               // The bound CancellationToken is the request-aborted token, so the linked token
               // cancels when the client disconnects or the host begins stopping.
               await KeepSendingSse(ctx, notificationGenerator, CancellationTokenSource.CreateLinkedTokenSource(applicationStoppingToken, ct).Token);
            });
    }
    
    public static IEndpointConventionBuilder MapDevicesSse(this IEndpointRouteBuilder endpoints)
    {
        var applicationStoppingToken = endpoints.ServiceProvider
            .GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;

        return endpoints.Map("/devices",
            [Authorize("AuthenticatedUsers")]
            async (HttpContext ctx, [FromServices]INotificationGenerator<DeviceStatusNotification> notificationGenerator, CancellationToken ct) =>
            {
               await KeepSendingSse(ctx, notificationGenerator, CancellationTokenSource.CreateLinkedTokenSource(applicationStoppingToken, ct).Token);
            });
    }
    
    /// <summary>
    /// The log stream on the web UI's port; it ends when the client leaves or the host stops.
    /// </summary>
    public static IEndpointConventionBuilder MapLogEvents(this WebApplication app, int port, CancellationToken cancellationToken) =>
        app.MapLogSse(app.Logger).RequireHost($"*:{port}");

    /// <summary>
    /// The device-status stream on the web UI's port; it ends when the client leaves or the host stops.
    /// </summary>
    public static IEndpointConventionBuilder MapDeviceStatusEvents(this WebApplication app, int port, CancellationToken cancellationToken) =>
        app.MapDevicesSse().RequireHost($"*:{port}");

    private static async Task KeepSendingSse<T>(HttpContext context, INotificationGenerator<T> notificationGenerator, CancellationToken cancellationToken)
    {
        try
        {
            // These headers must be set before the first write. After that the response has
            // started and its headers can no longer change.
            context.Response.Headers.Append("Cache-Control", "no-store");
            context.Response.ContentType = "text/event-stream";

            // When the token is cancelled, the enumeration throws OperationCanceledException. The
            // catch below swallows it, so a client leaving or the host stopping ends the request
            // quietly.
            await foreach (var notification in notificationGenerator.GetNotificationsAsync(cancellationToken))
            {
                // Each event is framed as `data: <json>` followed by a blank line. For example, an
                // item with a Status of "On" is sent as `data: {"status":"On"}`, because the web
                // options write camelCase names.
                await context.Response.WriteAsync("data: ");
                await JsonSerializer.SerializeAsync(
                    context.Response.Body,
                    notification, JsonSerializerOptions.Web);
                await context.Response.WriteAsync("\n\n");
                // Without the flush, events could sit in the response buffer instead of reaching
                // the client when produced.
                await context.Response.Body.FlushAsync();
            }
        }
        catch (OperationCanceledException)
        {
            //Ignore
        }
        catch (Exception ex)
        {
            // Any other failure only writes its stack trace to the console, and the response ends
            // there.
            Console.WriteLine(ex.StackTrace);
        }
    }
}
