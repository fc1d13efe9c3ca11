/*
 * A Serilog formatter that writes each event in the LoggerUtils.FormatLogEvent layout, the same
 * text PostLogEventSink produces.
 */
using System.IO;
using Serilog.Formatting;
using Serilog.Events;

namespace ZENSATIA.Common
{
    public class LogFormatter : ITextFormatter
    {
        public void Format(LogEvent logEvent, TextWriter output)
        {
            output.Write(LoggerUtils.FormatLogEvent(logEvent));
        }
    }
}
