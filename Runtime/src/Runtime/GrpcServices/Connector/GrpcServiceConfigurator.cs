using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Hosting;
using RuntimeConnector;
using Runtime.Security;
using Serilog;

namespace Runtime.GrpcServices.Connector;

public class GrpcServiceConfigurator : IHostStartup
{
  public void ConfigureServices(WebApplicationBuilder builder)
  {
    builder.Services.AddScoped<IGrpcCommandExecutor, GrpcCommandExecutor>();
    builder.Services.AddScoped<IGrpcStreamWriter<Notification>, NotificationForwarder>();
    builder.Services.AddScoped<IGrpcStreamWriter<ApplicationLog>, GrpcLogStreamWriter>();
    builder.Services.AddScoped<IGrpcStreamWriter<ChatMessage>, Runtime.Grpc.Server.GrpcChatStreamWriter>();
    builder.Services.AddSingleton<global::Grpc.AspNetCore.Server.Model.IServiceMethodProvider<RuntimeConnectorEndpoint>, RuntimeConnectorMethodProvider>();
  }

  public void ConfigureKestrelEndpoint(KestrelServerOptions serverOptions, IHostEnvironment e)
  {
    try
    {
      var serverCertificate = CertificateProvider.LoadOrCreateCertificate();
      serverOptions.ListenLocalhost(
        5931,
        options => options.UseHttps(serverCertificate));
    }
    catch (Exception ex)
    {
      Log.Logger.Error(ex, "Unable to initialize Runtime connector certificate");
    }
  }

  public void ConfigureMiddlewares(WebApplication app)
  {
  }

  public void MapEndpoints(WebApplication app, CancellationToken e)
  {
    app.MapGrpcService<RuntimeConnectorEndpoint>().RequireHost("127.0.0.1:5931", "localhost:5931");
  }
}
