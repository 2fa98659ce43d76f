// Stand-in for Sentry.Serilog, the Serilog sink for Sentry, which no registry here serves.
using System;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    /// <summary>The SDK's options, with the sink's levels.</summary>
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    /// <summary>Sends log events to Sentry through its SDK.</summary>
    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options = new SentrySerilogOptions();

        public SentrySink(Action<SentrySerilogOptions> configure)
        {
            configure(options);
            SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= options.MinimumEventLevel)
            {
                // Sentry has no Verbose, so its levels stand one below Serilog's.
                var level = (SentryLevel)Math.Max(0, (int)logEvent.Level - 1);
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = level });
            }
            else if (logEvent.Level >= options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message);
            }
        }

        public void Dispose() => SentrySdk.Close();
    }
}

namespace Serilog
{
    /// <summary>Adds the Sentry sink to a logger.</summary>
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration configuration,
            Action<SentrySerilogOptions> configure) => configuration.Sink(new SentrySink(configure));
    }
}
