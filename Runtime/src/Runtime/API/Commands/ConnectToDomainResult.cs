/*
 * Defines the domain-connection result for unexpected failures, carrying a message set once at
 * construction and exposed read-only.
 */
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public abstract partial class ConnectToDomainResult
{
    public class UnexpectedError : ConnectToDomainResult
    {
        readonly string m_Message;

        public UnexpectedError(string message) => m_Message = message;

        public string Message => m_Message;
    }
}
