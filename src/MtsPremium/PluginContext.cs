using Serilog;

namespace Plugin.MtsPremium
{
    /// <summary>The loyalty module's context: the logger it writes through.</summary>
    public static class PluginContext
    {
        public static ILogger Logger { get; private set; }

        public static void Initialize() => Logger = Log.ForContext(typeof(Plugin));
    }
}
