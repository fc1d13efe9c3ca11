/*
 * Loads the stored connection configuration through the injected repository and returns it as a
 * success result. Any exception from loading is logged and returned as an error result carrying
 * its message, so callers receive a result object rather than an exception.
 */
using Runtime.API.Data;
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands;

// ConnectionConfigurationQuery is a handler that is configured by and handles
// ConnectionConfigurationRequest, a query which requests a ConnectionConfiguration.
public class ConnectionConfigurationQuery : ICommandHandler<ConnectionConfigurationRequest, QueryConnectionConfigurationResult>
{
    public ConnectionConfigurationQuery(
        ConnectionConfigurationRepository configurationRepository,
        ILogger<ConnectionConfigurationQuery> logger)
    {
        _configurationRepository = configurationRepository;
        _logger = logger;
    }

    public async Task<QueryConnectionConfigurationResult> HandleAsync(ConnectionConfigurationRequest request)
    {
        try
        {
            var configuration = _configurationRepository.LoadConnectionConfiguration();
            // The result carries whatever ObscureHttpProxyPassword returns for the loaded
            // configuration, and nothing here awaits, so the task completes synchronously.
            return new QueryConnectionConfigurationResult.Succeeded(
                configuration.ObscureHttpProxyPassword());
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.Message);
            return new QueryConnectionConfigurationResult.UnexpectedError(e.Message);
        }
    }

    private ConnectionConfigurationRepository _configurationRepository;
    private ILogger<ConnectionConfigurationQuery> _logger;
}
