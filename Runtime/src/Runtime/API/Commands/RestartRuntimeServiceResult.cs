/*
 * Declares the UnexpectedError outcome, with a message, for restarting the runtime service.
 */
namespace Runtime.API.Commands;

public abstract partial class RestartRuntimeServiceResult {
    public class UnexpectedError(string message) : RestartRuntimeServiceResult {
        public string Message { get; } = message;
    }
}
