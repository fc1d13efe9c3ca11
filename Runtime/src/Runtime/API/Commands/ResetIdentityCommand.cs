/*
 * Resets the access server's identity and reports Succeeded, or, if the reset throws, logs the
 * exception and returns UnexpectedError carrying its message.
 */
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands;

public class ResetIdentityHandler: ICommandHandler<ResetIdentityRequest, ResetIdentityResult>
{
    private IAccessServer accessServer;
    private ILogger<ResetIdentityHandler> logger;

    public ResetIdentityHandler(IAccessServer accessServer, ILogger<ResetIdentityHandler> logger)
    {
        this.accessServer = accessServer;
        this.logger = logger;
    }

    public async Task<ResetIdentityResult> HandleAsync(ResetIdentityRequest request)
    {
        try
        {
            // The reset runs synchronously; Task.FromResult only wraps a result that is already
            // known.
            this.accessServer.ResetIdentity();
            return await Task.FromResult(new ResetIdentityResult.Succeeded());
        }
        catch (Exception ex)
        {
            this.logger.LogError(ex, ex.Message);
            return await Task.FromResult(new ResetIdentityResult.UnexpectedError(ex.Message));
        }
    }
}
