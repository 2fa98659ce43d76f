/*
 * Drives the plug-in's entry point through the Host, whose log prints to the console. Each test
 * redirects Console output, builds a Host, creates and disposes an EntryPoint, then compares the
 * captured text.
 */
using System;
using System.IO;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>Runs the plug-in in the stand-in host, reading its console log.</summary>
    public sealed class EntryPointTests
    {
        private readonly StringWriter console = new StringWriter();

        public EntryPointTests()
        {
            Console.SetOut(console);
            // The Host constructor points PluginContext.Log and Operations at itself, with
            // terminal "Till 1", restaurant "Cafe" and department "D1".
            new Host(new[] { "Plugin.dll", "Till 1", "Cafe", "D1" });
        }

        [Fact]
        public void StartLogsAndStops()
        {
            var entryPoint = new EntryPoint();
            Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);
            SentryEvent sent = null;
            // Captures the next event Sentry sends, so the error logged below can be checked for
            // its tags and breadcrumbs.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(item => sent = item));
            Log.Error(new InvalidOperationException("No printer"), "Order {Number} failed", 7);
            entryPoint.Dispose();

            Assert.Equal("INFO View session opened.\nINFO MTS Premium module started\n"
                + "WARN Start project:\"iiko-mts-premium\", version:\"0.3.12\", env:\"official\"\n"
                + "ERROR Order 7 failed\nSystem.InvalidOperationException: No printer\nINFO MTS Premium module stopped\n"
                + "INFO View session closed.\nINFO Plugin stopped.\n", console.ToString());
            Assert.Equal("Till 1", sent.Tags["TerminalName"]);
            Assert.Contains(sent.Breadcrumbs, item => item.Message == "MTS Premium module started");
        }

        [Fact]
        public void FailedStartIsOnlyLoggedAndStillStops()
        {
            // Without Operations, the start is expected to fail and be logged rather than thrown.
            PluginContext.Operations = null;
            new EntryPoint().Dispose();

            var output = console.ToString();
            // A result of 0 means the output starts with ERROR and holds no other ERROR.
            Assert.Equal(0, output.LastIndexOf("ERROR"));
            Assert.EndsWith("\nINFO View session closed.\nINFO Plugin stopped.\n", output);
        }
    }
}
