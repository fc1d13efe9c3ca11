/*
 * On Linux, records a restart request by writing the current time, in Unix seconds, to a file. Its
 * path joins a looked-up base segment, the platform form of the relative application data path,
 * and a looked-up file name. The response is true once the write finishes and false, after
 * logging, if building the path or writing throws.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrandingResources;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using System.Runtime.Versioning;

namespace Runtime.CoreOperations.InProcessCore.Processors;

[SupportedOSPlatform("linux")]
public class ScheduleRestartProcessor : InProcessCoreRequestProcessor<EmptyMessageRequest, ScheduleRestartRequestMessage, ScheduleRestartMessageResponse> 
{
	private readonly ILogger<ScheduleRestartProcessor> _logger;

	public ScheduleRestartProcessor(ILogger<ScheduleRestartProcessor> logger) : base(logger)
	{
		_logger = logger;
	}

	protected override Task<ScheduleRestartMessageResponse> ProcessMessageAsync(EmptyMessageRequest payload)
	{
		try
		{
			string filePath = Path.Combine(ObfuscatedStrings.GetString(1865640111), EnvironmentHelper.ToPlatformPath(AppResources.RelativeApplicationDataPath), ObfuscatedStrings.GetString(1865640115));
			
			string nextRuntimeStart = filePath;
			// The seconds are written as plain decimal text with no newline; File.WriteAllText
			// replaces any earlier content, so only the latest request remains.
			long whenRestarts = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			File.WriteAllText(nextRuntimeStart, whenRestarts.ToString());
			
			return Task.FromResult(new ScheduleRestartMessageResponse(true));
		}
		catch (Exception e)
		{
			_logger.LogError(e, "Error occurred while scheduling restart.");
			return Task.FromResult(new ScheduleRestartMessageResponse(false));
		}
	}
}
