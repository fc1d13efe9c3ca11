using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace ZENSATIA.Common
{
    /// <summary>
    /// Keeps extra sinks and writes each event it gets to the sinks registered at the time. The
    /// global logger made at start writes to it (Program), so every logger taken from that one,
    /// before or after a sink is registered, reaches the sinks.
    /// </summary>
    public class LoggerManager : ILoggerManager, ILogEventSink
    {
        private readonly List<ILogEventSink> sinks = new List<ILogEventSink>();
        private readonly object lockObject = new object();

        public LoggerManager()
        {
        }

        /// <summary>
        /// Configures the logger with registered log event sinks.
        /// </summary>
        /// <param name="loggerConfiguration">configuration</param>
        public void ConfigureLogger(LoggerConfiguration loggerConfiguration)
        {
            lock (this.lockObject)
            {
                foreach (var sink in sinks)
                {
                    loggerConfiguration = loggerConfiguration.WriteTo.Sink(sink);
                }
                // Replaces the global logger; the previous logger is not disposed here.
                Log.Logger = loggerConfiguration.CreateLogger();
            }
        }

        /// <summary>
        /// Create MS logger factory from default serilog logger
        /// </summary>
        public ILoggerFactory GetLoggerFactory()
        {
            // Wraps the global logger, which writes to the registered sinks.
            return new LoggerFactory().AddSerilog(Log.Logger);
        }

        /// <summary>
        /// Registers a log event sink.
        /// </summary>
        public void RegisterSink(ILogEventSink sink)
        {
            lock (this.lockObject)
            {
                this.sinks.Add(sink);
            }
        }

        /// <summary>
        /// Unregisters a log event sink.
        /// </summary>
        public void UnregisterSink(ILogEventSink sink)
        {
            lock (this.lockObject)
            {
                this.sinks.Remove(sink);
            }
        }

        /// <summary>
        /// Writes the event to each registered sink; a sink registered or removed meanwhile counts
        /// from the next event.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            ILogEventSink[] current;
            lock (this.lockObject)
            {
                current = this.sinks.ToArray();
            }
            foreach (var sink in current)
            {
                sink.Emit(logEvent);
            }
        }
    }
}
