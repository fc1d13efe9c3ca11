using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Core;

namespace ZENSATIA.Common
{
    /// <summary>
    /// Keeps extra sinks and rebuilds the global Serilog logger whenever the set changes.
    /// </summary>
    public class LoggerManager : ILoggerManager
    {
        private readonly List<ILogEventSink> sinks = new List<ILogEventSink>();
        private readonly object lockObject = new object();
        // The logger in force before any sink was registered; each rebuild forwards to it.
        private readonly Serilog.ILogger baseLogger = Log.Logger;

        public LoggerManager()
        {
        }

        /// <summary>
        /// Configures the logger with registered log event sinks.
        /// </summary>
        /// <param name="loggerConfiguration">configuration</param>
        public void ConfigureLogger(LoggerConfiguration loggerConfiguration)
        {
            // The lock is re-entered from RegisterSink and UnregisterSink, which C# monitors allow
            // on the same thread.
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
            // Wraps the logger current at call time, so factories made before a later sink change
            // keep the old logger.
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
                // The new configuration forwards to the base logger and adds every registered sink,
                // so each sink receives each event once.
                ConfigureLogger(new LoggerConfiguration().MinimumLevel.ControlledBy(LoggerUtils.LoggingLevelSwitch).WriteTo.Logger(baseLogger));
            }
        }

        /// <summary>
        /// Unregisters a log event sink.
        /// </summary>
        public void UnregisterSink(ILogEventSink sink)
        {
            lock (this.lockObject)
            {
                // Rebuilds only when the sink was registered; the new logger forwards to the base
                // logger and no longer writes to the removed sink.
                if (this.sinks.Remove(sink))
                {
                    ConfigureLogger(new LoggerConfiguration().MinimumLevel.ControlledBy(LoggerUtils.LoggingLevelSwitch).WriteTo.Logger(baseLogger));
                }
            }
        }
    }
}
