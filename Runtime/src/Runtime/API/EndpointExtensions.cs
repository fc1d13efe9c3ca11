namespace Runtime.API;

internal static class EndpointExtensions
{
    /// <summary>
    /// Answers 404 when a TCP request names another port in its Host header than the one it came
    /// in on, so the endpoints' RequireHost port cannot be reached from another listener.
    /// </summary>
    public static void UsePortCheck(WebApplication app) => app.Use((context, next) =>
    {
        int localPort = context.Connection.LocalPort;
        if (localPort != 0 && context.Request.Host.Port is int hostPort && hostPort != localPort)
        {
            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return Task.CompletedTask;
        }
        return next(context);
    });
}
