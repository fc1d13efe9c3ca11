/*
 * Failure outcomes of a VPN configuration edit: field-keyed validation messages, or an unexpected
 * error's message.
 */
namespace Runtime.API.Commands;

public abstract partial class EditVpnConfigurationResult
{
    public class InvalidArguments(IDictionary<string, string[]> dictionary)
        : EditVpnConfigurationResult
    {
        public IDictionary<string, string[]> Dictionary => dictionary;
    }

    public class UnexpectedError(string message) : EditVpnConfigurationResult
    {
        public string Message => message;
    }
}
