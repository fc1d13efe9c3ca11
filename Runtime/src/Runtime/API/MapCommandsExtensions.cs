/*
 * Exposes the runtime's commands as minimal-API HTTP endpoints and supplies one static handler
 * method per route. MapCommands turns each handler method into a route named after that method and
 * restricts it to one port. It also attaches producer metadata from the transformer that the same
 * handler receives. Each handler takes the HttpContext, an optional body or query values, and a
 * command handler and transformer from dependency injection. It builds or forwards a request
 * object and returns the task from CommandRunner.ApplyAsync. Access is set by the [Authorize]
 * policy on each handler method, which routing reads from the delegate.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Runtime.API.Commands;
using Runtime.API.Commands.Authentication;
using Runtime.API.Data;
using Runtime.API.HttpsResults.OutputTransformers;
using GaltatiaRuntimeService.Ipc.Handlers;

namespace Runtime.API;

internal static class MapCommandsExtensions
{
    /// <summary>
    /// Maps every endpoint below on the given port, each under its method's name. Windows sign-in
    /// is mapped when the flags include link-local access (its command is registered only then),
    /// the password sign-in otherwise.
    /// </summary>
    public static void MapCommands(this WebApplication app, int port, FeatureFlags2? flags = null)
    {
        // The path comes from the delegate's method name, so renaming a handler method changes its
        // public route. With port 5000, ConnectToDomain becomes POST /ConnectToDomain and matches
        // only when the request's Host header carries port 5000, with any host name because of the
        // * wildcard. The verb list holds a single verb, so the same path under another verb finds
        // no endpoint.
        RouteHandlerBuilder Map(string verb, Delegate endpoint) =>
            app.MapMethods("/" + endpoint.Method.Name, [verb], endpoint).RequireHost($"*:{port}");

        // Explicit flags take precedence. When none are passed, the registered FeatureFlags2 is
        // resolved from the container, and GetRequiredService throws if it is not registered.
        // Exactly one of the two sign-in routes is mapped, so a client calling the other gets no
        // matching endpoint.
        if ((flags ?? app.Services.GetRequiredService<FeatureFlags2>()).IncludeLinkLocal)
            Map("POST", AuthenticateByWindowsIdentity).ApplyProducerMetadata<AuthenticateTransformer.Metadata>();
        else
            Map("POST", AuthenticateByPassword).ApplyProducerMetadata<AuthenticateTransformer.Metadata>();
        // From here on every route is mapped regardless of the flags. Each pairs a handler with
        // the Metadata type nested in the transformer that handler receives, so adding an endpoint
        // means adding both a method below and a line here.
        Map("POST", ConnectToDomain).ApplyProducerMetadata<ConnectToDomainTransformer.Metadata>();
        Map("POST", DisconnectFromDomain).ApplyProducerMetadata<DisconnectFromDomainTransformer.Metadata>();
        Map("POST", ResetIdentity).ApplyProducerMetadata<ResetIdentityTransformer.Metadata>();
        Map("POST", RenewAnonymousPassword).ApplyProducerMetadata<RenewAnonymousPasswordTransformer.Metadata>();
        Map("POST", OpenAssistanceRequest).ApplyProducerMetadata<OpenAssistanceRequestTransformer.Metadata>();
        Map("POST", CloseAssistanceRequest).ApplyProducerMetadata<CloseAssistanceRequestTransformer.Metadata>();
        Map("POST", ImportCertificateAuthority).ApplyProducerMetadata<ImportCertificateAuthorityTransformer.Metadata>();
        Map("POST", RestartRuntimeService).ApplyProducerMetadata<RestartRuntimeServiceTransformer.Metadata>();
        // A read and its edit cover the same settings but need separate routes, because the path
        // is the method name: GET /ConnectionConfiguration and PATCH /EditConnectionConfiguration.
        Map("GET", ConnectionConfiguration).ApplyProducerMetadata<ConnectionConfigurationTransformer.Metadata>();
        Map("PATCH", EditConnectionConfiguration).ApplyProducerMetadata<EditConnectionConfigurationTransformer.Metadata>();
        Map("GET", ConnectionLogsQuery).ApplyProducerMetadata<ConnectionLogsQueryTransformer.Metadata>();
        Map("GET", RuntimeLogsQuery).ApplyProducerMetadata<RuntimeLogsQueryTransformer.Metadata>();
        Map("GET", VpnConfiguration).ApplyProducerMetadata<VpnConfigurationTransformer.Metadata>();
        Map("PATCH", EditVpnConfiguration).ApplyProducerMetadata<EditVpnConfigurationTransformer.Metadata>();
        Map("GET", LocalConnectionConfiguration).ApplyProducerMetadata<LocalConnectionConfigurationTransformer.Metadata>();
        Map("PATCH", EditLocalConnectionConfiguration).ApplyProducerMetadata<EditLocalConnectionConfigurationTransformer.Metadata>();
        Map("GET", InternetSharingConfiguration).ApplyProducerMetadata<InternetSharingConfigurationTransformer.Metadata>();
        Map("PATCH", EditInternetSharingConfiguration).ApplyProducerMetadata<EditInternetSharingConfigurationTransformer.Metadata>();
        Map("GET", RuntimeInfo).ApplyProducerMetadata<RuntimeInfoTransformer.Metadata>();
        Map("GET", RuntimeLanguage).ApplyProducerMetadata<RuntimeLanguageTransformer.Metadata>();
        Map("PATCH", EditRuntimeLanguage).ApplyProducerMetadata<EditRuntimeLanguageTransformer.Metadata>();
        Map("GET", SecurityConfiguration).ApplyProducerMetadata<SecurityConfigurationTransformer.Metadata>();
        Map("PATCH", EditSecurityConfiguration).ApplyProducerMetadata<EditSecurityConfigurationTransformer.Metadata>();
    }

    // Authentification
    [Authorize("WindowsUsers")]
    public static Task<IResult> AuthenticateByWindowsIdentity(
        HttpContext context,
        [FromServices] AuthenticateByLocalUserWindowsIdentityCommand commandHandler,
        [FromServices] AuthenticateTransformer transformer
    )
    {
        // The request is built from the whole HttpContext instead of a body, so no posted data is
        // bound for this route. The WindowsUsers policy named on this method applies before it
        // runs.
        var request = new AuthenticateByWindowsIdentityRequest(context);
        return CommandRunner.ApplyAsync(request, commandHandler, transformer, context);
    }

    /// <summary>
    /// This method has no [Authorize] attribute, unlike the Windows sign-in. Its body parameter is
    /// not nullable, so minimal-API binding rejects a missing or empty JSON body with a 400 before
    /// the method runs.
    /// </summary>
    public static Task<IResult> AuthenticateByPassword(
        HttpContext context,
        [FromBody] AuthenticateByPasswordRequest request,
        [FromServices] AuthenticateByPasswordCommand commandHandler,
        [FromServices] AuthenticateTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(request, commandHandler, transformer, context);
    }

    // Domain
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> ConnectToDomain(
        HttpContext context,
        [FromServices] DomainConnectHandler commandHandler,
        [FromServices] ConnectToDomainTransformer transformer
    )
    {
        // Commands without input get a fresh, empty request object on each call. Only the handler
        // and transformer types differ between these POST routes.
        return CommandRunner.ApplyAsync(new ConnectToDomainRequest(), commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> DisconnectFromDomain(
        HttpContext context,
        [FromServices] DisconnectFromDomainHandler commandHandler,
        [FromServices] DisconnectFromDomainTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new DisconnectFromDomainRequest(), commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> ResetIdentity(
        HttpContext context,
        [FromServices] ResetIdentityHandler commandHandler,
        [FromServices] ResetIdentityTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new ResetIdentityRequest(), commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> RenewAnonymousPassword(
        HttpContext context,
        [FromServices] AnonymousPasswordRenewHandler commandHandler,
        [FromServices] RenewAnonymousPasswordTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new RenewAnonymousPasswordRequest(), commandHandler, transformer, context);
    }

    // Certificate
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> OpenAssistanceRequest(
        HttpContext context,
        [FromBody] OpenAssistanceRequestRequest? requestAssistance,
        [FromServices] OpenAssistanceRequestHandler commandHandler,
        [FromServices] OpenAssistanceRequestTransformer transformer
    )
    {
        // The body parameter is declared nullable, so an absent body binds to null instead of
        // failing binding. The bound body, null included, is itself the request passed to the
        // runner and is not wrapped.
        return CommandRunner.ApplyAsync(requestAssistance, commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> CloseAssistanceRequest(
        HttpContext context,
        [FromServices] CloseAssistanceRequestHandler commandHandler,
        [FromServices] CloseAssistanceRequestTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new CloseAssistanceRequestRequest(), commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> ImportCertificateAuthority(
        HttpContext context,
        [FromBody] ImportCertificateAuthorityRequest? importCaRequest,
        [FromServices] ImportCertificateAuthorityHandler commandHandler,
        [FromServices] ImportCertificateAuthorityTransformer transformer
    )
    {
        // Binding works as for the assistance request: the posted body, or null when none was
        // sent, goes to the runner unchanged.
        return CommandRunner.ApplyAsync(importCaRequest, commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> RestartRuntimeService(
        HttpContext context,
        [FromServices] RestartRuntimeServiceHandler commandHandler,
        [FromServices] RestartRuntimeServiceTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new RestartRuntimeServiceRequest(), commandHandler, transformer, context);
    }

    // Connection
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> ConnectionConfiguration(
        HttpContext context,
        [FromServices] ConnectionConfigurationHandler commandHandler,
        [FromServices] ConnectionConfigurationTransformer transformer
    )
    {
        // Inside this class, ConnectionConfiguration names both this method and the body type of
        // the edit route. In a parameter's type position C# resolves the name to the type, while
        // the route still takes the method's name.
        return CommandRunner.ApplyAsync(new ConnectionConfigurationRequest(), commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> EditConnectionConfiguration(
        HttpContext context,
        [FromBody] ConnectionConfiguration? connectionConfiguration,
        [FromServices] EditConnectionConfigurationHandler commandHandler,
        [FromServices] EditConnectionConfigurationTransformer transformer
    )
    {
        // Unlike the VPN and local edits, the body is not wrapped in a separate request. The bound
        // ConnectionConfiguration, or null when absent, is passed as the request.
        return CommandRunner.ApplyAsync(connectionConfiguration, commandHandler, transformer, context);
    }

    // Logs
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> ConnectionLogsQuery(
        HttpContext context,
        [FromQuery(Name = "from")] DateTimeOffset from,
        [FromQuery(Name = "to")] DateTimeOffset to,
        [FromServices] ConnectionLogsQueryHandler commandHandler,
        [FromServices] ConnectionLogsQueryTransformer transformer
    )
    {
        // from and to are non-nullable and bound from the query string under exactly those names.
        // A request missing either one, or with a value that does not parse as a DateTimeOffset,
        // is rejected with a 400 during binding. Nothing here checks that from precedes to; the
        // pair is forwarded as given.
        return CommandRunner.ApplyAsync(
            new ConnectionLogsQueryRequest(from, to),
            commandHandler,
            transformer,
            context
        );
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> RuntimeLogsQuery(
        HttpContext context,
        [FromServices] RuntimeLogsQuery commandHandler,
        [FromServices] RuntimeLogsQueryTransformer transformer
    )
    {
        // The handler is injected by its type RuntimeLogsQuery, which shares its name with this
        // method. The route is still /RuntimeLogsQuery, and nothing is read from the request.
        return CommandRunner.ApplyAsync(new RuntimeLogsQueryRequest(), commandHandler, transformer, context);
    }

    // VPN Server
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> VpnConfiguration(
        HttpContext context,
        [FromServices] VpnConfigurationQuery commandHandler,
        [FromServices] VpnConfigurationTransformer transformer
    )
    {
        // Like the other GET routes, this read builds an empty request; only the edit route below
        // reads a body.
        return CommandRunner.ApplyAsync(new VpnConfigurationRequest(), commandHandler, transformer, context);
    }

    /// <summary>
    /// Inside this method the parameter named VpnConfiguration hides the method of the same name,
    /// so VpnConfiguration in the body means the bound patch. Body binding does not depend on the
    /// parameter's name, so renaming it leaves the route and its input unchanged.
    /// </summary>
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> EditVpnConfiguration(
        HttpContext context,
        [FromBody] VpnConfigurationPatch? VpnConfiguration,
        [FromServices] EditVpnConfigurationHandler commandHandler,
        [FromServices] EditVpnConfigurationTransformer transformer
    )
    {
        // The patch may be null. A missing one reaches the runner as null (400), as with the
        // connection configuration; a patch is wrapped in an EditVpnConfigurationRequest.
        return CommandRunner.ApplyAsync(
            VpnConfiguration is null ? null : new EditVpnConfigurationRequest(VpnConfiguration),
            commandHandler,
            transformer,
            context
        );
    }

    // Local
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> LocalConnectionConfiguration(
        HttpContext context,
        [FromServices] LocalConnectionConfigurationHandler commandHandler,
        [FromServices] LocalConnectionConfigurationTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new LocalConnectionConfigurationRequest(), commandHandler, transformer, context);
    }

    /// <summary>
    /// The handler is resolved from the container on each request. If
    /// EditLocalConnectionConfigurationHandler is not registered, the request fails while
    /// parameters are resolved, before any code in this method runs.
    /// </summary>
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> EditLocalConnectionConfiguration(
        HttpContext context,
        [FromBody] LocalConnectionConfigurationPatch? configuration,
        [FromServices] EditLocalConnectionConfigurationHandler commandHandler,
        [FromServices] EditLocalConnectionConfigurationTransformer transformer
    )
    {
        // The same applies here: a missing patch reaches the runner as null.
        return CommandRunner.ApplyAsync(
            configuration is null ? null : new EditLocalConnectionConfigurationRequest(configuration),
            commandHandler,
            transformer,
            context
        );
    }

    // Internet Sharing
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> InternetSharingConfiguration(
        HttpContext context,
        [FromServices] InternetSharingConfigurationQuery commandHandler,
        [FromServices] InternetSharingConfigurationTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(
            new InternetSharingConfigurationRequest(),
            commandHandler,
            transformer,
            context
        );
    }

    /// <summary>
    /// The injected types end in Handler, Query or Command across this class. Routing never depends
    /// on these names, only on the method name.
    /// </summary>
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> EditInternetSharingConfiguration(
        HttpContext context,
        [FromBody] InternetSharingConfigurationPatch? configuration,
        [FromServices] EditInternetSharingConfigurationCommand commandHandler,
        [FromServices] EditInternetSharingConfigurationTransformer transformer
    )
    {
        // The same applies here: a missing patch reaches the runner as null.
        return CommandRunner.ApplyAsync(
            configuration is null ? null : new EditInternetSharingConfigurationRequest(configuration),
            commandHandler,
            transformer,
            context
        );
    }

    // Runtime Service
    public static Task<IResult> RuntimeInfo(
        HttpContext context,
        [FromServices] RuntimeInfoHandler commandHandler,
        [FromServices] RuntimeInfoTransformer transformer
    )
    {
        // Neither this method nor RuntimeLanguage has an [Authorize] attribute, so these two reads
        // are not tied to the AuthenticatedUsers policy, while EditRuntimeLanguage is.
        return CommandRunner.ApplyAsync(new RuntimeInfoRequest(), commandHandler, transformer, context);
    }

    public static Task<IResult> RuntimeLanguage(
        HttpContext context,
        [FromServices] RuntimeLanguageQuery commandHandler,
        [FromServices] RuntimeLanguageTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new RuntimeLanguageRequest(), commandHandler, transformer, context);
    }

    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> EditRuntimeLanguage(
        HttpContext context,
        [FromBody] RuntimeLanguage? configuration,
        [FromServices] EditRuntimeLanguageCommand commandHandler,
        [FromServices] EditRuntimeLanguageTransformer transformer
    )
    {
        // The same applies here: a missing language reaches the runner as null.
        return CommandRunner.ApplyAsync(
            configuration is null ? null : new EditRuntimeLanguageRequest(configuration),
            commandHandler,
            transformer,
            context
        );
    }

    // Security
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> SecurityConfiguration(
        HttpContext context,
        [FromServices] SecurityConfigurationHandler commandHandler,
        [FromServices] SecurityConfigurationTransformer transformer
    )
    {
        return CommandRunner.ApplyAsync(new SecurityConfigurationRequest(), commandHandler, transformer, context);
    }

    /// <summary>
    /// This is the one edit route whose runner argument is never null. A client that sends no body
    /// still reaches the handler, where the other edit routes pass null to the runner instead.
    /// </summary>
    [Authorize("AuthenticatedUsers")]
    public static Task<IResult> EditSecurityConfiguration(
        HttpContext context,
        [FromBody] SecurityConfiguration? securityConfiguration,
        [FromServices] EditSecurityConfigurationHandler commandHandler,
        [FromServices] EditSecurityConfigurationTransformer transformer
    )
    {
        // A null security configuration stays inside a non-null EditSecurityConfigurationRequest.
        return CommandRunner.ApplyAsync(
            new EditSecurityConfigurationRequest(securityConfiguration),
            commandHandler,
            transformer,
            context
        );
    }
}
