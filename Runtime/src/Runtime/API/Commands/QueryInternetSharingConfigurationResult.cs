/*
 * Outcome of an internet sharing configuration query: Succeeded with the configuration, or
 * UnexpectedError with a message.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public abstract class QueryInternetSharingConfigurationResult {
    public class Succeeded(InternetSharingConfiguration vpnConfiguration)
        : QueryInternetSharingConfigurationResult {
        /// <summary>
        /// Despite its name, this holds the internet sharing configuration, and the transformer
        /// reads it under this name.
        /// </summary>
        public InternetSharingConfiguration VpnConfiguration { get; } = vpnConfiguration;
    }

    public class UnexpectedError(string message) : QueryInternetSharingConfigurationResult {
        public string Message { get; } = message;
    }
}
