// Stand-in for iikoFront, whose plug-in API no registry here serves.
using System;
using System.Linq;
using System.Reflection;

namespace Resto.Front.Api
{
    /// <summary>Created when iikoFront loads the plug-in, disposed when it unloads it.</summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>The iikoFront log.</summary>
    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    /// <summary>The terminal iikoFront runs on.</summary>
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    /// <summary>The terminal's restaurant.</summary>
    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }

    /// <summary>What a plug-in may ask iikoFront.</summary>
    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
    }

    /// <summary>What iikoFront hands its plug-ins.</summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }

    /// <summary>Runs the plug-in dll named first on the terminal, restaurant and department code after it.</summary>
    public sealed class Host : ILog, IOperationService, ITerminal, IRestaurant
    {
        private readonly string[] args;

        public Host(string[] args)
        {
            this.args = args;
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        public Guid Id { get; } = Guid.NewGuid();
        string ITerminal.Name => args[1];
        string IRestaurant.Name => args[2];
        public string DepartmentCode => args[3];

        private static void Main(string[] args)
        {
            new Host(args);
            var plugin = (IFrontPlugin)Activator.CreateInstance(Assembly.LoadFrom(args[0]).GetExportedTypes()
                .Single(typeof(IFrontPlugin).IsAssignableFrom));
            Console.ReadLine();
            plugin.Dispose();
        }

        public void Info(string message) => Console.WriteLine("INFO " + message);
        public void Warn(string message) => Console.WriteLine("WARN " + message);
        public void Error(string message, Exception exception) => Console.WriteLine($"ERROR {message}\n{exception}");
        public ITerminal GetHostTerminal() => this;
        public IRestaurant GetHostRestaurant() => this;
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>The licence module iikoFront checks for the plug-in.</summary>
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
