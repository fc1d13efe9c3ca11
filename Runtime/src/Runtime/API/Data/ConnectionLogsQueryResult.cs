/*
 * Outcomes of a connection log query, each a nested subclass distinguished by type. Succeeded and
 * NotAllDataReturned both carry the file content as a string, the second marking it as partial.
 * InvalidArguments carries a map from a key to an array of messages, and UnexpectedError carries a
 * single message.
 */
namespace Runtime.API.Data;

public partial class ConnectionLogsQueryResult
{
   public class InvalidArguments : ConnectionLogsQueryResult
   {
      private readonly IDictionary<string, string[]> _dictionary;

      public InvalidArguments(IDictionary<string, string[]> dictionary)
      {
         _dictionary = dictionary;
      }

      public IDictionary<string, string[]> Dictionary => _dictionary;
   }

   public class NotAllDataReturned : ConnectionLogsQueryResult
   {
      private readonly string _fileContent;

      public NotAllDataReturned(string fileContent)
      {
         _fileContent = fileContent;
      }

      public string FileContent => _fileContent;
   }

   public class Succeeded : ConnectionLogsQueryResult
   {
      private readonly string _fileContent;

      public Succeeded(string fileContent)
      {
         _fileContent = fileContent;
      }

      public string FileContent => _fileContent;
   }

   public class UnexpectedError : ConnectionLogsQueryResult
   {
      private readonly string _message;

      public UnexpectedError(string message)
      {
         _message = message;
      }

      public string Message => _message;
   }
}
