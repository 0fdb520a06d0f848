using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// Only Error and Information keep their own level; every other level, Verbose and Debug
        /// included, is written to the till log as a warning.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);
            // Fatal is not Error, so fatal events are also written as warnings and their exception
            // is dropped.
            if (logEvent.Level == Serilog.Events.LogEventLevel.Error)
            {
                if (logEvent.Exception != null)
                {
                    PluginContext.Log.Error(message, logEvent.Exception);
                }
                else
                {
                    PluginContext.Log.Error(message);
                }
            }
            else
            {
                if (logEvent.Level == Serilog.Events.LogEventLevel.Information)
                {
                    PluginContext.Log.Info(message);
                }
                else
                {
                    PluginContext.Log.Warn(message);
                }
            }
        }
    }
}
