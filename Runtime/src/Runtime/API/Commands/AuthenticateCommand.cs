/*
 * Checks a submitted password with the web UI credential manager and turns the outcome into an
 * authentication result. A passing check gives success and a failing one gives failure. If the
 * check throws, the result is an unexpected error that carries the exception message. The request
 * and error types each hold one read-only string.
 */
using Microsoft.Extensions.Logging;

namespace Runtime.API.Commands;

internal class AuthenticateCommand : ICommandHandler<AuthenticationRequest, AuthenticationResult>
{
    private readonly WebUI.RuntimeWebUICredentialManager _credentialManager;
    private readonly ILogger<AuthenticateCommand> _logger;

    public AuthenticateCommand(WebUI.RuntimeWebUICredentialManager credentialManager,
        ILogger<AuthenticateCommand> logger)
    {
        _credentialManager = credentialManager;
        _logger = logger;
    }

    public async Task<AuthenticationResult> HandleAsync(AuthenticationRequest request)
    {
        try
        {
            if (_credentialManager.CheckCredentials(request.Password))
            {
                return await Task.FromResult(new AuthenticationResult.Succeeded());
            }

            return await Task.FromResult(new AuthenticationResult.Failed());
        }
        catch (Exception exception)
        {
            // The inner exception and stack trace are written to the log here, but only the
            // exception message reaches the caller through the error result.
            _logger.LogError(exception, "{Message} {InnerMessage}{NewLine}{StackTrace}",
                exception.Message, exception.InnerException, Environment.NewLine, exception.StackTrace);
            return new AuthenticationResult.UnexpectedError(exception.Message);
        }
    }
}

public class AuthenticationRequest
{
    private readonly string _password;

    public AuthenticationRequest(string password)
    {
        _password = password;
    }

    public string Password => _password;
}

public abstract partial class AuthenticationResult
{
    public class UnexpectedError : AuthenticationResult
    {
        private readonly string _message;

        public UnexpectedError(string message)
        {
            _message = message;
        }

        public string Message => _message;
    }
}
