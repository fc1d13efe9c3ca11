/*
 * Outcomes of renewing the anonymous password: Succeeded carries the new password string, and
 * UnexpectedError carries a message.
 */
namespace Runtime.API.Commands;

public abstract partial class RenewAnonymousPasswordResult {
    public class Succeeded(string anonymousPassword) : RenewAnonymousPasswordResult {
        public string AnonymousPassword { get; } = anonymousPassword;
    }

    public class UnexpectedError(string message) : RenewAnonymousPasswordResult {
        public string Message { get; } = message;
    }
}
