/*
 * Failure outcomes of a language edit: InvalidArguments with field-keyed messages, or
 * UnexpectedError with an exception message.
 */
namespace Runtime.API.Commands;

public partial class EditRuntimeLanguageResult
{
    public class InvalidArguments(IDictionary<string, string[]> dictionary)
        : EditRuntimeLanguageResult
    {
        public IDictionary<string, string[]> Dictionary => dictionary;
    }

    public class UnexpectedError(string message) : EditRuntimeLanguageResult
    {
        public string Message => message;
    }
}
