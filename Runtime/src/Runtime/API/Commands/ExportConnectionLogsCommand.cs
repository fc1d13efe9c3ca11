/*
 * Runs one connection-log export against the access server. It checks the connection, then
 * registration, then validates the date range, sends the request and waits up to 15 seconds for
 * the reply event. Each outcome reached inside the try block is written into the shared result
 * source before it is returned, so the value comes back through that source's task. The reply
 * handler's event is subscribed just before the request is sent and removed in finally.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands
{
    internal class ExportConnectionLogsCommand :
        ICommandHandler<ExportConnectionLogsRequest, ExportConnectionLogsResult>
    {
        private IAccessServer _service;
        private ExportConnectionLogsReplyHandler _exportConnectionLogsReplyHandler;
        private IValidator<ExportConnectionLogsRequest> _validator;
        private readonly ILogger<ExportConnectionLogsRequest> _logger;
        /// <summary>
        /// Holds this instance's export result; SetResult and the reply callback both write to it,
        /// and HandleAsync reads it back through GetTask.
        /// </summary>
        private readonly ResultSource<ExportConnectionLogsResult> _tcs;

        public ExportConnectionLogsCommand(
            IAccessServer service,
            ExportConnectionLogsReplyHandler exportConnectionLogsReplyHandler,
            IValidator<ExportConnectionLogsRequest> validator,
            ILogger<ExportConnectionLogsRequest> logger)
        {
            _service = service;
            _exportConnectionLogsReplyHandler = exportConnectionLogsReplyHandler;
            _validator = validator;
            _logger = logger;
            _tcs = new ResultSource<ExportConnectionLogsResult>(TaskCreationOptions.None);
        }

        public async Task<ExportConnectionLogsResult> HandleAsync(ExportConnectionLogsRequest request)
        {
            // When TryStart refuses, AlreadyExecuting is returned at once; the service, the result
            // source and the finally block below are all left untouched.
            if (!_tcs.TryStart())
            {
                return new ExportConnectionLogsResult.AlreadyExecuting();
            }

            try
            {
                // Connection is checked before registration, so a server that is both disconnected
                // and unregistered reports NotConnected.
                if (!_service.IsConnected)
                {
                    return await SetResult(
                        new ExportConnectionLogsResult.NotConnected());
                }

                if (!_service.IsRegistered)
                {
                    return await SetResult(
                        new ExportConnectionLogsResult.NotRegistered());
                }

                var result = await _validator.ValidateAsync(request);

                if (!result.IsValid)
                {
                    // ToDictionary groups the failures by property name; for example, From later
                    // than To gives an entry for From holding its message.
                    return await SetResult(
                        new ExportConnectionLogsResult.InvalidArguments(
                            result.ToDictionary()));
                }

                // Subscribing before the request is sent means a reply raised during
                // RequestConnectionLogsExport still reaches the callback.
                _exportConnectionLogsReplyHandler.ConnectionLogsExported += OnExportConnectionLogsReplyReceived;
                _service.RequestConnectionLogsExport(request.From, request.To);

                // Races the reply against a 15-second delay; the delay is not cancelled when the
                // reply wins.
                var completedTask = await Task.WhenAny(_tcs.GetTask(), Task.Delay(TimeSpan.FromSeconds(15)));

                // Reference comparison: if the delay finished first, the reply has not produced a
                // result yet and Timeout is recorded instead.
                if (completedTask != _tcs.GetTask())
                {
                    return await SetResult(
                        new ExportConnectionLogsResult.Timeout());
                }

                // Here the value comes from the reply's event args, set by the callback below.
                return await _tcs.GetTask();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);

                return await SetResult(
                    new ExportConnectionLogsResult.UnexpectedError(ex.Message));
            }
            finally
            {
                // Detaches the callback on every path through try; on early returns it was never
                // attached, and removing an unattached handler does nothing.
                _exportConnectionLogsReplyHandler.ConnectionLogsExported -= OnExportConnectionLogsReplyReceived;
            }
        }

        /// <summary>
        /// Records the result in the shared source and returns it as read back from that source's
        /// task.
        /// </summary>
        private async Task<ExportConnectionLogsResult> SetResult(ExportConnectionLogsResult result)
        {
            _tcs.SetResult(result);

            return await _tcs.GetTask();
        }

        /// <summary>
        /// Copies the result from the event args into the source, which completes the task awaited
        /// in the WhenAny above.
        /// </summary>
        private void OnExportConnectionLogsReplyReceived(object? sender, ExportConnectionLogsEventArgs e) =>
            _tcs.SetResult(e.Result);
    }
}
