/*
 * Loads the local connection configuration from the repository and wraps it in a Succeeded result;
 * the request argument is not read. If loading throws, the exception is logged and its message
 * returned as UnexpectedError, so callers get a result rather than an exception.
 */
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands;

public class LocalConnectionConfigurationQuery : ICommandHandler<LocalConnectionConfigurationRequest, QueryLocalConnectionConfigurationResult>
{
    private ConnectionConfigurationRepository configurationRepository;
    private ILogger<LocalConnectionConfigurationQuery> logger;

    public LocalConnectionConfigurationQuery(ConnectionConfigurationRepository configurationRepository, ILogger<LocalConnectionConfigurationQuery> logger)
    {
        this.configurationRepository = configurationRepository;
        this.logger = logger;
    }

    public async Task<QueryLocalConnectionConfigurationResult> HandleAsync(LocalConnectionConfigurationRequest request)
    {
        QueryLocalConnectionConfigurationResult result;

        try
        {
            // The load runs synchronously before Task.FromResult is built, so a failure is thrown
            // here and caught below.
            result = await Task.FromResult(new QueryLocalConnectionConfigurationResult.Succeeded(configurationRepository.LoadLocalConnectionConfiguration()));
        }
        catch (Exception err)
        {
            logger.LogError(err, err.Message);
            result = new QueryLocalConnectionConfigurationResult.UnexpectedError(err.Message);
        }

        return result;
    }
}
