using System.Threading.RateLimiting;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Hosting;
using Torvaza.Ftra.Copc.V1;
using Runtime.Security;

namespace Runtime.GrpcServices.COPC;

public class CopcServiceConfigurator : IHostStartup
{
  public void ConfigureServices(WebApplicationBuilder builder)
  {
    builder.Services.AddScoped<CopcClient, CopcDeviceService>();
    builder.Services.AddScoped<IGrpcStreamWriter<NotificationSubscribeResponse>, SubscriptionNotifier>();

    builder.Services.AddKeyedSingleton<RateLimiter>(GetCOPCDeviceTokenRateLimiterName, new FixedWindowRateLimiter(new FixedWindowRateLimiterOptions
    {
      PermitLimit = 1,
      Window = TimeSpan.FromSeconds(1),
      QueueProcessingOrder = QueueProcessingOrder.OldestFirst,
      QueueLimit = 0,
    }));

    builder.Services.AddRateLimiter(e =>
    {
      e.AddFixedWindowLimiter(GenericCOPCRateLimiterName, options =>
      {
        options.PermitLimit = 100;
        options.Window = TimeSpan.FromSeconds(5);
        options.QueueProcessingOrder = QueueProcessingOrder.OldestFirst;
        options.QueueLimit = 0;
      });
    });
  }

  public const string GenericCOPCRateLimiterName = "COPC_GENERIC";
  public const string GetCOPCDeviceTokenRateLimiterName = "COPC_GET_DEVICE_TOKEN";

  private string copcSocketPath = string.Empty;

  public void ConfigureKestrelEndpoint(KestrelServerOptions serverOptions, IHostEnvironment e)
  {
    var runtimeBasePath = AppConfiguration.GetInstance().GetDataDirectory();
    var copcSocketDirPath = Path.GetFullPath(Path.Combine(runtimeBasePath, ".copc"));
    if (!File.Exists(copcSocketDirPath))
    {
      if (OperatingSystem.IsWindows())
      {
        Directory.CreateDirectory(copcSocketDirPath);
        var dirInfo = new FileInfo(copcSocketDirPath);
        var accessControl = dirInfo.GetAccessControl();
        accessControl.AddAccessRule(
          new System.Security.AccessControl.FileSystemAccessRule(
            new System.Security.Principal.NTAccount(BrandingResources.AppResources.RuntimeAccountServiceName),
            System.Security.AccessControl.FileSystemRights.FullControl,
            System.Security.AccessControl.AccessControlType.Allow));
        dirInfo.SetAccessControl(accessControl);
      }

      else if (OperatingSystem.IsLinux())
      {
        Directory.CreateDirectory(
          copcSocketDirPath,
          UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute
          | UnixFileMode.GroupRead | UnixFileMode.GroupExecute
          | UnixFileMode.OtherRead | UnixFileMode.OtherExecute);
      }
    }

    copcSocketPath = Path.Combine(copcSocketDirPath, "runtime-copc-service-pipe");
    if (File.Exists(copcSocketPath))
    {
      File.Delete(copcSocketPath);
    }

    serverOptions.ListenUnixSocket(
      copcSocketPath,
      options => options.Protocols = HttpProtocols.Http2);
  }

  public void ConfigureMiddlewares(WebApplication app)
  {
    app.UseRateLimiter();
  }

  private static void GrantSocketFileFullAccessPermissions(string socketFilePath)
  {
    if (OperatingSystem.IsWindows())
    {
      var fileInfo = new FileInfo(socketFilePath);
      var accessControl = fileInfo.GetAccessControl();
      var networkServiceSid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.NetworkServiceSid, null);
      accessControl.AddAccessRule(
        new System.Security.AccessControl.FileSystemAccessRule(
          networkServiceSid,
          System.Security.AccessControl.FileSystemRights.Read | System.Security.AccessControl.FileSystemRights.Write,
          System.Security.AccessControl.AccessControlType.Allow));

      fileInfo.SetAccessControl(accessControl);
    }
    else if (OperatingSystem.IsLinux())
    {
      File.SetUnixFileMode(
        socketFilePath,
        UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.GroupRead | UnixFileMode.GroupWrite | UnixFileMode.OtherRead | UnixFileMode.OtherWrite
      );
    }
  }
  // ReSharper disable once UnusedParameter.Local
  public void MapEndpoints(WebApplication app, CancellationToken e)
  {
    app.MapGrpcService<CopcGrpcService>();
    app.Lifetime.ApplicationStarted.Register(
      () => GrantSocketFileFullAccessPermissions(copcSocketPath));
  }
}
