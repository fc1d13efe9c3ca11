using Serilog.Events;
using Serilog.Core;
using ZENSATIA.Common;
using System;
using System.Collections.Generic;

namespace Runtime {
    /// <summary>
    /// Keeps the last MaxLogs events so a new subscriber gets recent history first.
    /// </summary>
    public class BufferedSink : IBufferedSink, ILogEventSink {
        private Action<string> writeAction;
        private readonly int MaxLogs = 10;
        private readonly Queue<LogEvent> _buffer = new Queue<LogEvent>();

        public BufferedSink() {}

        public void Emit(LogEvent logEvent)
        {
            // Drops the oldest event to keep the buffer capped at MaxLogs. Events arrive from many
            // threads, so the buffer is used under its lock.
            lock (_buffer) {
            if (_buffer.Count >= MaxLogs) {
            _buffer.Dequeue();
            }
            _buffer.Enqueue(logEvent);
            writeAction?.Invoke(LoggerUtils.FormatLogEvent(logEvent));
            }
        }

        /// <summary>
        /// Replays the buffer to the subscriber before attaching it; only one subscriber is kept
        /// and a new one replaces the previous one.
        /// </summary>
        public void Subscribe(Action<string> postLogAction)
        {
            lock (_buffer) {
            foreach (var log in _buffer) {
                postLogAction.Invoke(LoggerUtils.FormatLogEvent(log));
            }
            writeAction = postLogAction;
            }
        }

        public void Unsubscribe()
        {
            writeAction = null;
        }
    }
}
