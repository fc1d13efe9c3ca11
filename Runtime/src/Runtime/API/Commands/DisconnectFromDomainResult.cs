/*
 * Domain-disconnection failure result carrying a message assigned once in the constructor and
 * read-only afterwards.
 */
namespace Runtime.API.Commands;

public abstract partial class DisconnectFromDomainResult
{
    public class UnexpectedError : DisconnectFromDomainResult
    {
        readonly string m_Message;

        public UnexpectedError(string message) => m_Message = message;

        public string Message => m_Message;
    }
}
