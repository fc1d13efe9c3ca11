/*
 * A Serilog sink that formats each event with LoggerSetup.FormatEvent and hands the text to a
 * caller-supplied delegate.
 */
using Serilog.Core;
using Serilog.Events;

public sealed class DelegateLogSink : ILogEventSink
{
    private System.Action<string> output;

    public DelegateLogSink(System.Action<string> writer)
    {
        output = writer;
    }

    public void Emit(LogEvent logEvent)
    {
        output(LoggerSetup.FormatEvent(logEvent));
    }
}
