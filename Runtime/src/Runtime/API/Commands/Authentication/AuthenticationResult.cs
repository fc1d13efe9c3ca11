/*
 * Adds the error outcome to the authentication result family, carrying one message string, such as
 * an exception's text.
 */
namespace Runtime.API.Commands.Authentication;

public abstract partial class AuthenticationResult
{
    public class UnexpectedError : AuthenticationResult
    {
        readonly string m_Message;

        public UnexpectedError(string message)
        {
            m_Message = message;
        }

        public string Message => m_Message;
    }
}
