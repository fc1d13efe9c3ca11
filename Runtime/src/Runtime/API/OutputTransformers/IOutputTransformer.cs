namespace Runtime.API.OutputTransformers;

/// <summary>Maps a command result to an HTTP result.</summary>
public interface IOutputTransformer<in TResult>
{
    IResult Transform(TResult commandResponse, HttpRequest request);
}

/// <summary>Maps a command result to an HTTP result when the mapping itself is asynchronous.</summary>
public interface IAsyncOutputTransformer<in TResult>
{
    Task<IResult> TransformAsync(TResult commandResponse, HttpRequest request);
}

/// <summary>Declares the responses of an endpoint for the API description.</summary>
public interface IProducerMetadata
{
    void Produces(RouteHandlerBuilder builder);
}
