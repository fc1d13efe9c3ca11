/*
 * Checks a submitted password with the credential manager and turns the outcome into an
 * authentication result instead of letting exceptions escape. A true check yields Succeeded and a
 * false one yields Failed. An exception thrown during the check is logged and becomes an
 * UnexpectedError.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.WebUI;

namespace Runtime.API.Commands.Authentication;

internal class AuthenticateByPasswordCommand : ICommandHandler<AuthenticateByPasswordRequest, AuthenticationResult>
{
    readonly RuntimeWebUICredentialManager m_CredentialManager;
    readonly ILogger<AuthenticateByPasswordCommand> m_Logger;

    public AuthenticateByPasswordCommand(
        RuntimeWebUICredentialManager credentialManager,
        ILogger<AuthenticateByPasswordCommand> logger
    )
    {
        m_CredentialManager = credentialManager;
        m_Logger = logger;
    }

    public async Task<AuthenticationResult> HandleAsync(AuthenticateByPasswordRequest request)
    {
        try
        {
            // Any false return from the manager becomes Failed; only a true return becomes
            // Succeeded.
            if (m_CredentialManager.CheckCredentials(request.Password))
                return await Task.FromResult(new AuthenticationResult.Succeeded());
            return await Task.FromResult(new AuthenticationResult.Failed());
        }
        catch (Exception ex)
        {
            // Log the exact exception.
            m_Logger.LogError(
                ex,
                "An error has occured while trying to authenticate the user; message - {message}, inner - {innerException}, stack - {stack}.",
                ex.Message,
                ex.InnerException,
                ex.StackTrace
            );
            // The caller gets only the message text, while the inner exception and stack trace go
            // to the log.
            return new AuthenticationResult.UnexpectedError(ex.Message);
        }
    }
}

public class AuthenticateByPasswordRequest
{
    readonly string m_Password;

    public AuthenticateByPasswordRequest(string password)
    {
        m_Password = password;
    }

    public string Password => m_Password;
}
