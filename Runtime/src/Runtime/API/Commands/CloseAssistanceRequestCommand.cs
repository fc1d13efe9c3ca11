/*
 * Closes an open assistance request and waits for the reply. The handler checks the server state,
 * subscribes to the reply handler's event, sends the close, then races the reply against a 2000 ms
 * timer. Both the reply callback and the local outcomes write into one completion source. The two
 * event-args classes carry a close or open result to subscribers.
 */
using Runtime.API.Data;
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands
{
    /// <summary>
    /// Wraps the close result that the reply handler raises to subscribers of its
    /// AssistanceRequestClosed event.
    /// </summary>
    public class AssistanceRequestClosedEventArgs
    {
        private readonly CloseAssistanceRequestResult _result;

        public AssistanceRequestClosedEventArgs(CloseAssistanceRequestResult result)
        {
            _result = result;
        }

        public CloseAssistanceRequestResult Result => _result;
    }

    /// <summary>
    /// Same wrapper shape, for the result of opening an assistance request.
    /// </summary>
    public class AssistanceRequestOpenedEventArgs
    {
        private readonly OpenAssistanceRequestResult _result;

        public AssistanceRequestOpenedEventArgs(OpenAssistanceRequestResult result)
        {
            _result = result;
        }

        public OpenAssistanceRequestResult Result => _result;
    }

    internal class CloseAssistanceRequestHandler : ICommandHandler<CloseAssistanceRequestRequest, CloseAssistanceRequestResult>
    {
        private IAccessServer _service;
        private CloseAssistanceRequestReplyHandler _closeAssistanceRequestReplyHandler;
        private readonly ILogger<CloseAssistanceRequestHandler> _logger;
        /// <summary>
        /// Shared between OnAssistanceRequestClosed and the local outcomes, so whichever sets a
        /// result first decides what HandleAsync returns.
        /// </summary>
        private readonly TaskCompletionSource<CloseAssistanceRequestResult> _completionSource = new();

        public CloseAssistanceRequestHandler(IAccessServer service, CloseAssistanceRequestReplyHandler closeAssistanceRequestReplyHandler, ILogger<CloseAssistanceRequestHandler> logger)
        {
            _service = service;
            _closeAssistanceRequestReplyHandler = closeAssistanceRequestReplyHandler;
            _logger = logger;
        }

        /// <summary>
        /// Runs its checks in order (reuse, connection, registration, open request) before sending
        /// the close. The outcome of the first call is written into the completion source, so each instance
        /// settles exactly once.
        /// </summary>
        public async Task<CloseAssistanceRequestResult> HandleAsync(CloseAssistanceRequestRequest request)
        {
            try
            {
                // The completion source is never reset, so a second call on the same instance
                // lands here and is answered without touching the completed source.
                if (_completionSource.Task.IsCompleted)
                    return new CloseAssistanceRequestResult.AlreadyExecuting();

                if (!_service.IsConnected)
                    return await CompleteCommandWithResult(new CloseAssistanceRequestResult.NotConnected());

                if (!_service.IsRegistered)
                    return await CompleteCommandWithResult(new CloseAssistanceRequestResult.NotRegistered());

                if (!_service.HasOpenAssistanceRequest)
                    return await CompleteCommandWithResult(new CloseAssistanceRequestResult.AlreadyClosed());

                // Subscribes before sending the close, so a reply raised while
                // CloseAssistanceRequest is still running is not missed.
                _closeAssistanceRequestReplyHandler.AssistanceRequestClosed += OnAssistanceRequestClosed;
                _service.CloseAssistanceRequest();
                // The timer starts only after the close is sent, so the 2000 ms covers waiting for
                // the reply alone.
                var replyTimeout = Task.Delay(2000);

                // waiting for reply until timeout
                var completedTask = await Task.WhenAny(_completionSource.Task, replyTimeout);
                // WhenAny hands back whichever task finished first. Anything other than the
                // completion source means the timer won.
                if (completedTask != _completionSource.Task)
                    // return with timeout
                    return await CompleteCommandWithResult(new CloseAssistanceRequestResult.Timeout());
                
                // The source has already completed here, so this returns the result mapped from
                // the reply without waiting.
                return await _completionSource.Task;
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                return await CompleteCommandWithResult(new CloseAssistanceRequestResult.UnexpectedError(ex.Message));
            }
            finally
            {
                // Runs on every path, including the early returns that never subscribed.
                // Delegate.Remove leaves the list unchanged when the handler is not in it.
                _closeAssistanceRequestReplyHandler.AssistanceRequestClosed -= OnAssistanceRequestClosed;
            }
        }

        /// <summary>
        /// Records the outcome in the completion source and returns it by awaiting the
        /// now-completed task.
        /// </summary>
        private async Task<CloseAssistanceRequestResult> CompleteCommandWithResult(CloseAssistanceRequestResult result)
        {
            _completionSource.SetResult(result);
            return await _completionSource.Task;
        }

        /// <summary>
        /// Raised by the reply handler with the result it mapped from the agent's reply status.
        /// </summary>
        private void OnAssistanceRequestClosed(object? sender, AssistanceRequestClosedEventArgs e)
        {
            _completionSource.SetResult(e.Result); 
        }
    }
}
