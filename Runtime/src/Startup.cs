/*
 * Configures the ASP.NET Core web host around port 5161: services, the Kestrel listener,
 * middleware and endpoint mappings. In development it adds Swagger and a web UI proxy, and
 * registers the service host and the ServiceIdentity hosted service. Elsewhere it serves static
 * files only to connections on port 5161 and adds security headers. Authentication uses a
 * cookie-based default scheme plus a Negotiate scheme, each with a matching policy; the Negotiate
 * pair is added only when the IncludeLinkLocal feature flag is set. HTTPS uses a certificate from
 * LocalhostCertificateSource, resolved through Program.ServiceProvider when Kestrel configures the
 * listener.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using Swashbuckle.AspNetCore.SwaggerGen;
using Swashbuckle.AspNetCore.SwaggerUI;
using System;
using System.IO;
using System.Threading.Tasks;
using Runtime.API;

internal sealed class Startup : IHostStartup
{
    /// <summary>
    /// Supplies the feature flags and the Linux data directory check, and is registered as a
    /// singleton in development.
    /// </summary>
    private IServiceHost serviceHost;

    public Startup(IServiceHost host)
    {
        serviceHost = host;
    }

    public void ConfigureServices(WebApplicationBuilder builder)
    {
        if (builder.Environment.IsDevelopment())
        {
            AddSwaggerServices(builder);
            builder.Services.AddSingleton(serviceHost);
            builder.Services.AddHostedService<ServiceIdentity>();
        }
        ConfigureAuthentication(builder);
        ConfigureAuthorization(builder);
    }

    public void ConfigureKestrelEndpoint(Microsoft.AspNetCore.Server.Kestrel.Core.KestrelServerOptions options, Microsoft.Extensions.Hosting.IHostEnvironment environment)
    {
        // ListenLocalhost and ListenAnyIP share the (port, configure) signature, so the delegate
        // can be swapped and called once below.
        Action<int, Action<Microsoft.AspNetCore.Server.Kestrel.Core.ListenOptions>> listen = options.ListenLocalhost;
        // Lets handlers read and write request and response streams synchronously, which Kestrel
        // otherwise rejects.
        options.AllowSynchronousIO = true;
        if (ShouldListenOnAnyIP())
        {
            listen = options.ListenAnyIP;
        }

        listen(5161, CreateListenConfigurator(environment));
    }

    public void ConfigureMiddlewares(WebApplication app)
    {
        if (app.Environment.IsDevelopment())
        {
            app.UseSwagger();
            app.UseSwaggerUI();
            app.UseProxyForWebUIDevelopment(5161);
        }
        else
        {
            // On any local port other than 5161, the response is replaced with an empty 404. For
            // example, a file request arriving on port 443 gets status 404 with length 0 and no
            // body.
            app.UseStaticFiles(new StaticFileOptions {
                OnPrepareResponse = static context => {
                    if (context.Context.Connection.LocalPort == 5161)
                    {
                        return;
                    }

                    context.Context.Response.StatusCode = 404;
                    context.Context.Response.ContentLength = 0;
                    context.Context.Response.Body = Stream.Null;
                }
            });
            app.AddWebUISecurityHeaders();
        }

        // Authentication must come before authorization so the user is known when policies are
        // checked.
        app.UseAuthentication();
        app.UseAuthorization();

        app.UseCookiePolicy(new CookiePolicyOptions {
            MinimumSameSitePolicy = SameSiteMode.Strict
        });
    }

    public void MapEndpoints(WebApplication app, System.Threading.CancellationToken cancellationToken)
    {
        // Every endpoint group is bound to port 5161. GetRequiredService throws if FeatureFlags2
        // is not registered.
        app.MapFallbacks(5161);
        app.MapCommands(5161, app.Services.GetRequiredService<FeatureFlags2>());
        app.MapDeviceStatusEvents(5161, cancellationToken);
        app.MapLogEvents(5161, cancellationToken);
    }

    private static void AddSwaggerServices(WebApplicationBuilder builder)
    {
        builder.Services.AddEndpointsApiExplorer();
        builder.Services.AddSwaggerGen();
        builder.Services.AddSwaggerGen(static options =>
        {
            // Full type names keep schema ids distinct when classes in different namespaces share
            // a name.
            options.CustomSchemaIds(static type => type.FullName);
        });
    }

    private void ConfigureAuthentication(WebApplicationBuilder builder)
    {
        builder.Services.AddAuthentication(ObfuscatedStrings.GetString(1865657239))
        .AddCookie(static options =>
            {
                options.Cookie.SameSite = SameSiteMode.Strict;
                // With sliding expiration, a request made after more than half of the 20 minutes
                // have passed issues a renewed cookie.
                options.ExpireTimeSpan = TimeSpan.FromMinutes(20);
                options.SlidingExpiration = true;
                // Unauthenticated or forbidden calls get a bare 401 or 403 instead of a redirect
                // to a login or access-denied page.
                options.Events.OnRedirectToLogin = static ctx =>
                {
                    ctx.Response.StatusCode = 401;
                    return Task.CompletedTask;
                };
                options.Events.OnRedirectToAccessDenied = static ctx =>
                {
                    ctx.Response.StatusCode = 403;
                    return Task.CompletedTask;
                };
            });

        // Negotiate authentication and its policy exist only when the IncludeLinkLocal flag is
        // set.
        if (serviceHost.GetFeatureFlags().IncludeLinkLocal)
        {
            builder.Services.AddAuthentication(ObfuscatedStrings.GetString(1865624344)).AddNegotiate();
        }
    }

    private void ConfigureAuthorization(WebApplicationBuilder builder)
    {
        var authorization = builder.Services.AddAuthorizationBuilder();
        // Restricts this policy to the default scheme registered above, so a user authenticated
        // only through Negotiate does not satisfy it.
        authorization.AddPolicy(ObfuscatedStrings.GetString(1865624535), static policy => {
            policy.AddAuthenticationSchemes(ObfuscatedStrings.GetString(1865657239));
            policy.RequireAuthenticatedUser();
        });

        if (serviceHost.GetFeatureFlags().IncludeLinkLocal)
        {
            authorization.AddPolicy(ObfuscatedStrings.GetString(1865624510), static policy => {
                policy.AddAuthenticationSchemes(ObfuscatedStrings.GetString(1865624344));
                policy.RequireAuthenticatedUser();
            });
        }
        builder.Services.AddAuthorization();
    }

    /// <summary>
    /// Program.ServiceProvider must be built before Kestrel configures this listener. The
    /// certificate is checked once: if it is null, an error is logged and the listener stays on
    /// plain HTTP. Otherwise the selector fetches the certificate again for each TLS handshake.
    /// </summary>
    static Action<Microsoft.AspNetCore.Server.Kestrel.Core.ListenOptions> CreateListenConfigurator(IHostEnvironment environment) => static listenOptions => {
        var cg = Program.ServiceProvider.GetRequiredService<Runtime.CoreOperations.ICoreCertificateGenerator>();
        var cp = Program.ServiceProvider.GetRequiredService<ICertificateProvider>();
        var cert = new LocalhostCertificateSource(cg, cp);
        var cert2 = cert.GetSecondaryCertificate();
        if (cert2 is not null)
        {
            listenOptions.UseHttps(s => s.ServerCertificateSelector = (_, _) => cert.GetSecondaryCertificate());
        }
        else
        {
            Serilog.Log.Logger.Error("Debugging cert failed to generate");
        }
    };

    private bool ShouldListenOnAnyIP()
    {
        // Listens on all addresses only when a Linux data directory exists and the environment
        // variable differs from the expected value; otherwise it listens on localhost.
        return serviceHost.HasLinuxDataDir
            ? Environment.GetEnvironmentVariable(ObfuscatedStrings.GetString(1865624451)) != ObfuscatedStrings.GetString(1865664026)
            : false;
    }
}
