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
        /// Error and Fatal are written to the till log as errors and Information keeps its level;
        /// every other level, Verbose and Debug included, is written as a warning. An exception is kept.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage(_formatProvider);
            if (logEvent.Level >= LogEventLevel.Error)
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
                if (logEvent.Level == LogEventLevel.Information)
                {
                    PluginContext.Log.Info(message);
                }
                else if (logEvent.Exception != null)
                {
                    PluginContext.Log.Warn(message, logEvent.Exception);
                }
                else
                {
                    PluginContext.Log.Warn(message);
                }
            }
        }
    }
}
