/*
 * Answers a local-connection configuration query by wrapping the agent's IsRunning flag in a
 * success result. Any exception is logged and returned as an UnexpectedError carrying its message,
 * so callers receive a result rather than an exception.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;
using Runtime.API.Data;


sealed class LocalConnectionConfigurationHandler : ICommandHandler<LocalConnectionConfigurationRequest, QueryLocalConnectionConfigurationResult>
{
	private IAgentControl runtime;
	private ILogger<LocalConnectionConfigurationHandler> logger;
	public LocalConnectionConfigurationHandler(IAgentControl runtime, ILogger<LocalConnectionConfigurationHandler> logger)
	{
		this.runtime = runtime;
		this.logger = logger;
	}

	/// <summary>
	/// The work is synchronous; Task.FromResult only fits the result to the async signature.
	/// </summary>
	public async Task<QueryLocalConnectionConfigurationResult> HandleAsync(LocalConnectionConfigurationRequest request)
	{
		try
		{
			// The local connection is on while its listener runs.
			QueryLocalConnectionConfigurationResult.Succeeded succeeded = await Task.FromResult(new QueryLocalConnectionConfigurationResult.Succeeded(new LocalConnectionConfiguration(this.runtime.IsRunning())));
			return succeeded;
		}
		catch (Exception ex)
		{
			// The exception message is passed as the log template, with no arguments.
			this.logger.LogError(ex, ex.Message, Array.Empty<object>());
			return new QueryLocalConnectionConfigurationResult.UnexpectedError(ex.Message);
		}
	}
}
