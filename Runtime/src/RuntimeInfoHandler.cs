using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;
using Runtime.API.Data;
using System;
using System.Threading.Tasks;

internal sealed class RuntimeInfoHandler : ICommandHandler<RuntimeInfoRequest, RuntimeInfoResult>
{
    #region Construction and Destruction

    public RuntimeInfoHandler(FeatureFlags2 featureFlags, ILogger<RuntimeInfoHandler> logger)
    {
        _featureFlags = featureFlags;

        _logger = logger;
    }

    #endregion

    #region ICommandHandler Members

    public Task<RuntimeInfoResult> HandleAsync(RuntimeInfoRequest command)
    {
        try
        {
            return Task.FromResult<RuntimeInfoResult>(new RuntimeInfoResult.Succeeded(
                new RuntimeInfo(
                    VersionInfo.VersionText,
                    _featureFlags.ListEnabledOptions())));
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.Message);
            return Task.FromResult<RuntimeInfoResult>(new RuntimeInfoResult.UnexpectedError(exception.Message));
        }
    }

    #endregion

    #region Fields

    private FeatureFlags2 _featureFlags = default;

    private ILogger<RuntimeInfoHandler> _logger = default;

    #endregion
}
