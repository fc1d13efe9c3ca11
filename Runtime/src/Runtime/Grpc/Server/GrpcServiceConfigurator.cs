/*
 * Wires the gRPC API into the web host. It registers the command executor and three stream writers
 * as scoped services, binds Kestrel to localhost port 5931 over HTTPS, and maps the dispatcher
 * service for that host only.
 */
using ZENSATIA.Common;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Runtime.API.Notifications;
using Runtime.Configuration;
using System.Threading;

namespace Runtime.Grpc.Server
{
	public class GrpcServiceConfigurator : IRuntimeAPIConfigurator
	{
		public void ConfigureServices(WebApplicationBuilder builder)
		{
			// With a scoped lifetime, each gRPC call gets its own writer instances, so stream
			// fields and subscriptions are not shared between calls.
			builder.Services.AddScoped<IGrpcCommandExecutor, GrpcCommandExecutor>();
			builder.Services.AddScoped<IGrpcStreamWriter<RuntimeConnector.Notification>, GrpcNotificationStreamWriter>();
			builder.Services.AddScoped<IGrpcStreamWriter<RuntimeConnector.ApplicationLog>, GrpcLogStreamWriter>();
			builder.Services.AddScoped<IGrpcStreamWriter<RuntimeConnector.ChatMessage>, GrpcChatStreamWriter>();
			builder.Services.AddGrpc();
		}

		public void ConfigureKestrelEndpoint(KestrelServerOptions serverOptions, IHostEnvironment e)
		{
			serverOptions.ListenLocalhost(5931, (listenOptions) =>
				{
					listenOptions.UseHttps(X509Certificates.Server);
				});
		}

		public void ConfigureMiddlewares(WebApplication app)
		{
		}

		public void MapEndpoints(WebApplication app, CancellationToken e)
		{
			app.MapGrpcService<GrpcDispatcherService>().RequireHost("127.0.0.1:" + 5931);
		}
	}
}
