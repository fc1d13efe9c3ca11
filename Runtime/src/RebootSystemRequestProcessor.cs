using Microsoft.Extensions.Logging;
using Runtime;
using Runtime.CoreOperations.InProcessCore;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Threading.Tasks;

[SupportedOSPlatform("linux")]
internal sealed class RebootSystemRequestProcessor 
    : InProcessCoreRequestProcessor<EmptyMessageRequest, RebootSystemRequestMessage, EmptyMessageResponse>
{
    #region Construction and Destruction

    public RebootSystemRequestProcessor(ILogger<RebootSystemRequestProcessor> logger, IServiceHost serviceHost) 
        : base(logger)
    {
        _serviceHost = serviceHost;
    }

    #endregion

    #region Overrides

    protected override Task<EmptyMessageResponse> ProcessMessageAsync(EmptyMessageRequest request)
    {
        if (_serviceHost.IsLinuxPanel)
        {
            IpcMessageHub.RelayRuntimeMessage(RuntimeSystemManagerIPCMessageEnum.RHC_REQUEST_REBOOT, IntPtr.Zero);
            return Task.FromResult(new EmptyMessageResponse());
        }

        string path = Path.Combine(EnvironmentHelper.GetBaseDirectory(), "RebootSystem.sh");

        System.Diagnostics.Process.Start(path);

        return Task.FromResult(new EmptyMessageResponse());
    }

    #endregion

    #region Fields

    private IServiceHost _serviceHost;

    #endregion
}
