/*
 * Answers a connection-configuration query by loading the configuration from the repository and
 * returning it with the HTTP proxy password passed through ObscureHttpProxyPassword. Any exception
 * from loading or obscuring is logged and turned into an error result instead of escaping to the
 * caller.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;

internal sealed class ConnectionConfigurationHandler : ICommandHandler<ConnectionConfigurationRequest, QueryConnectionConfigurationResult>
{
    private readonly ConnectionConfigurationRepository connectionSettingsMapper;
    private readonly ILogger<ConnectionConfigurationHandler> logger;

    public ConnectionConfigurationHandler(
        ConnectionConfigurationRepository connectionSettingsMapper,
        ILogger<ConnectionConfigurationHandler> logger
    )
    {
        this.connectionSettingsMapper = connectionSettingsMapper;
        this.logger = logger;
    }

    public async Task<QueryConnectionConfigurationResult> HandleAsync(ConnectionConfigurationRequest request)
    {
        try
        {
            // The load is synchronous; the Task.FromResult awaits below only wrap the
            // already-built result, so the method finishes without ever yielding.
            var configuration = this.connectionSettingsMapper.LoadConnectionConfiguration();
            // The caller receives the configuration returned by ObscureHttpProxyPassword, not the
            // loaded object as it stands.
            return await Task.FromResult(new QueryConnectionConfigurationResult.Succeeded(configuration.ObscureHttpProxyPassword()));
        }
        catch (Exception error)
        {
            this.logger.LogError(exception: error, message: error.Message);
            // Only the exception message reaches the result; the full exception with its stack
            // trace goes to the log alone.
            return await Task.FromResult(new QueryConnectionConfigurationResult.UnexpectedError(error.Message));
        }
    }
}
