using System;
using Serilog.Core;
using Serilog.Events;

namespace ZENSATIA.Common
{
    /// <summary>
    /// Hands each event, formatted as text, to a caller-supplied callback.
    /// </summary>
    public class PostLogEventSink : ILogEventSink
    {
        private Action<string> postLogAction;

        public PostLogEventSink(Action<string> postLogAction)
        {
            this.postLogAction = postLogAction;
        }

        #region Sink

        public void Emit(LogEvent logEvent)
        {
            // Runs synchronously on the logging thread, so a slow or throwing callback affects the
            // code that logged the event.
            this.postLogAction(LoggerUtils.FormatLogEvent(logEvent));
        }

        #endregion
    }
}
