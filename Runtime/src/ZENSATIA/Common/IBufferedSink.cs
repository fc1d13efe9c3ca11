/*
 * Serilog sink that lets an action receiving log text subscribe and unsubscribe.
 */
using System;
using Serilog.Core;

namespace ZENSATIA.Common
{
    public interface IBufferedSink : ILogEventSink
    {
        void Subscribe(Action<string> postLogAction);
        void Unsubscribe();
    }
}
