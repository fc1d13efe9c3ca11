/*
 * Answers an internet sharing configuration request by loading the configuration from the
 * repository and wrapping it in a Succeeded result. Any exception is logged and returned as an
 * UnexpectedError carrying the exception message, so callers always receive a result object
 * instead of an exception.
 */
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands;

/// <summary>
/// Look up our current internet sharing configuration
/// </summary>
/// <param name="repository">Our access to state data</param>
/// <param name="logger">Something to log to.</param>
public class InternetSharingConfigurationQuery(
    InternetSharingConfigurationRepository repository,
    ILogger<InternetSharingConfigurationQuery> logger)
    : ICommandHandler<InternetSharingConfigurationRequest, QueryInternetSharingConfigurationResult> {
    public async Task<QueryInternetSharingConfigurationResult> HandleAsync(
        InternetSharingConfigurationRequest request) {
        try {
            // The load is synchronous; Task.FromResult only adapts the value to the async handler
            // signature.
            var configuration = repository.LoadInternetSharingConfiguration();
            return await Task.FromResult(
                new QueryInternetSharingConfigurationResult.Succeeded(configuration));
        }
        catch (Exception exception) {
            // The exception message doubles as the log message template.
            logger.LogError(exception, exception.Message);
            return await Task.FromResult(
                new QueryInternetSharingConfigurationResult.UnexpectedError(exception.Message));
        }
    }
    
}
