using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;


sealed class LocalConnectionConfigurationHandler : ICommandHandler<LocalConnectionConfigurationRequest, QueryLocalConnectionConfigurationResult>
{
	private ConnectionConfigurationRepository settingsMapper;
	private ILogger<LocalConnectionConfigurationHandler> logger;
	public LocalConnectionConfigurationHandler(ConnectionConfigurationRepository mapper, ILogger<LocalConnectionConfigurationHandler> logger)
	{
		this.settingsMapper = mapper;
		this.logger = logger;
	}

	/// <summary>
	/// Every exception becomes an UnexpectedError result carrying the message, so callers never see
	/// a throw.
	/// </summary>
	public async Task<QueryLocalConnectionConfigurationResult> HandleAsync(LocalConnectionConfigurationRequest request)
	{
		try
		{
			QueryLocalConnectionConfigurationResult.Succeeded succeeded = await Task.FromResult(new QueryLocalConnectionConfigurationResult.Succeeded(this.settingsMapper.LoadLocalConnectionConfiguration()));
			return succeeded;
		}
		catch (Exception ex)
		{
			this.logger.LogError(ex, ex.Message, Array.Empty<object>());
			return new QueryLocalConnectionConfigurationResult.UnexpectedError(ex.Message);
		}
	}
}
