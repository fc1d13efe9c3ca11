using Grpc.AspNetCore.Server.Model;
using Grpc.Core;
using RuntimeConnector;

namespace Runtime.GrpcServices.Connector;

/// <summary>
/// The endpoint type under which RuntimeConnectorService is mapped (see RuntimeConnectorMethodProvider).
/// </summary>
internal sealed class RuntimeConnectorEndpoint;

/// <summary>
/// Adds the methods of ServiceContract to RuntimeConnectorEndpoint. The default gRPC binding looks up
/// each method's name as a C# method of the service class, but ServiceContract's names are hidden
/// strings; so the handlers are taken from ServiceContract.BindService itself, bound to a
/// RuntimeConnectorService made from the call's services, and the routes keep the names the
/// project's ServiceContractClient calls.
/// </summary>
internal sealed class RuntimeConnectorMethodProvider : IServiceMethodProvider<RuntimeConnectorEndpoint>
{
    public void OnServiceMethodDiscovery(ServiceMethodProviderContext<RuntimeConnectorEndpoint> context)
    {
        ServiceContract.BindService(new MethodBinder(context), null);
    }

    private static T Handler<T>(ServerCallContext call, string method) where T : Delegate
    {
        var service = ActivatorUtilities.CreateInstance<RuntimeConnectorService>(call.GetHttpContext().RequestServices);
        var handlers = new HandlerBinder();
        ServiceContract.BindService(handlers, service);
        return (T)handlers.Handlers[method];
    }

    private sealed class HandlerBinder : ServiceBinderBase
    {
        public readonly Dictionary<string, Delegate> Handlers = new();

        public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, UnaryServerMethod<TRequest, TResponse> handler) => Handlers[method.FullName] = handler;

        public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, ServerStreamingServerMethod<TRequest, TResponse> handler) => Handlers[method.FullName] = handler;

        public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, DuplexStreamingServerMethod<TRequest, TResponse> handler) => Handlers[method.FullName] = handler;
    }

    private sealed class MethodBinder(ServiceMethodProviderContext<RuntimeConnectorEndpoint> context) : ServiceBinderBase
    {
        public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, UnaryServerMethod<TRequest, TResponse> handler) =>
            context.AddUnaryMethod(method, [], (_, request, call) => Handler<UnaryServerMethod<TRequest, TResponse>>(call, method.FullName)(request, call));

        public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, ServerStreamingServerMethod<TRequest, TResponse> handler) =>
            context.AddServerStreamingMethod(method, [], (_, request, stream, call) => Handler<ServerStreamingServerMethod<TRequest, TResponse>>(call, method.FullName)(request, stream, call));

        public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, DuplexStreamingServerMethod<TRequest, TResponse> handler) =>
            context.AddDuplexStreamingMethod(method, [], (_, requests, stream, call) => Handler<DuplexStreamingServerMethod<TRequest, TResponse>>(call, method.FullName)(requests, stream, call));
    }
}
