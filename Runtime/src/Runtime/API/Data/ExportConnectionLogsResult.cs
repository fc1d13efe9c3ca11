/*
 * Nested outcome types for a connection-log export, each derived from ExportConnectionLogsResult.
 * Callers tell outcomes apart by type and read only the payload that case carries.
 */
namespace Runtime.API.Data
{
    public partial class ExportConnectionLogsResult
    {
        /// <summary>
        /// Carries the exported log text as a string.
        /// </summary>
        public class Succeeded : ExportConnectionLogsResult
        {
            private readonly string _fileContent;

            public Succeeded(
                string fileContent)
            {
                _fileContent = fileContent;
            }

            public string FileContent => _fileContent;
        }

        /// <summary>
        /// Same string payload as Succeeded; the two differ only by type.
        /// </summary>
        public class NotAllDataReturned : ExportConnectionLogsResult
        {
            private readonly string _fileContent;

            public NotAllDataReturned(
                string fileContent)
            {
                _fileContent = fileContent;
            }

            public string FileContent => _fileContent;
        }

        /// <summary>
        /// Validation failures keyed by property name, as built by ToDictionary in the command;
        /// each value lists that property's messages.
        /// </summary>
        public class InvalidArguments : ExportConnectionLogsResult
        {
            private readonly IDictionary<string, string[]> _dictionary;

            public InvalidArguments(
                IDictionary<string, string[]> dictionary)
            {
                _dictionary = dictionary;
            }

            public IDictionary<string, string[]> Dictionary => _dictionary;
        }

        /// <summary>
        /// Keeps only the caught exception's message; the exception itself is logged, not stored.
        /// </summary>
        public class UnexpectedError : ExportConnectionLogsResult
        {
            private readonly string _message;

            public UnexpectedError(
                string message)
            {
                _message = message;
            }

            public string Message => _message;
        }
    }
}
