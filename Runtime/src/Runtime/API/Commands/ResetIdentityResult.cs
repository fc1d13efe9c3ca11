/*
 * Declares the UnexpectedError outcome, with a message, for resetting identity.
 */
namespace Runtime.API.Commands;

public abstract partial class ResetIdentityResult {
    public class UnexpectedError(string message) : ResetIdentityResult {
        public string Message { get; } = message;
    }
}
