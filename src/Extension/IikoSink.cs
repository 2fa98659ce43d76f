/*
 * Routes Serilog events into the iikoFront log: the sink renders each event's template and picks
 * an iikoFront method by level, and the extension method attaches the sink to a logger
 * configuration.
 */
using Resto.Front.Api;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extension
{
    /// <summary>Writes log events to the iikoFront log at their level.</summary>
    public sealed class IikoSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            // Fills template properties, so "Order {Number} failed" with 7 becomes "Order 7
            // failed".
            var message = logEvent.RenderMessage();
            // Error and Fatal keep the exception; Warning, Information, Debug and Verbose pass
            // only the message.
            if (logEvent.Level >= LogEventLevel.Error)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level == LogEventLevel.Warning)
            {
                PluginContext.Log.Warn(message);
            }
            else
            {
                PluginContext.Log.Info(message);
            }
        }
    }

    /// <summary>Adds the iiko sink to a logger.</summary>
    public static class IikoSinkExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration configuration) =>
            configuration.Sink(new IikoSink());
    }
}
