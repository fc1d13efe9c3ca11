/*
 * Renews the anonymous password: after checking that the access server is connected and not
 * registered, it asks the server for a new password and waits up to two seconds for the runtime's
 * credential-changed event. The early exits, the timeout, errors and the event handler all report
 * through one TaskCompletionSource owned by the handler instance, so the first outcome settles it
 * for good and any later call on the same instance gets AlreadyExecuting.
 */
using Microsoft.Extensions.Logging;
using Runtime.API.Notifications;

namespace Runtime.API.Commands;

public class AnonymousPasswordRenewHandler : ICommandHandler<RenewAnonymousPasswordRequest, RenewAnonymousPasswordResult>
{
    private IAccessServer service;
    private IRuntimeEvent runtimeEvent;
    private ILogger<AnonymousPasswordRenewHandler> logger;
    /// <summary>
    /// Holds this instance's single outcome, set once either by Respond or by
    /// OnAnonymousPasswordChanged.
    /// </summary>
    private readonly TaskCompletionSource<RenewAnonymousPasswordResult> taskCompletionSource;

    public AnonymousPasswordRenewHandler(IAccessServer service,
                                         IRuntimeEvent runtimeEvent,
                                         ILogger<AnonymousPasswordRenewHandler> logger)
    {
        this.service = service;
        this.runtimeEvent = runtimeEvent;
        this.logger = logger;

        this.taskCompletionSource = new TaskCompletionSource<RenewAnonymousPasswordResult>(TaskCreationOptions.None);
    }

    public async Task<RenewAnonymousPasswordResult> HandleAsync(RenewAnonymousPasswordRequest request)
    {
        try
        {
            // A completed source means an earlier call already settled this instance, so the
            // server is not touched again.
            if (this.taskCompletionSource.Task.IsCompleted)
            {
                return new RenewAnonymousPasswordResult.AlreadyExecuting();
            }
            else if (!this.service.IsConnected)
            {
                return await this.Respond(new RenewAnonymousPasswordResult.NotConnected());
            }
            else if (this.service.IsRegistered)
            {
                // A registered device has no anonymous password to renew.
                return await this.Respond(new RenewAnonymousPasswordResult.Registered());
            }

            // Subscribing before the request keeps an event raised during RequestPasswordChange
            // from being missed.
            this.runtimeEvent.AnonymousCredentialChanged += this.OnAnonymousPasswordChanged;
            this.service.RequestPasswordChange();

            // We wait for the event loop process to confirm that
            // the password has been changed.
            // While the event loop is being processing we do not allow
            // another call to acquire the task by checking
            // if the task has alredy been completed.
            if ((Task)this.taskCompletionSource.Task
            != await Task.WhenAny(this.taskCompletionSource.Task,
                            Task.Delay(delay: TimeSpan.FromSeconds(2))))
            {
                // WhenAny returned the two-second delay, so Timeout becomes the stored result.
                return await this.Respond(new RenewAnonymousPasswordResult.Timeout());
            }
            return await this.taskCompletionSource.Task;
        }
        catch (Exception ex)
        {
            this.logger.LogError(ex, ex.Message);
            return await this.Respond(new RenewAnonymousPasswordResult.UnexpectedError(ex.Message));
        }
        finally
        {
            // Runs on every exit path, so no later credential change reaches this instance once it
            // has returned.
            this.runtimeEvent.AnonymousCredentialChanged -= this.OnAnonymousPasswordChanged;
        }
    }

    private void OnAnonymousPasswordChanged(object? sender, AnonymousCredentialChangedEventArgs e)
    {
        this.taskCompletionSource.SetResult(new RenewAnonymousPasswordResult.Succeeded(e.AnonymousPassword));
    }

    private async Task<RenewAnonymousPasswordResult> Respond(RenewAnonymousPasswordResult result)
    {
        // After SetResult the task is complete, so the await hands back the result at once.
        this.taskCompletionSource.SetResult(result);
        return await this.taskCompletionSource.Task;
    }
}
