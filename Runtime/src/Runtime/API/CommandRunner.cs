using Runtime.API.OutputTransformers;

namespace Runtime.API;

/// <summary>
/// Runs a handler and turns its result into an HTTP result. A missing request body answers 400.
/// </summary>
public static class CommandRunner
{
    public static async Task<IResult> ApplyAsync<TRequest, TResult>(TRequest? request,
        ICommandHandler<TRequest, TResult> handler, IOutputTransformer<TResult> transformer, HttpContext context)
    {
        if (request is null)
        {
            return MissingBody(context);
        }
        return transformer.Transform(await handler.HandleAsync(request), context.Request);
    }

    public static async Task<IResult> ApplyAsync<TRequest, TResult>(TRequest? request,
        ICommandHandler<TRequest, TResult> handler, IAsyncOutputTransformer<TResult> transformer, HttpContext context)
    {
        if (request is null)
        {
            return MissingBody(context);
        }
        return await transformer.TransformAsync(await handler.HandleAsync(request), context.Request);
    }

    private static IResult MissingBody(HttpContext context) =>
        Results.Extensions.InvalidParameters(context.Request,
            new Dictionary<string, string[]> { { "body", ["A request body is required."] } });
}
