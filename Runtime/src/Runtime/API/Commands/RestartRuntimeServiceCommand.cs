/*
 * Turns a restart request into a result by checking the injected restart service and then awaiting
 * it. A refusal or any exception comes back as an UnexpectedError instead of being thrown.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class RestartRuntimeServiceCommand(ILogger<SecurityConfigurationQuery> logger, IRestartRuntime restartRuntime) : ICommandHandler<RestartRuntimeServiceRequest, RestartRuntimeServiceResult>
{
    public async Task<RestartRuntimeServiceResult> HandleAsync(RestartRuntimeServiceRequest request)
    {
        try
        {
            if (!restartRuntime.CanRestart)
                return new RestartRuntimeServiceResult.UnexpectedError("Cannot restart runtime service in this environment");

            await restartRuntime.RestartAsync();
            return new RestartRuntimeServiceResult.Succeeded();
        }
        catch (Exception ex)
        {
            // The exception message serves both as the log template and as the error text returned
            // to the caller.
            logger.LogError(ex, ex.Message);
            return new RestartRuntimeServiceResult.UnexpectedError(ex.Message);
        }
    }
}
