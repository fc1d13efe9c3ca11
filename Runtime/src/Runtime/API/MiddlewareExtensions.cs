/*
 * Adds browser security headers for two front ends, the web UI and the local-connection UI, and
 * sends development traffic to local frontend dev servers. Each header method chains several
 * middlewares onto the pipeline in call order. They add two custom headers, X-Content-Type-Options
 * and a Content-Security-Policy; the policy is joined onto one line before it is handed to its
 * middleware. The proxy methods branch off requests on a given port to a fixed dev-server address.
 * Requests that are not branched continue down the main pipeline.
 */
using Microsoft.AspNetCore.SpaServices;
using Runtime.API.Middlewares;

namespace Runtime.API;

public static class MiddlewareExtensions
{
    /// <summary>
    /// Middleware only affects requests that pass through it, so this must be added ahead of the
    /// endpoints it should cover.
    /// </summary>
    public static IApplicationBuilder AddWebUISecurityHeaders(this IApplicationBuilder builder)
    {
        return builder
            .AddSecurityHeader("Content-Security-Policy")
            .AddXContentTypeOptions("nosniff")
            .AddContentSecurityPolicy($$"""
                                        default-src 'self'; 
                                        script-src 'self'; 
                                        style-src 'self' 'unsafe-inline'; 
                                        img-src 'self' data:; 
                                        font-src 'self'; 
                                        connect-src 'self' wss://127.0.0.1:3032 wss://localhost:3032 ws://127.0.0.1:3032 ws://localhost:3032 {{BrandingResources.AppResources.InstallUsbCustomProtocol}}  {{BrandingResources.AppResources.UninstallUsbCustomProtocol}}; 
                                        object-src 'none'; 
                                        base-uri 'none'; 
                                        frame-ancestors 'none'; 
                                        form-action 'self'
                                        """)
            .AddAdditionalSecurityHeader("web-ui");
    }

    /// <summary>
    /// This differs from the web UI policy: it allows only plain ws to port 3031, inserts no
    /// branding values and has no object-src directive.
    /// </summary>
    public static IApplicationBuilder AddWebBasedLocalConnectionUISecurityHeaders(this IApplicationBuilder builder)
    {
        return builder
            .AddSecurityHeader("Content-Security-Policy")
            .AddXContentTypeOptions("nosniff")
            .AddContentSecurityPolicy("""
                                      default-src 'self'; 
                                      script-src 'self'; 
                                      style-src 'self' 'unsafe-inline'; 
                                      img-src 'self' data:; 
                                      font-src 'self'; 
                                      connect-src 'self' ws://127.0.0.1:3031 ws://localhost:3031; 
                                      base-uri 'none'; 
                                      frame-ancestors 'none'; 
                                      form-action 'self'
                                      """)
            .AddAdditionalSecurityHeader("local-connection-ui");
    }

    private static IApplicationBuilder AddAdditionalSecurityHeader(this IApplicationBuilder builder, string value)
    {
        // UseMiddleware hands the header name and value to CustomHeaderMiddleware as extra
        // constructor arguments.
        return builder.UseMiddleware<CustomHeaderMiddleware>("X-Additional-Security-Header", value);
    }

    private static IApplicationBuilder AddSecurityHeader(this IApplicationBuilder builder, string name)
    {
        // The given name is passed as the value of an X-Custom-Header entry, not used as a header
        // name.
        return builder.UseMiddleware<CustomHeaderMiddleware>("X-Custom-Header", name);
    }

    private static IApplicationBuilder AddContentSecurityPolicy(this IApplicationBuilder builder, string value)
    {
        // A header value holds no line breaks, so the multi-line policy is sent on one line.
        return builder.UseMiddleware<ContentSecurityPolicyMiddleware>(value.ReplaceLineEndings(" "));
    }

    private static IApplicationBuilder AddXContentTypeOptions(this IApplicationBuilder builder, string value)
    {
        // The given value, such as "nosniff", becomes XContentTypeOptionsMiddelware's constructor
        // argument.
        return builder.UseMiddleware<XContentTypeOptionsMiddelware>(value);
    }

    /// <summary>
    /// Proxy the requests arriving on the given port to the frontend development server
    /// </summary>
    public static IApplicationBuilder UseProxyForWebUIDevelopment(this IApplicationBuilder builder, int port)
    {
        // StartsWithSegments matches /devices and /devices/... but not /devicesx. So with port
        // 5000, /devices stays in the main pipeline while /index.html on that port is proxied.
        builder.MapWhen(e => e.Request.Host.Port == port && !e.Request.Path.StartsWithSegments("/devices"),
            ct =>
            {
                ct.UseSpa(spa =>
                {
                    // Every branched request, including static assets, is forwarded to this fixed
                    // address, so the dev server must be listening there.
                    spa.UseProxyToSpaDevelopmentServer("http://127.0.0.1:5502");
                });
            });
        
        // The branch is inserted at the current point in the pipeline, so only middleware
        // registered before this call sees proxied requests.
        return builder;
    }
    
    /// <inheritdoc cref="UseProxyForWebUIDevelopment(IApplicationBuilder, int)" />
    public static IApplicationBuilder UseProxyForWebBaseLocalConnectionDevelopment(this IApplicationBuilder builder, int port, string webSocketPath)
    {
        // Both the configured socket path and any WebSocket upgrade request stay in the main
        // pipeline, so the local connection socket is never proxied.
        builder.MapWhen(e => e.Request.Host.Port == port && e.Request.Path != webSocketPath && !e.WebSockets.IsWebSocketRequest,
            ct =>
            {
                ct.UseSpa(spa =>
                {
                    spa.UseProxyToSpaDevelopmentServer("http://127.0.0.1:5503");
                });
            });  
        
        return builder;
    }
}
