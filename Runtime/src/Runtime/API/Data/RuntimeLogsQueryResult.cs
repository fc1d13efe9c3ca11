/*
 * Result of a runtime log query; Succeeded holds an async callback that writes into a stream the
 * caller supplies, rather than holding the content itself.
 */
namespace Runtime.API.Data;

public class RuntimeLogsQueryResult
{
   public class Succeeded : RuntimeLogsQueryResult
   {
      private readonly Func<Stream, Task> _streamWriterCallback;

      public Succeeded(Func<Stream, Task> streamWriterCallback)
      {
         _streamWriterCallback = streamWriterCallback;
      }

      public Func<Stream, Task> StreamWriterCallback => _streamWriterCallback;
   }
}
