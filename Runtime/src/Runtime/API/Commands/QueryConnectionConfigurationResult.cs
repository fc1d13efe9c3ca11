/*
 * Outcome of a connection configuration query: either Succeeded with the loaded
 * ConnectionConfiguration or UnexpectedError with a message, told apart by matching on the
 * subclass.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public abstract class QueryConnectionConfigurationResult {
    public class Succeeded(ConnectionConfiguration connectionConfiguration) : QueryConnectionConfigurationResult {
        public ConnectionConfiguration ConnectionConfiguration { get; } = connectionConfiguration;
    }

    public class UnexpectedError(string message) : QueryConnectionConfigurationResult {
        public string Message { get; } = message;
    }
}
