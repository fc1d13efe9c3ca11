using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;
using Runtime.API.OutputTransformers;

namespace Runtime.API.Commands;

public class VpnConfigurationQuery : ICommandHandler<VpnConfigurationRequest, QueryVpnConfigurationResult>
{
    private readonly VpnConfigurationRepository _vpnConfigurationRepository;
    private readonly ILogger<VpnConfigurationQuery> _logger;

    public VpnConfigurationQuery(VpnConfigurationRepository vpnConfigurationRepository,
                                 ILogger<VpnConfigurationQuery> logger)
    {
        _vpnConfigurationRepository = vpnConfigurationRepository;
        _logger = logger;
    }

    public async Task<QueryVpnConfigurationResult> HandleAsync(VpnConfigurationRequest request)
    {
        try
        {
            // Any exception from loading is turned into an UnexpectedError result below, so
            // callers never see it thrown.
            var vpnConfiguration = _vpnConfigurationRepository.LoadVpnConfiguration();

            return new QueryVpnConfigurationResult.Succeeded(vpnConfiguration);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.Message);
            return new QueryVpnConfigurationResult.UnexpectedError(exception.Message);
        }
    }
}

public class VpnConfigurationTransformer : IOutputTransformer<QueryVpnConfigurationResult>
{
    /// <summary>
    /// Maps a result to HTTP: success becomes 200 with the configuration, an error becomes a
    /// problem response, and an unknown result subtype throws.
    /// </summary>
    public IResult Transform(QueryVpnConfigurationResult commandResponse, HttpRequest request) => commandResponse switch
    {
        QueryVpnConfigurationResult.Succeeded success => Results.Ok(success.VpnConfiguration),
        QueryVpnConfigurationResult.UnexpectedError unexpectedError => Results.Extensions.UnexpectedError(request, unexpectedError.Message),
        _ => throw new ArgumentOutOfRangeException(commandResponse.GetType().FullName)
    };

    /// <summary>
    /// Declares the 200 and 500 response shapes on the route, which must stay in step with the
    /// mapping in Transform.
    /// </summary>
    public class Metadata : IProducerMetadata
    {
        public void Produces(RouteHandlerBuilder builder)
        {
            builder.Produces<QueryVpnConfigurationResult.Succeeded>(200)
                   .Produces<ProblemDetails>(500);
        }
    }
}
