/*
 * Failure outcomes of an internet sharing edit: InvalidArguments carries messages keyed by patch
 * property name, and UnexpectedError carries an exception message.
 */
namespace Runtime.API.Commands;

public abstract partial class EditInternetSharingConfigurationResult
{
    public class InvalidArguments(IDictionary<string, string[]> dictionary)
        : EditInternetSharingConfigurationResult
    {
        public IDictionary<string, string[]> Dictionary => dictionary;
    }

    public class UnexpectedError(string message) : EditInternetSharingConfigurationResult
    {
        public string Message => message;
    }
}
