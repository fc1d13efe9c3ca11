using Google.Protobuf;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.AspNetCore.StaticFiles;
using Runtime.LocalConnection;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

internal sealed class LocalWebSocketServer : ILocalConnectionServer, IDisposable
{
    private readonly IKeyStore m_certManager;
    private readonly IServiceHost m_configuration;
    private readonly ConnectionRegistry m_localConnectionManager;
    private WebApplication? m_app;
    private bool m_isDisposed;

    public LocalWebSocketServer(
        IKeyStore certManager,
        IServiceHost configuration,
        EventHandlerDelegate messageHandler)
    {
        m_certManager = certManager;
        m_configuration = configuration;
        m_localConnectionManager = new ConnectionRegistry(messageHandler);
    }

    /// <summary>
    /// Listening is judged only by whether m_app is set. StopListening clears it even when stopping
    /// throws.
    /// </summary>
    public bool IsListening => m_app != null;

    public bool StartListening()
    {
        if (m_app != null)
        {
            return true;
        }

        try
        {
            // Its own host with no configuration sources, so the outer host's settings do not add
            // endpoints; only 5937 is bound.
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().UseKestrel(Options);
            var app = builder.Build();
            app.UseWebSockets();
            app.Use(Handle);
            app.UseStaticFiles(new StaticFileOptions { OnPrepareResponse = ReturnNotFoundForOtherPorts });
            app.StartAsync().GetAwaiter().GetResult();
            m_app = app;
            return true;
        }
        catch (Exception e)
        {
            Log.Logger.Error("Got exception from starting application server: " + e.Message);
            return false;
        }
    }

    public void StopListening()
    {
        if (m_app == null)
        {
            return;
        }

        try
        {
            // The open clients are closed first, so their requests end and stopping does not wait
            // for them.
            m_localConnectionManager.CloseAll();
            // Stopping is given 5 seconds before its token cancels. The call blocks the caller
            // until stop and dispose finish.
            m_app.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(5)).Token)
                .GetAwaiter()
                .GetResult();
            m_app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
        catch (Exception e)
        {
            Log.Logger.Error("Got exception from stopping application server: " + e.Message);
        }

