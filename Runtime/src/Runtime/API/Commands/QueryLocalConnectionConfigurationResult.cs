/*
 * Outcome of a local connection configuration query. Consumers match on Succeeded, which carries
 * the configuration, or on UnexpectedError, which carries a message.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public abstract class QueryLocalConnectionConfigurationResult {
    public class Succeeded(LocalConnectionConfiguration localConnectionConfiguration)
        : QueryLocalConnectionConfigurationResult {
        public LocalConnectionConfiguration LocalConnectionConfiguration { get; } = localConnectionConfiguration;
    }

    public class UnexpectedError(string message) : QueryLocalConnectionConfigurationResult {
        public string Message { get; } = message;
    }
}
