// Stand-in for Awesome.Iiko's view session, a view library that no registry here serves.
using Resto.Front.Api;

namespace Awesome.Iiko.ViewSession
{
    /// <summary>The plug-in's views; here it only logs.</summary>
    public static class ViewSession
    {
        public static void Initialize() => PluginContext.Log.Info("View session opened.");
        public static void Shutdown() => PluginContext.Log.Info("View session closed.");
    }
}
