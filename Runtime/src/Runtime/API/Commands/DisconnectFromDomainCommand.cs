/*
 * Disconnects from the access server unless it already reports being disconnected, and returns a
 * result value saying which case applied. Any exception thrown while checking or disconnecting is
 * logged and returned as an error result with its message.
 */
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands;

public class DisconnectFromDomainCommand : ICommandHandler<DisconnectFromDomainRequest,
    DisconnectFromDomainResult>
{
    public DisconnectFromDomainCommand(IAccessServer service,
        ILogger<DisconnectFromDomainCommand> logger)
    {
        _accessServer = service;
        _logger = logger;
    }

    public async Task<DisconnectFromDomainResult> HandleAsync(
        DisconnectFromDomainRequest _)
    {
        try
        {
            if (_accessServer.IsDisconnected)
            {
                return new DisconnectFromDomainResult
                    .AlreadyDisconnected();
            }

            _accessServer.Disconnect();

            // Task.FromResult is already completed, so this await does not yield and the method
            // finishes synchronously once Disconnect returns.
            var result = await Task.FromResult(new DisconnectFromDomainResult
                .Succeeded());
            return result;
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.Message);
            return new DisconnectFromDomainResult
                .UnexpectedError(e.Message);
        }
    }

    private IAccessServer _accessServer;
    private ILogger<DisconnectFromDomainCommand> _logger;
}
