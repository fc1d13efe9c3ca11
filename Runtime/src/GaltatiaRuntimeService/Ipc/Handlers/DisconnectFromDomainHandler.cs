/*
 * Handles a disconnect request by resetting the domain data source only when it is not already
 * disconnected; any exception is logged and returned as an UnexpectedError carrying its message.
 */
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;

namespace GaltatiaRuntimeService.Ipc.Handlers;

internal sealed class DisconnectFromDomainHandler(IDataSource domainSources, ILogger<DisconnectFromDomainHandler> logger) : ICommandHandler<DisconnectFromDomainRequest, DisconnectFromDomainResult>
{
	public async Task<DisconnectFromDomainResult> HandleAsync(DisconnectFromDomainRequest request)
	{
		try
		{
			// Checking first avoids a second reset and lets the caller tell the two outcomes
			// apart.
			if (domainSources.IsDisconnected())
			{
				return new DisconnectFromDomainResult.AlreadyDisconnected();
			}
			domainSources.Reset();
			return await Task.FromResult(new DisconnectFromDomainResult.Succeeded());
		}
		catch (Exception ex)
		{
			logger.LogError(ex, ex.Message);
			return new DisconnectFromDomainResult.UnexpectedError(ex.Message);
		}
	}
}
