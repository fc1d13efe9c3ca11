/*
 * Holds the request's HttpContext, stored by reference, as the only input for authenticating by
 * Windows identity.
 */
using Microsoft.AspNetCore.Http;

namespace Runtime.API.Commands.Authentication;

public class AuthenticateByWindowsIdentityRequest
{
    readonly HttpContext m_HttpContext;

    public AuthenticateByWindowsIdentityRequest(HttpContext httpContext)
    {
        m_HttpContext = httpContext;
    }

    public HttpContext HttpContext => m_HttpContext;
}
