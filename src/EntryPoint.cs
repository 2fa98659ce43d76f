/*
 * Starts and stops an iikoFront plugin. The constructor configures Serilog, initializes the plugin
 * context and view session, then runs the MtsPremium plugin with a shared CompositeDisposable.
 * Dispose undoes this in reverse order: it stops the plugin, disposes the collected subscriptions,
 * shuts down the view session and flushes the logger. Startup and shutdown failures go to the
 * host's own log instead of propagating.
 */
using System;
using System.Reactive.Disposables;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;

namespace Plugin
{
    /// <summary>
    /// Это хитрый интерфейс, он очень пафосно говорит о том же, что обычный интерфейс, но лучше не реализовывать, как все нормальные люди. 
    /// А если серьезно, с этой точки запускается ваш плагин.
    /// </summary>
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Passed to Run so that whatever the plugin registers there is released together in
        /// Dispose.
        /// </summary>
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();

        /// <summary>
        /// Конструктор входа в плагин
        /// </summary>
        public EntryPoint()
        {
            // Any exception is caught here so construction never throws, and the steps after the
            // failing one are skipped.
            try
            {
                // The logger must be configured first so that later startup steps, and the start
                // message, reach the sinks.
                InitializeComponents();
                ViewSession.Initialize();
                Plugin.MtsPremium.Plugin.Run(subscriptions);
                // Logged at Warning because the Sentry sink only sends Warning and above as
                // events.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    "iiko-mts-premium", "0.3.12", "official");
            }
            catch (Exception exception)
            {
                // Работа с обычным логом из iikoFront
                PluginContext.Log.Error(exception.Message, exception);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            // Runs after InitializeLogger.
            Plugin.MtsPremium.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-mts-premium")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.3.12")
                .Enrich.WithProperty("ReleaseType", "official")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://SENTRY_PUBLIC_KEY@sentry.example/0";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    // Information and above are kept as breadcrumbs, up to 300, and attached to
                    // the next Warning-or-higher event.
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "official";
                    item.Release = "0.3.12";
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", "iiko-mts-premium");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.3.12");
                    item.DefaultTags.Add("ReleaseType", "official");
                    // Queries the host terminal and restaurant while the logger is built, so a
                    // failure here aborts the whole startup.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var iikoTerminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", iikoTerminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", iikoTerminal.Name);
            var iikoRestaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", iikoRestaurant.Name);
            item.DefaultTags.Add("DepartmentCode", iikoRestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored without logging; any other exception is
                // logged and shutdown continues.
                Plugin.MtsPremium.Plugin.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Disposed after Stop, so the plugin stops before its subscriptions are released.
            subscriptions?.Dispose();

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(exception.Message, exception);
            }

            // Flushes the pending Serilog events. The final message is then written through the
            // host log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
