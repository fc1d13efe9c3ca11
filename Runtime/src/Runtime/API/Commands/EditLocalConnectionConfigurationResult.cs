/*
 * Failure outcomes of a local connection configuration edit: field-keyed validation messages in
 * InvalidArguments, or an error message in UnexpectedError.
 */
namespace Runtime.API.Commands;

public partial class EditLocalConnectionConfigurationResult
{
    public class InvalidArguments(IDictionary<string, string[]> dictionary)
        : EditLocalConnectionConfigurationResult
    {
        public IDictionary<string, string[]> Dictionary => dictionary;
    }

    public class UnexpectedError(string message) : EditLocalConnectionConfigurationResult
    {
        public string Message => message;
    }
}
