/*
 * Contract for adding and removing Serilog sinks, applying a Serilog configuration, and exposing a
 * Microsoft.Extensions.Logging logger factory.
 */
using Microsoft.Extensions.Logging;
using Serilog.Core;

namespace ZENSATIA.Common
{
    public interface ILoggerManager
    {
        void RegisterSink(ILogEventSink sink);
        void UnregisterSink(ILogEventSink sink);
        void ConfigureLogger(Serilog.LoggerConfiguration loggerConfiguration);
        ILoggerFactory GetLoggerFactory();
    }
}
