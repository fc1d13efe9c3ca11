/*
 * Handles a restart request by checking whether the injected restarter reports it can restart,
 * awaiting the restart, and mapping the outcome to a result: Succeeded, or UnexpectedError with
 * either a fixed unavailability message or the caught exception's message. Exceptions are turned
 * into results rather than propagated.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;
using GaltatiaRuntimeService.Ipc.Handlers;

/// <summary>
///     <see cref="RestartRuntimeServiceRequest" /> message processor.
/// </summary>
internal sealed class RestartRuntimeServiceHandler : ICommandHandler<RestartRuntimeServiceRequest, RestartRuntimeServiceResult>
{
    /// <summary>
    /// Used only in the catch path.
    /// </summary>
    private ILogger<SecurityConfigurationHandler> _diagnosticsLogger;
    private IRestartRuntime _runtimeRestarter;

    /// <inheritdoc cref="RestartRuntimeServiceHandler" />
    /// <param name="runtimeRestarter">Abstraction over runtime core functionality of restart.</param>
    public RestartRuntimeServiceHandler(ILogger<SecurityConfigurationHandler> diagnosticsLogger, IRestartRuntime runtimeRestarter)
    {
        _diagnosticsLogger = diagnosticsLogger;
        _runtimeRestarter  = runtimeRestarter;
    }

    public async Task<RestartRuntimeServiceResult> HandleAsync(RestartRuntimeServiceRequest command)
    {
        try
        {
            // When restart is unavailable, nothing is attempted or logged.
            if (!_runtimeRestarter.CanRestart)
            {
                return new RestartRuntimeServiceResult.UnexpectedError("Runtime restart service is unavailable"); 
            }
            // Success is returned only after this awaited call completes without throwing.
            await _runtimeRestarter.RestartAsync();

            return new RestartRuntimeServiceResult.Succeeded();
        }
        catch (Exception e)
        {
            // The full exception is logged, while only its message is returned to the caller.
            _diagnosticsLogger.LogError(e, e.Message);

            return new RestartRuntimeServiceResult.UnexpectedError(e.Message);
        }
    }
}
