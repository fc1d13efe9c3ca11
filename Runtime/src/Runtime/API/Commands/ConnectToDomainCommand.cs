/*
 * Connects the access server unless it is already connected, and turns any exception into an
 * UnexpectedError result carrying the exception message after logging it.
 */
using Runtime.API.Data;
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands
{
    public class DomainConnectHandler : ICommandHandler<ConnectToDomainRequest, ConnectToDomainResult>
    {
        private IAccessServer _service;
        private readonly ILogger<DomainConnectHandler> _logger;

        public DomainConnectHandler(IAccessServer service, ILogger<DomainConnectHandler> logger)
        {
            _service = service;
            _logger = logger;
        }

        public async Task<ConnectToDomainResult> HandleAsync(ConnectToDomainRequest _)
        {
            try
            {
                if (_service.IsConnected)
                    return new ConnectToDomainResult.AlreadyConnected();
                else
                {
                    // Success is reported as soon as Connect returns without throwing. No
                    // connection state is checked afterwards.
                    _service.Connect();
                    return await Task.FromResult(new ConnectToDomainResult.Succeeded());
                }
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                return new ConnectToDomainResult.UnexpectedError(ex.Message);
            }
        }
    }
}
