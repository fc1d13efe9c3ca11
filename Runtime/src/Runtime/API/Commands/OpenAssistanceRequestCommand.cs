/*
 * Sends one open-assistance-request command to the access server and turns its outcome into a
 * result object. HandleAsync checks the preconditions in order and finishes early on the first one
 * that fails. Otherwise it subscribes to the reply handler's event, sends the request and waits up
 * to 2000 ms for a reply. Every outcome, including errors and timeouts, is set on the shared
 * completion source and read back from its task.
 */
using System;
using System.Threading.Tasks;
using FluentValidation;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands
{
    internal class OpenAssistanceRequestHandler : ICommandHandler<OpenAssistanceRequestRequest, OpenAssistanceRequestResult>
    {
        private IAccessServer _accessServer;

        private OpenAssistanceRequestReplyHandler _replyHandler;

        private IValidator<OpenAssistanceRequestRequest> _validator;

        private ILogger<OpenAssistanceRequestHandler> _logger;

        /// <summary>
        /// Shared by HandleAsync, CompleteAsync and the reply callback; its pending state is what
        /// HandleAsync checks first.
        /// </summary>
        private readonly ResultCompletionSource<OpenAssistanceRequestResult> _completionSource;

        public OpenAssistanceRequestHandler(IAccessServer service, OpenAssistanceRequestReplyHandler openAssistanceRequestReplyHandler, IValidator<OpenAssistanceRequestRequest> validator, ILogger<OpenAssistanceRequestHandler> logger)
        {
            _accessServer = service;
            _replyHandler = openAssistanceRequestReplyHandler;
            _validator = validator;
            _logger = logger;
            _completionSource = new ResultCompletionSource<OpenAssistanceRequestResult>(TaskCreationOptions.None);
        }

        public async Task<OpenAssistanceRequestResult> HandleAsync(OpenAssistanceRequestRequest request)
        {
            try
            {
                // When the source reports it is not pending, the call returns AlreadyExecuting
                // instead of sending another request.
                if (!_completionSource.IsPending())
                {
                    return await CompleteAsync(new OpenAssistanceRequestResult.AlreadyExecuting());
                }
                if (!_accessServer.IsConnected)
                {
                    return await CompleteAsync(new OpenAssistanceRequestResult.NotConnected());
                }
                if (!_accessServer.IsRegistered)
                {
                    return await CompleteAsync(new OpenAssistanceRequestResult.NotRegistered());
                }
                if (!_accessServer.CanOpenAssistanceRequest)
                {
                    return await CompleteAsync(new OpenAssistanceRequestResult.NotEnabled());
                }
                if (_accessServer.HasOpenAssistanceRequest)
                {
                    return await CompleteAsync(new OpenAssistanceRequestResult.AlreadyOpen());
                }
                // The fields are validated only when the server requires request info; otherwise
                // name, contact info and description are passed on unchecked.
                if (_accessServer.RequiresInfoAssistanceRequest)
                {
                    FluentValidation.Results.ValidationResult validationResult = await _validator.ValidateAsync(request);
                    if (!validationResult.IsValid)
                    {
                        // ToDictionary groups the validation failures by property name, so the
                        // caller can report each field's errors.
                        return await CompleteAsync(new OpenAssistanceRequestResult.InvalidArguments(validationResult.ToDictionary()));
                    }
                }
                // Subscribing before sending means a reply raised during OpenAssistanceRequest
                // itself still reaches the completion source.
                _replyHandler.AssistanceRequestOpened += OnAssistanceRequestOpened;
                _accessServer.OpenAssistanceRequest(request.RequestName, request.RequestContactInfo, request.RequestDescription);
                // WhenAny returns whichever task finishes first; if that is not the completion
                // source's task, the 2000 ms delay won and the result becomes Timeout.
                if (await Task.WhenAny(_completionSource.GetTask(), Task.Delay(2000)) != _completionSource.GetTask())
                {
                    return await CompleteAsync(new OpenAssistanceRequestResult.Timeout());
                }
                return await _completionSource.GetTask();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message, Array.Empty<object>());
                return await CompleteAsync(new OpenAssistanceRequestResult.UnexpectedError(ex.Message));
            }
            finally
            {
                // Runs on every exit, including early returns that never subscribed; removing a
                // handler that is not attached to an event does nothing.
                _replyHandler.AssistanceRequestOpened -= OnAssistanceRequestOpened;
            }
        }

        /// <summary>
        /// Sets the result and then awaits the task, so the caller receives the value the source
        /// actually holds.
        /// </summary>
        private async Task<OpenAssistanceRequestResult> CompleteAsync(OpenAssistanceRequestResult result)
        {
            _completionSource.SetResult(result);
            OpenAssistanceRequestResult openAssistanceRequestResult = await _completionSource.GetTask();
            return openAssistanceRequestResult;
        }

        private void OnAssistanceRequestOpened(object sender, AssistanceRequestOpenedEventArgs args)
        {
            _completionSource.SetResult(args.Result);
        }
    }
}
