/*
 * Failure outcome of a security configuration edit, holding an error message.
 */
namespace Runtime.API.Commands;

public abstract partial class EditSecurityConfigurationResult
{
    public class UnexpectedError(string message) : EditSecurityConfigurationResult
    {
        public string Message => message;
    }
}
