using FluentValidation;
using Grpc.Core;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;
using Task = System.Threading.Tasks.Task;

namespace Runtime.API.Commands;

// ConnectionLogsQueryHandler is a handler that is configured by and handles everything
// needed to respond to ConnectionLogsQueryRequest, a query that requests zero or
// more connection logs from the access server.
internal class ConnectionLogsQueryHandler : ICommandHandler<ConnectionLogsQueryRequest,
    ConnectionLogsQueryResult>
{
    public ConnectionLogsQueryHandler(IAccessServer service,
        ExportConnectionLogsReplyHandler exportConnectionLogsReplyHandler,
        IValidator<ConnectionLogsQueryRequest> validator,
        ILogger<ConnectionLogsQueryRequest> logger)
    {
        _accessServer = service;
        _exportConnectionLogsReplyHandler = exportConnectionLogsReplyHandler;
        _validator = validator;
        _logger = logger;
        // A single completion source lives for the whole handler; HandleAsync reads its completion
        // state to tell whether an export is still pending.
        _exportCompletionSource =
            new TaskCompletionSource<ConnectionLogsQueryResult>(
                TaskCreationOptions.None);
    }

    public async Task<ConnectionLogsQueryResult> HandleAsync(
        ConnectionLogsQueryRequest request)
    {
        try
        {
            ConnectionLogsQueryResult result;

            // If we're already executing we can't handle a request now.
            if (_exportCompletionSource.Task.IsCompleted)
                return new ConnectionLogsQueryResult.AlreadyExecuting();

            // If we're not connected to the service we can't do anything
            // relevant, so don't even try.
            if (_accessServer.IsConnected == false)
            {
                return await HandleFailure(new ConnectionLogsQueryResult
                    .NotConnected());
            }

            // If we're not registered with the service we can't talk to it,
            // so don't even try.
            if (_accessServer.IsRegistered == false)
            {
                return await HandleFailure(new ConnectionLogsQueryResult
                    .NotRegistered());
            }

            // If we didn't get valid arguments we can't do anything.
            var requestValidity = await _validator.ValidateAsync(request);
            if (requestValidity.IsValid == false)
            {
                return await HandleFailure(new ConnectionLogsQueryResult
                    .InvalidArguments(requestValidity.ToDictionary()));
            }

            // Subscribe before sending the request so that a reply arriving straight away is still
            // delivered to ProcessExport.
            _exportConnectionLogsReplyHandler.ConnectionLogsExported += ProcessExport;
            _accessServer.RequestConnectionLogsExport(request.From, request.To);

            // Waits for whichever finishes first: the export reply or the timeout of _timeoutInMs
            // (15000 ms, i.e. 15 seconds).
            var completedTask = await Task.WhenAny(_exportCompletionSource.Task,
                Task.Delay(_timeoutInMs));
            if (completedTask != _exportCompletionSource.Task)
            {
                // The reply didn't come within a reasonable amount of time -
                // it should have and this might be a bug which we want
                // to surface.
                return await HandleFailure(new ConnectionLogsQueryResult.Timeout());
            }

            result = await _exportCompletionSource.Task;
            return result;
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.Message);
            return await HandleFailure(new ConnectionLogsQueryResult
                .UnexpectedError(e.Message));
        }
        finally
        {
            // Unsubscribing in finally detaches ProcessExport on every exit path, including early
            // failures, timeouts and exceptions.
            _exportConnectionLogsReplyHandler.ConnectionLogsExported -= ProcessExport;
        }
    }

    // Completes the pending export with the given result and returns it.
    private async Task<ConnectionLogsQueryResult> HandleFailure
        (ConnectionLogsQueryResult result)
    {
        _exportCompletionSource.SetResult(result);
        return await _exportCompletionSource.Task;
    }

    /// <summary>
    /// Raised by the reply handler when the export reply arrives; its result completes the pending
    /// request awaited in HandleAsync.
    /// </summary>
    private void ProcessExport(object? _,
        ExportConnectionLogsEventArgs exportConnectionLogsCommandEventArgs)
    {
        _exportCompletionSource.SetResult(exportConnectionLogsCommandEventArgs.Result);
    }

    int _timeoutInMs = 15000;
    private IAccessServer _accessServer;
    private ExportConnectionLogsReplyHandler _exportConnectionLogsReplyHandler;
    IValidator<ConnectionLogsQueryRequest> _validator;
    ILogger<ConnectionLogsQueryRequest> _logger;
    private readonly TaskCompletionSource<ConnectionLogsQueryResult> _exportCompletionSource;
}
