using System.Reactive.Disposables;

namespace Plugin.MtsPremium
{
    /// <summary>The MTS Premium loyalty module, run with the subscriptions the entry point owns.</summary>
    public static class Plugin
    {
        private static CompositeDisposable subscriptions;

        public static void Run(CompositeDisposable subscriptions)
        {
            Plugin.subscriptions = subscriptions;
            PluginContext.Logger.Information("MTS Premium module started");
        }

        public static void Stop()
        {
            // Null when the start failed.
            if (subscriptions != null)
            {
                PluginContext.Logger.Information("MTS Premium module stopped");
                // The entry point disposes them after Stop.
                subscriptions = null;
            }
        }
    }
}
