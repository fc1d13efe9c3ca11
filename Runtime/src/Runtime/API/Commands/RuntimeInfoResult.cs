/*
 * Outcome of a runtime information request: Succeeded wraps the Data.RuntimeInfo, and
 * UnexpectedError holds a message.
 */
namespace Runtime.API.Commands;

public abstract class RuntimeInfoResult {
    public class Succeeded(Data.RuntimeInfo runtimeInfo)
        : RuntimeInfoResult {
        public Data.RuntimeInfo RuntimeInfo { get; } = runtimeInfo;
    }

    public class UnexpectedError(string message) : RuntimeInfoResult {
        public string Message { get; } = message;
    }
}
