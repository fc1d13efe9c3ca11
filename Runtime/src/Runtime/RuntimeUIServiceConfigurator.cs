/*
 * Sets up the web UI host: its services, an HTTPS endpoint on port 5161, its middleware and its
 * endpoints. In development it adds Swagger, a CORS policy for a local front-end origin and the
 * framework's development certificate. Otherwise it serves static files only for requests
 * addressed to port 5161, and it takes its certificate from a LocalhostCertificateSource. Cookie
 * authentication answers with 401 and 403 instead of redirects. A Negotiate scheme and a
 * "WindowsUsers" policy are added only when the host's feature flags include link-local access.
 */
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.Hosting;
using Runtime.API;
using Serilog;

namespace Runtime;

public class RuntimeUIServiceConfigurator : IRuntimeAPIConfigurator
{
    public void ConfigureServices(WebApplicationBuilder builder)
    {
        // Resolves content and wwwroot against the executable's base directory rather than the
        // process working directory.
        builder.Environment.ContentRootPath = AppContext.BaseDirectory;
        builder.Environment.WebRootPath = Path.Combine(AppContext.BaseDirectory, "wwwroot");

        if (builder.Environment.IsDevelopment())
        {
            AddSwaggerInDevMode(builder);
            AddCorsInDevMode(builder, "AllowLocalhost");
        }

        AddCookieAuthentication(builder);
    }

    public void ConfigureKestrelEndpoint(KestrelServerOptions serverOptions, IHostEnvironment environment)
    {
        // The endpoint listens on loopback by default and switches to all interfaces when
        // IsPortRestApiInterfaceBroadcast is true. AllowSynchronousIO lets handlers do blocking
        // reads and writes on request and response bodies, which Kestrel otherwise rejects.
        Action<int, Action<ListenOptions>> kestrelListenMethod = serverOptions.ListenLocalhost;
        serverOptions.AllowSynchronousIO = true;

        if (IsPortRestApiInterfaceBroadcast())
        {
            kestrelListenMethod = serverOptions.ListenAnyIP;
        }

        kestrelListenMethod(5161, GetHttpsListenOptionsConfigure(environment));
    }

    public void ConfigureMiddlewares(WebApplication app)
    {
        if (app.Environment.IsDevelopment())
        {
            app.UseSwagger();
            app.UseSwaggerUI();
            app.UseCors("AllowLocalhost");
        }
        else
        {
            app.UseStaticFiles(new StaticFileOptions
            {
                OnPrepareResponse = e =>
                {
                    // Host.Port comes from the Host header. A header with no port, such as a
                    // request on the default HTTPS port, gives null, which is not 5161, so that
                    // static file is also answered with an empty 404.
                    if (e.Context.Request.Host.Port != 5161)
                    {
                        e.Context.Response.StatusCode = StatusCodes.Status404NotFound;
                        e.Context.Response.ContentLength = 0;
                        e.Context.Response.Body = Stream.Null;
                    }
                }
            });
        }

        // Authentication has to come before authorization so that the user is known when policies
        // are checked.
        app.AddWebUISecurityHeaders();
        app.UseAuthentication();
        app.UseAuthorization();

        // Development allows cross-site cookies to match the credentialed CORS policy for the
        // separate dev front end. Production sends cookies only for same-site requests.
        app.UseCookiePolicy(new CookiePolicyOptions
        {
            MinimumSameSitePolicy = app.Environment.IsDevelopment()
                ? SameSiteMode.None
                : SameSiteMode.Strict
        });
    }

    public void MapEndpoints(WebApplication app, CancellationToken cancellationToken)
    {
        // Each mapping is limited to port 5161. The stopping token goes only to the two event
        // mappings.
        app.MapFallbacks(port: 5161);
        app.MapCommands(port: 5161);
        app.MapDeviceStatusEvents(port: 5161, cancellationToken: cancellationToken);
        app.MapLogEvents(port: 5161, cancellationToken: cancellationToken);
    }

    private static void AddSwaggerInDevMode(WebApplicationBuilder builder)
    {
        builder.Services.AddEndpointsApiExplorer();
        builder.Services.AddSwaggerGen();
        builder.Services.AddSwaggerGen(c =>
        {
            // Schema ids join the declaring type's name with the type's name, so nested types such
            // as A.Request and B.Request get distinct ids. A top-level type has no ReflectedType,
            // so it gets an id such as ".Request".
            c.CustomSchemaIds(type => $"{type.ReflectedType?.Name ?? string.Empty}.{type.Name}");
        });
    }

