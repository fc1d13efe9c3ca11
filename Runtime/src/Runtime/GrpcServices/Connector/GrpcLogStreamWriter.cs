using Grpc.Core; // Import gRPC-related classes
using RuntimeConnector; // Import gRPC-related classes
using ZENSATIA.Common;
using Serilog;

namespace Runtime.GrpcServices.Connector;

public class GrpcLogStreamWriter(
  ILoggerManager loggerManager)
  : IGrpcStreamWriter<ApplicationLog>
{
  private PostLogEventSink? sink;
  private IServerStreamWriter<ApplicationLog>? stream;
  private readonly object writelock = new();

  public void InitializeStream(IServerStreamWriter<ApplicationLog> stream)
  {
    this.stream = stream;
    sink = new PostLogEventSink(PostLogMessage);
    loggerManager.RegisterSink(sink);
  }

  public void ResetStream()
  {
    loggerManager.UnregisterSink(sink!);
    sink = null;
    stream = null;
  }

  private void PostLogMessage(string message)
  {
    Push(new ApplicationLog
    {
      Log = message
    });
  }

  private void Push(ApplicationLog applicationLog)
  {
    try
    {
      lock (writelock)
      {
        if (stream is not null)
        {
          stream?.WriteAsync(applicationLog).GetAwaiter().GetResult();
        }
      }
    }
    catch (Exception e)
    {
      stream = null; // the log line below comes back through this sink; it must not write again
      Log.Logger.Error(e, "Unable to send application log over grpc stream");
    }
  }
}
