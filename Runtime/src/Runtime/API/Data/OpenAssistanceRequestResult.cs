/*
 * Failure outcomes of opening an assistance request, distinguished by nested subclass:
 * InvalidArguments holds a map from key to message arrays, and UnexpectedError holds a single
 * message.
 */
namespace Runtime.API.Data;

public partial class OpenAssistanceRequestResult
{
   public class InvalidArguments : OpenAssistanceRequestResult
   {
      private readonly IDictionary<string, string[]> _dictionary;

      public InvalidArguments(IDictionary<string, string[]> dictionary)
      {
         _dictionary = dictionary;
      }

      public IDictionary<string, string[]> Dictionary => _dictionary;
   }

   public class UnexpectedError : OpenAssistanceRequestResult
   {
      private readonly string _message;

      public UnexpectedError(string message)
      {
         _message = message;
      }

      public string Message => _message;
   }
}