        m_app = null;
    }

    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The first call marks the object disposed, so later calls do nothing.
    /// </summary>
    protected void Dispose2(bool disposing)
    {
        if (m_isDisposed)
        {
            return;
        }

        if (disposing)
        {
            StopListening();
        }

        m_isDisposed = true;
    }

    /// <summary>
    /// These overloads chain together: listen on port 5937 on every address, with HTTPS, using a
    /// certificate chosen for each connection.
    /// </summary>
    private void Options(KestrelServerOptions options)
    {
        options.ListenAnyIP(5937, Options);
    }

    private void Options(ListenOptions options)
    {
        options.UseHttps(Options);
    }

    private void Options(HttpsConnectionAdapterOptions options)
    {
        options.ServerCertificateSelector = SelectCertificate;
    }

    /// <summary>
    /// The same certificate is returned no matter what host name the client asks for.
    /// </summary>
    private X509Certificate2 SelectCertificate(ConnectionContext context, string? hostname)
    {
        return m_certManager.GetCertificate();
    }

    private async Task Handle(HttpContext context, RequestDelegate next)
    {
        // Only the exact Endpoint path is handled here. Every other path goes to the next
        // middleware. A non-WebSocket request to this path gets a 400.
        if (context.Request.Path == Endpoint)
        {
            if (context.WebSockets.IsWebSocketRequest)
            {
                // IPv4-mapped IPv6 addresses are turned back into plain IPv4, so logs and
                // endpoints show IPv4 clients in their usual form.
                IPAddress localIPAddr = context.Connection.LocalIpAddress!.IsIPv4MappedToIPv6 ? context.Connection.LocalIpAddress.MapToIPv4() : context.Connection.LocalIpAddress;
                IPAddress remoteIPAddr = context.Connection.RemoteIpAddress!.IsIPv4MappedToIPv6 ? context.Connection.RemoteIpAddress.MapToIPv4() : context.Connection.RemoteIpAddress;

                Log.Logger.Information($"Local connection got websocket connection from {remoteIPAddr}");

                using var webSocket = await context.WebSockets.AcceptWebSocketAsync();
                var localEndpoint = new IPEndPoint(localIPAddr, context.Connection.LocalPort);
                var remoteEndpoint = new IPEndPoint(remoteIPAddr, context.Connection.RemotePort);

                var connection = new PacketReceiver(new WebSocketSession(webSocket, localEndpoint, remoteEndpoint));
                connection.SetLabel(ObfuscatedStrings.GetString(1865630637));
                connection.ApplyConfig(ConnectionFlags3.ContinuousReceive);

                var task = m_localConnectionManager.Register(connection);

                // The request stays open until the registry completes the task, which happens on
                // disconnect, close, CloseAll, or a rejected duplicate. The socket is disposed
                // only after that.
                await task.Task;
                Log.Logger.Information($"Client from {remoteIPAddr} disconnected!");
            }
            else
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
            }
        }
        else
        {
            await next(context);
        }
    }

    private const string Endpoint = "/wtw-api";

    private sealed class ConnectionRegistry(EventHandlerDelegate connectionManager)
    {
        private readonly EventHandlerDelegate m_connectionManager = connectionManager;

        /// <summary>
        /// Static, so the set of connections is shared by every registry and server instance in the
        /// process.
        /// </summary>
        private static readonly ConcurrentDictionary<PacketReceiver, TaskCompletionSource> LocalWebConnections = new();

        public TaskCompletionSource Register(PacketReceiver connection)
        {
            var task = new TaskCompletionSource();
            // A connection that is already registered is disposed, and its task is completed right
            // away so the request can end.
            if (LocalWebConnections.TryAdd(connection, task))
            {
                connection.Subscribe(m_connectionManager);
                connection.AddDisconnectedHandler(ConnectionDisconnected);
                connection.AddClosedHandler(ConnectionDisconnected);

                // Handlers are attached before IsReady, so a disconnect that happens during
                // startup is still observed.
                connection.IsReady();
            }
            else
            {
                connection.Dispose();
                task.TrySetResult();
            }
            return task;
        }

        public void CloseAll()
        {
            // Each task is completed after its connection is disposed, so the waiting requests can
            // return.
            foreach (var (connection, task) in LocalWebConnections)
            {
                connection.Unsubscribe(m_connectionManager);
                connection.RemoveDisconnectedHandler(ConnectionDisconnected);
                connection.RemoveClosedHandler(ConnectionDisconnected);

                connection.Dispose();
                task.TrySetResult();
            }

            LocalWebConnections.Clear();
        }

        /// <summary>
        /// Used for both the disconnected and the closed events. TryRemove ensures dispose and
        /// completion happen only once, even if both events fire.
        /// </summary>
        private void ConnectionDisconnected(object? sender, EventArgs e)
        {
            var connection = sender as PacketReceiver;
            if (connection == null)
            {
                return;
            }

            connection.Unsubscribe(m_connectionManager);
            connection.RemoveDisconnectedHandler(ConnectionDisconnected);
            connection.RemoveClosedHandler(ConnectionDisconnected);

            if (LocalWebConnections.TryRemove(connection, out var task))
            {
                connection.Dispose();
                task.TrySetResult();
            }
        }
    }

    private static void ReturnNotFoundForOtherPorts(StaticFileResponseContext context)
    {
        // Static-file responses on any port other than 5937 are replaced with an empty 404.
        if (context.Context.Connection.LocalPort != 5937)
        {
            context.Context.Response.StatusCode = StatusCodes.Status404NotFound;
            context.Context.Response.ContentLength = 0;
            context.Context.Response.Body = Stream.Null;
        }
    }
}
