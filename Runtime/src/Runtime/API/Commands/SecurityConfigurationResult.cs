namespace Runtime.API.Commands;

using Microsoft.Extensions.Logging;
using Runtime.API.Data;

/// <summary>
/// Outcome of a security configuration request: Succeeded holds the configuration, UnexpectedError
/// holds the message of the failure.
/// </summary>
public abstract class SecurityConfigurationResult
{
    public class Succeeded : SecurityConfigurationResult
    {
        private readonly SecurityConfiguration _securityConfiguration;

        public Succeeded(SecurityConfiguration securityConfiguration)
        {
            _securityConfiguration = securityConfiguration;
        }
        
        public SecurityConfiguration SecurityConfiguration => _securityConfiguration;
    }

    public class UnexpectedError : SecurityConfigurationResult
    {
        private readonly string _message;

        public UnexpectedError(string message)
        {
            _message = message;
        }

        public string Message => _message;
    }
}
