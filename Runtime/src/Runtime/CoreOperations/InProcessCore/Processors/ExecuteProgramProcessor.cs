/*
 * Runs a program on request: a fresh executor is obtained from the factory for each call and given
 * the program path, arguments and session ID. The executor's result is wrapped in a response; any
 * exception, including one thrown by the factory, is logged with the path and arguments and
 * becomes a GenericError result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperations.InProcessCore.MessageRequests;
using Runtime.FileExplorer.ExecuteProgram;
using Runtime.FileExplorer.Model;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class ExecuteProgramProcessor : InProcessCoreRequestProcessor<ExecuteProgramMessageRequest, ExecuteProgramRequestMessage, ExecuteProgramMessageResponse>
{
    private readonly ILogger<ExecuteProgramProcessor> _logger;
    private readonly IProgramExecutorFactory _programExecutorFactory;

    public ExecuteProgramProcessor(ILogger<ExecuteProgramProcessor> logger, IProgramExecutorFactory programExecutorFactory) : base(logger)
    {
        _logger = logger;
        _programExecutorFactory = programExecutorFactory;
    }
    
    protected override Task<ExecuteProgramMessageResponse> ProcessMessageAsync(ExecuteProgramMessageRequest request)
    {
        try
        {
            // The executor is not kept in a field, so no executor state carries over between
            // requests.
            ExecuteProgramResult result = _programExecutorFactory.MakeProgramExecutor().Execute(request.ProgramPath, request.Arguments, request.SessionID);
            return Task.FromResult(new ExecuteProgramMessageResponse(result));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while executing program {ProgramPath} with arguments {Arguments}.", request.ProgramPath, request.Arguments);
            return Task.FromResult(new ExecuteProgramMessageResponse(new ExecuteProgramError(ExecuteProgramErrorCode.GenericError)));
        }
    }
}
