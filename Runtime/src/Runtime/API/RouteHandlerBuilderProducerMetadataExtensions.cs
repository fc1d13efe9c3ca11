/*
 * Lets a route declare its response metadata by type: a new T is created and registers on the
 * builder, which is returned for chaining.
 */
using JetBrains.Annotations;
using Runtime.API.OutputTransformers;

namespace Runtime.API;

[UsedImplicitly]
public static class RouteHandlerBuilderProducerMetadataExtensions
{
    public static RouteHandlerBuilder ApplyProducerMetadata<T>(this RouteHandlerBuilder builder)
        where T : IProducerMetadata, new()
    {
        var producer = new T();
        producer.Produces(builder);
        return builder;
    }
}
