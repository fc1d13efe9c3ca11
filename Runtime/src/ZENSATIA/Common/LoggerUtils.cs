/*
 * Builds Serilog configurations whose minimum level follows one static LoggingLevelSwitch, so
 * changing that switch at runtime affects every logger built from either factory method.
 * CreateLoggerConfiguration routes events by level into three rolling files: Fatal events go to
 * two crash dump files with different size caps, and all other levels go to the main log.
 * FormatLogEvent supplies the single text layout used by the file formatter. ConvertLogLevel turns
 * configuration strings into Serilog levels.
 */
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Exceptions;
using Serilog.Formatting;
using Serilog.Sinks.File;
using System.Globalization;

namespace ZENSATIA.Common
{
    public static class LoggerUtils
    {
        /// <summary>
        /// Sizes are decimal: 1,000,000 bytes per main or crash dump file and 50,000 bytes per
        /// outgoing crash dump file.
        /// </summary>
        public static readonly int LOG_FILE_SIZE_LIMIT = 1 * 1000 * 1000;
        public static readonly int LOG_FILE_OUTGOING_SIZE_LIMIT = 50 * 1000;
        /// <summary>
        /// Each of the three file sinks keeps at most 3 files, the current one included.
        /// </summary>
        public static readonly int LOG_FILE_COUNT_LIMIT = 3;
        /// <summary>
        /// For a log path ending in app.log, the main file is zensatia.app.log.txt.
        /// </summary>
        public static readonly string LOG_FILE_NAME_TEMPLATE = "zensatia.{0}.log.txt";
        /// <summary>
        /// The file name is inserted twice into both crash dump names.
        /// </summary>
        public static readonly string LOG_FILE_CRASHDUMP_NAME_TEMPLATE = "crashdump.{0}.zensatia.{0}.log.txt";
        /// <summary>
        /// For a log path ending in app.log, this yields crashdump.app.log.odswasem.app.log.txt.
        /// </summary>
        public static readonly string LOG_FILE_OUTGOING_CRASHDUMP_NAME_TEMPLATE = "crashdump.{0}.odswasem.{0}.log.txt";

        /// <summary>
        /// Starts at Information; setting its MinimumLevel changes filtering for every
        /// configuration built here, including ones already created.
        /// </summary>
        private static readonly LoggingLevelSwitch loggingLevelSwitch = new LoggingLevelSwitch(LogEventLevel.Information);
        private static readonly ITextFormatter textFormatter = new LogFormatter();

        public static LoggingLevelSwitch LoggingLevelSwitch
        {
            get => loggingLevelSwitch;
        }

        /// <summary>
        /// Convert the string log level to the corresponding LogEventLevel used by log event sinks.
        /// </summary>
        /// <param name="logLevel">The log level as a string.</param>
        /// <returns>The corresponding LogEventLevel.</returns>
        public static LogEventLevel ConvertLogLevel(string logLevel)
        {
            // ToUpper uses the current culture and throws on a null logLevel; unmatched strings
            // such as "warning" or "trace" yield Information, because only the exact label "WARN"
            // is matched.
            switch (logLevel.ToUpper())
            {
                case "ERROR":
                    return LogEventLevel.Error;
                case "FATAL":
                    return LogEventLevel.Fatal;
                case "WARN":
                    return LogEventLevel.Warning;
                case "INFO":
                    return LogEventLevel.Information;
                case "DEBUG":
                    return LogEventLevel.Debug;
                case "VERBOSE":
                    return LogEventLevel.Verbose;
                // A table string also maps to Fatal; this case is tested after the fixed labels,
                // so it applies only when the string matches none of them.
                case var level when level == ObfuscatedStrings.GetString(1865675937):
                    return LogEventLevel.Fatal;
                default:
                    return LogEventLevel.Information;
            }
        }

        public static LoggerConfiguration CreateLoggerConfiguration(string logFilePath)
        {
            // The templates take the file's name; the files go to the folder of the given path.
            string logDirectory = Path.GetDirectoryName(logFilePath) ?? string.Empty;
            string logFileName = Path.GetFileName(logFilePath);
            // Each sub-logger has its own level filter, so a Fatal event lands in both crash dump
            // files but never in the main log; only the main log is opened with shared set, so
            // several processes can write to it.
            return new LoggerConfiguration()
                .MinimumLevel.ControlledBy(loggingLevelSwitch)
                .Enrich.WithExceptionDetails()
                .WriteTo.Logger(loggerConfiguration =>
                    loggerConfiguration
                        .Filter.ByIncludingOnly(e => e.Level == LogEventLevel.Fatal)
                        .WriteTo.File(textFormatter, Path.Combine(logDirectory, string.Format(LOG_FILE_OUTGOING_CRASHDUMP_NAME_TEMPLATE, logFileName)), fileSizeLimitBytes: LOG_FILE_OUTGOING_SIZE_LIMIT, rollOnFileSizeLimit: true, retainedFileCountLimit: LOG_FILE_COUNT_LIMIT))
                .WriteTo.Logger(loggerConfiguration =>
                    loggerConfiguration
                        .Filter.ByIncludingOnly(e => e.Level == LogEventLevel.Fatal)
                        .WriteTo.File(textFormatter, Path.Combine(logDirectory, string.Format(LOG_FILE_CRASHDUMP_NAME_TEMPLATE, logFileName)), fileSizeLimitBytes: LOG_FILE_SIZE_LIMIT, rollOnFileSizeLimit: true, retainedFileCountLimit: LOG_FILE_COUNT_LIMIT))
                .WriteTo.Logger(loggerConfiguration =>
                    loggerConfiguration
                        .Filter.ByExcluding(e => e.Level == LogEventLevel.Fatal)
                        .WriteTo.File(textFormatter, Path.Combine(logDirectory, string.Format(LOG_FILE_NAME_TEMPLATE, logFileName)), fileSizeLimitBytes: LOG_FILE_SIZE_LIMIT, rollOnFileSizeLimit: true, shared: true, retainedFileCountLimit: LOG_FILE_COUNT_LIMIT));
        }

        /// <summary>
        /// Uses the same level switch and exception enrichment as the file configuration, but every
        /// level passes to the given sink without a filter.
        /// </summary>
        public static LoggerConfiguration CreateLogEventSinkConfiguration(ILogEventSink logEventSink)
        {
            return new LoggerConfiguration()
                    .MinimumLevel.ControlledBy(loggingLevelSwitch)
                    .Enrich.WithExceptionDetails()
                .WriteTo.Sink(logEventSink);
        }

        /// <summary>
        /// Formats a log event.
        /// </summary>
        /// <param name="logEvent">The log event.</param>
        /// <returns>The formatted log event.</returns>
        public static string FormatLogEvent(LogEvent logEvent)
        {
            // Converting to UTC with millisecond precision and invariant culture gives the same
            // text whatever the machine's time zone or locale.
            var timestamp = logEvent.Timestamp.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            var level = logEvent.Level.ToString().ToUpperInvariant();
            // Substitutes the event's property values into its message template.
            var template = logEvent.MessageTemplate.Render(logEvent.Properties);
            var ex = logEvent.Exception?.ToString() ?? string.Empty;

            // A newline always follows the message; the exception text, if any, comes after it
            // with no newline added at its end.
            return $"{timestamp} [{level}] {template}{System.Environment.NewLine}{ex}";
        }
    }
}
