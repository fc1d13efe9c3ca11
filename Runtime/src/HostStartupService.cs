/*
 * Runs the embedded ASP.NET Core web host as a hosted background task. ExecuteAsync first
 * registers the buffered log sink, then gets from a ServiceConfiguratorSet built over the
 * bootstrap both the web app options and an IHostStartup module. That module configures services,
 * Kestrel endpoints, middleware and endpoint mappings, in that order. Objects this service
 * receives through its constructor are registered in the web app's own container as existing
 * instances, so both containers share the same objects. The web server then runs until
 * stoppingToken is cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using ZENSATIA.Common;
using Runtime;
using Runtime.API;
using Runtime.API.Commands;
using Runtime.API.Commands.Authentication;
using FluentValidation;
using Runtime.WebUI;
using GaltatiaRuntimeService.Ipc.Handlers;

internal sealed class HostStartupService : BackgroundService
{
    private readonly RuntimeHostService runner;
    private readonly AgentController assistances;
    private readonly IServiceHost bootstrap;
    private readonly IDataSource protocol;
    private readonly ISecurityConfigurationRepository securityConfigurationRepository;
    private readonly IReadOnlySecurityConfigurationRepository readOnlySecurityConfigurationRepository;
    private readonly Serilog.ILogger logger;
    private readonly IBufferedSink bufferedSink;
    private readonly ILoggerManager loggerManager;

    public HostStartupService(
        RuntimeHostService runner,
        AgentController assistances,
        IServiceHost bootstrap,
        IDataSource protocol,
        ISecurityConfigurationRepository securityConfigurationRepository,
        IReadOnlySecurityConfigurationRepository readOnlySecurityConfigurationRepository,
        Serilog.ILogger logger,
        IBufferedSink bufferedSink,
        ILoggerManager loggerManager
    )
    {
        this.runner = runner;
        this.assistances = assistances;
        this.bootstrap = bootstrap;
        this.protocol = protocol;
        this.securityConfigurationRepository = securityConfigurationRepository;
        this.readOnlySecurityConfigurationRepository = readOnlySecurityConfigurationRepository;
        this.logger = logger;
        this.bufferedSink = bufferedSink;
        this.loggerManager = loggerManager;
    }

    protected override Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Runs before the builder is created so that the Log.Logger handed to UseSerilog already
        // writes through the buffered sink.
        this.RegisterBufferedLoggerSink();
        // The same configuration object supplies both the module used for every later step and the
        // options passed to CreateBuilder, so both come from one bootstrap.
        ServiceConfiguratorSet configuration = new(this.bootstrap);
        IHostStartup apiModule = configuration.CreateServices();
        var builder = WebApplication.CreateBuilder(configuration.CreateWebAppOptions());
        // The logger in force now, which writes to the buffered sink registered above.
        builder.Host.UseSerilog(Log.Logger);
        // gRPC services are added only when a gRPC module is on; endpoints that map
        // gRPC depend on the same condition.
        if (this.bootstrap.GetWebModules().HasGrpcModule())
        {
            builder.Services.AddGrpc();
        }

        // Registered before apiModule.ConfigureServices. If the module registers a service type
        // that is also registered here, the module's later registration is the one a single
        // GetService call returns.
        this.AddPersistedComponents(builder);
        
        apiModule.ConfigureServices(builder);
        // Only sets options. They take effect through UseForwardedHeaders after the app is built.
        ConfigureNotPersistedComponents(builder);

        builder.WebHost.ConfigureKestrel(options =>
        {
            // The callback runs when Kestrel is set up, not now. The module picks endpoints using
            // the builder's environment.
            apiModule.ConfigureKestrelEndpoint(options, builder.Environment);
        });

        // After Build no further services can be added, so every registration above must come
        // first.
        var app = builder.Build();

        // Placed first in the pipeline so that the remote IP, host and scheme taken from
        // X-Forwarded-For, X-Forwarded-Host and X-Forwarded-Proto are already applied when later
        // middleware, including HTTPS redirection, reads the request.
        app.UseForwardedHeaders();
        // Comes after forwarded-header handling, so it sees the request with those headers already
        // applied.
        EndpointExtensions.UsePortCheck(app);

        // Configure the HTTP request pipeline.
        app.UseWhen(predicate: context => !context.IsUnixSocket(), configuration: branch =>    /// UI only over HTTPS
        {
            app.UseHsts();

            // The redirect applies only to requests for which IsUnixSocket returns false; requests
            // over a Unix socket pass through this branch untouched.
            branch.UseHttpsRedirection();
        });

        // Middleware is added before endpoints are mapped, so it sits ahead of the endpoints in
        // the request pipeline.
        apiModule.ConfigureMiddlewares(app);

        // stoppingToken is passed on so mapped endpoints can observe host shutdown.
        apiModule.MapEndpoints(app, stoppingToken);

        // Start built-in HTTP server (Kestrel). Runs until app is stop.
        return app.RunAsync(stoppingToken);
    }

    private void RegisterBufferedLoggerSink()
    {
        // Adds the buffered sink held by this service to the logger manager, which is the same
        // manager later registered in the web app container.
        this.loggerManager.RegisterSink(this.bufferedSink);
    }

    private static void ConfigureNotPersistedComponents(WebApplicationBuilder builder)
    {
        builder.Services.Configure<Microsoft.AspNetCore.Builder.ForwardedHeadersOptions>(options =>
        {
            // All three forwarded headers are enabled together. Dropping Proto, for example, would
            // leave the scheme as received by Kestrel when HTTPS redirection decides whether to
            // redirect.
            options.ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedHost | ForwardedHeaders.XForwardedProto;
        });
    }

    private void AddPersistedComponents(WebApplicationBuilder builder)
    {
        // Registering existing instances means the web app container hands out these exact objects
        // and does not dispose them when the web app stops.
        builder.Services.AddSingleton(this.runner);
        builder.Services.AddSingleton<ILoggerManager>(this.loggerManager);
        builder.Services.AddSingleton<IBufferedSink>(this.bufferedSink);

        builder.Services.AddSingleton(this.protocol);
        builder.Services.AddSingleton(this.assistances);
        // GetFeatureFlags is called once, here. The flags object is registered under its declared
        // return type, and later changes to the bootstrap are not picked up.
        builder.Services.AddSingleton(this.bootstrap.GetFeatureFlags());
        // These interfaces resolve to the single RuntimeHostService registered above, so
        // every consumer shares that one instance rather than getting a new object per interface.
        builder.Services.AddSingleton<IAgentControl>((to) => to.GetRequiredService<RuntimeHostService>());
        builder.Services.AddSingleton<ISupervisors>((to) => to.GetRequiredService<RuntimeHostService>());
        builder.Services.AddSingleton<ILanguageUpdater>((to) => to.GetRequiredService<RuntimeHostService>());
        builder.Services.AddSingleton<IRestartRuntime>((to) => to.GetRequiredService<RuntimeHostService>());
        builder.Services.AddSingleton<IAccessServer>((to) => to.GetRequiredService<RuntimeHostService>());
        // Unlike the instances above, NetworkManager is built by this container on first request
        // and lives for the life of the web app.
        builder.Services.AddSingleton<INetworkManager, NetworkManager>();

        // Transient: every resolution gets a new StatusNotifier.
        builder.Services.AddTransient<ISessionEvents, StatusNotifier>();

        {   // Authentication 
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.AuthenticateTransformer>();
            // Exactly one authentication path is registered. When IncludeLinkLocal is true, only
            // the Windows-identity command exists; otherwise the password command and
            // RuntimeWebUICredentialManager exist. Anything that asks for the unregistered one
            // fails to resolve.
            if (this.bootstrap.GetFeatureFlags().IncludeLinkLocal)
            {
                builder.Services.AddScoped<AuthenticateByLocalUserWindowsIdentityCommand>();
            }
            else
            {
                builder.Services.AddScoped<AuthenticateByPasswordCommand>();
                builder.Services.AddScoped<RuntimeWebUICredentialManager>();
            }
            // End Authentication
        }

        // Handlers and transformers below are scoped, so each HTTP request gets its own instances.
        // They may depend on the singletons registered here, but no singleton may depend on them.
        builder.Services.AddScoped<RuntimeInfoHandler>();
        builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.RuntimeInfoTransformer>();

        {   // Runtime Info - Runtime language
            builder.Services.AddScoped<RuntimeLanguageQuery>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.RuntimeLanguageTransformer>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.EditRuntimeLanguageTransformer>();
            builder.Services.AddScoped<EditRuntimeLanguageCommand>();
        }

        {   // Connect To Domain
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.ConnectToDomainTransformer>();
            builder.Services.AddScoped<DomainConnectHandler>();
        }

        {   // Disconnect From Domain
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.DisconnectFromDomainTransformer>();
            builder.Services.AddScoped<DisconnectFromDomainHandler>();
        }

        {   // Reset Identity
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.ResetIdentityTransformer>();
            builder.Services.AddScoped<ResetIdentityHandler>();
        }

        {   // Import Certificate Authority
            // Singleton validators are shared across all requests and threads, so they must not
            // keep state per request.
            builder.Services.AddSingleton<IValidator<ImportCertificateAuthorityRequest>, ImportCertificateAuthorityRequestValidator>();
            builder.Services.AddScoped<ImportCertificateAuthorityHandler>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.ImportCertificateAuthorityTransformer>();
        }


        {   // Edit Connection Configuration
            builder.Services.AddSingleton<IValidator<Runtime.API.Data.ConnectionConfiguration>, ConnectionConfigurationValidator>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.ConnectionConfigurationTransformer>();
            // Scoped handler. Its ConnectionConfigurationRepository is the singleton registered
            // further down, so every request reads through the same repository. Registration order
            // does not matter because resolution happens per request.
            builder.Services.AddScoped<ConnectionConfigurationHandler>();
            builder.Services.AddScoped<EditConnectionConfigurationHandler>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.EditConnectionConfigurationTransformer>();
        }

        {   // Edit (VPN) Configuration
            builder.Services.AddScoped<VpnConfigurationTransformer>();
            builder.Services.AddScoped<VpnConfigurationQuery>();
            builder.Services.AddScoped<EditVpnConfigurationHandler>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.EditVpnConfigurationTransformer>();
        }

        {   // Edit (Internet Sharing) Configuration
            builder.Services.AddScoped<InternetSharingConfigurationTransformer>();
            builder.Services.AddScoped<InternetSharingConfigurationQuery>();
            builder.Services.AddScoped<EditInternetSharingConfigurationCommand>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.EditInternetSharingConfigurationTransformer>();
        }

        {   // Edit Local Connection Configuration
            builder.Services.AddScoped<LocalConnectionConfigurationTransformer>();
            builder.Services.AddScoped<LocalConnectionConfigurationHandler>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.EditLocalConnectionConfigurationTransformer>();
            builder.Services.AddScoped<EditLocalConnectionConfigurationHandler>();
        }

        {   // Edit Security Configuration
            builder.Services.AddScoped<SecurityConfigurationHandler>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.SecurityConfigurationTransformer>();
            builder.Services.AddScoped<EditSecurityConfigurationHandler>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.EditSecurityConfigurationTransformer>();
        }

        {   // Restart Runtime Service
            builder.Services.AddScoped<RestartRuntimeServiceHandler>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.RestartRuntimeServiceTransformer>();
        }


        // Notification generators are scoped, so each scope gets its own generator for each
        // notification type.
        builder.Services.AddScoped<Runtime.API.Notifications.INotificationGenerator<Runtime.API.Notifications.DeviceStatusNotification>, DeviceStatusNotifier>();
        builder.Services.AddScoped<Runtime.API.Notifications.INotificationGenerator<Runtime.API.Notifications.LogNotification>, Runtime.API.Notifications.LogNotificationGenerator>();

        {   // Open Assistance Request
            builder.Services.AddSingleton<IValidator<OpenAssistanceRequestRequest>, OpenAssistanceRequestRequestWithInfoValidator>();
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.OpenAssistanceRequestTransformer>();
            // Scoped: the handler holds the result of one request. The reply handler listens to the
            // agent for the service lifetime.
            builder.Services.AddSingleton<OpenAssistanceRequestReplyHandler>();
            builder.Services.AddScoped<OpenAssistanceRequestHandler>();
        }

        {   // Close Assistance Request
            builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.CloseAssistanceRequestTransformer>();
            // Follows the same split as the open request: a singleton reply handler paired with a
            // scoped request handler.
            builder.Services.AddSingleton<CloseAssistanceRequestReplyHandler>();
            builder.Services.AddScoped<CloseAssistanceRequestHandler>();
        }

        builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.RenewAnonymousPasswordTransformer>();
        // One RuntimeEvent instance is shared across all scopes, so every scoped consumer sees the
        // same event object.
        builder.Services.AddSingleton<Runtime.API.Notifications.IRuntimeEvent, Runtime.API.Notifications.RuntimeEvent>();
        builder.Services.AddScoped<AnonymousPasswordRenewHandler>();
        builder.Services.AddSingleton<ConnectionConfigurationRepository>();

        builder.Services.AddSingleton<Runtime.API.VpnConfigurationRepository>();
        builder.Services.AddSingleton<Runtime.API.InternetSharingConfigurationRepository>();
        // Registered as the instances received by this service, so security configuration is
        // shared with the outer host rather than created anew.
        builder.Services.AddSingleton<ISecurityConfigurationRepository>(this.securityConfigurationRepository);

        builder.Services.AddSingleton<IReadOnlySecurityConfigurationRepository>(this.readOnlySecurityConfigurationRepository);
        
        builder.Services.AddSingleton<IValidator<Runtime.API.Commands.ConnectionLogsQueryRequest>, Runtime.API.Commands.ConnectionLogsQueryRequestValidator>();
        builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.ConnectionLogsQueryTransformer>();

        // Singleton, like the other reply handlers, while the query handler that serves each
        // request is scoped.
        builder.Services.AddSingleton<ExportConnectionLogsReplyHandler>();
        builder.Services.AddScoped<ConnectionLogsQueryHandler>();
        builder.Services.AddScoped<Runtime.API.HttpsResults.OutputTransformers.RuntimeLogsQueryTransformer>();
        // The instance is built once, using Program.LogPath as it stands when this method runs.
        // Later changes to that path do not reach this query.
        builder.Services.AddSingleton<RuntimeLogsQuery>(new RuntimeLogsQuery(Program.LogPath));
    }
}
