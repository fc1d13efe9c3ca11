namespace Runtime.API.Commands.Authentication;

/// <summary>
/// Signs in the caller the "WindowsUsers" policy admitted with its Windows identity; a request
/// without an authenticated identity fails.
/// </summary>
public class AuthenticateByLocalUserWindowsIdentityCommand : ICommandHandler<AuthenticateByWindowsIdentityRequest, AuthenticationResult>
{
    public Task<AuthenticationResult> HandleAsync(AuthenticateByWindowsIdentityRequest request)
    {
        AuthenticationResult result = request.HttpContext.User.Identity?.IsAuthenticated == true
            ? new AuthenticationResult.Succeeded()
            : new AuthenticationResult.Failed();
        return Task.FromResult(result);
    }
}