    private static void AddCorsInDevMode(WebApplicationBuilder builder, string policyName)
    {
        builder.Services.AddCors(options =>
        {
            options.AddPolicy(policyName, policy =>
            {
                // CORS allows credentials only with explicit origins, not a wildcard, which is why
                // the single local origin is named.
                policy.WithOrigins("http://localhost:5173")
                      .AllowAnyHeader()
                      .AllowAnyMethod()
                      .AllowCredentials();
            });
        });
    }

    private static void AddCookieAuthentication(WebApplicationBuilder builder)
    {
        builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
            .AddCookie(options =>
            {
                // With sliding expiration, a request made after more than half of the 20 minutes
                // reissues the cookie. For example, a request at minute 12 moves the expiry to
                // minute 32.
                options.Cookie.SameSite = builder.Environment.IsDevelopment() ? SameSiteMode.None : SameSiteMode.Strict;
                options.ExpireTimeSpan = TimeSpan.FromMinutes(20);
                options.SlidingExpiration = true;

                options.Events.OnRedirectToLogin = ctx =>
                {
                    ctx.Response.StatusCode = 401;
                    return Task.CompletedTask;
                };

                options.Events.OnRedirectToAccessDenied = ctx =>
                {
                    ctx.Response.StatusCode = 403;
                    return Task.CompletedTask;
                };
            });

        builder.Services.AddAuthorization();
        // The policies the endpoints name. Windows sign-in is added only where link-local access is
        // on, as its command is registered only then.
        var authorization = builder.Services.AddAuthorizationBuilder().AddPolicy("AuthenticatedUsers", policy =>
            policy.AddAuthenticationSchemes(CookieAuthenticationDefaults.AuthenticationScheme).RequireAuthenticatedUser());
        // The service is read from the application's existing root provider, not from the services
        // being registered here. IServiceHost must therefore already be available there before
        // this runs.
        if (Program.ServiceProvider.GetRequiredService<IServiceHost>().GetFeatureFlags().IncludeLinkLocal)
        {
            builder.Services.AddAuthentication().AddNegotiate();
            authorization.AddPolicy("WindowsUsers", policy =>
                policy.AddAuthenticationSchemes(NegotiateDefaults.AuthenticationScheme).RequireAuthenticatedUser());
        }
    }

    private static Action<ListenOptions> GetHttpsListenOptionsConfigure(IHostEnvironment environment)
    {
        return listenOptions =>
        {
            if (environment.IsDevelopment())
            {
                listenOptions.UseHttps();
            }
            else
            {
                var certificateExtractor = Program.ServiceProvider.GetRequiredService<Runtime.CoreOperations.ICoreCertificateGenerator>();
                var commClient = Program.ServiceProvider.GetRequiredService<ICertificateProvider>();
                var certManager = new LocalhostCertificateSource(certificateExtractor, commClient);
                // The certificate is fetched once here only to decide whether to set up HTTPS.
                // After that, the selector asks the source again on each TLS handshake, so every
                // connection uses whatever the source returns at that moment. If it is null at
                // this point, the listener is set up without TLS and an error is logged.
                var cert = certManager.GetSecondaryCertificate();
                if (cert is not null)
                {
                    listenOptions.UseHttps(httpsOptions =>
                    {
                        httpsOptions.ServerCertificateSelector = (_, _) => certManager.GetSecondaryCertificate();
                    });
                }
                else
                {
                    Log.Logger.Error("Failed to load server certificate, HTTPS will not be available.");
                }
            }
        };
    }

    /// <summary>
    /// This is true only in release builds where ENABLE_DEVZONE_ACCESS is not exactly "ENABLED".
    /// For example, a release build with "enabled" in lower case still listens on all interfaces,
    /// while the exact value keeps the endpoint on loopback.
    /// </summary>
    private static bool IsPortRestApiInterfaceBroadcast()
    {
        return EnvironmentVariables.IsRelease
               && Environment.GetEnvironmentVariable("ENABLE_DEVZONE_ACCESS") != "ENABLED";
    }
}
