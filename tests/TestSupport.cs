/*
 * Shared test fixtures. TestPlugin is a MEF-exported plugin that records what the handler gives
 * it. TempFolderTest gives each test a fresh temporary folder as its current directory, points the
 * NCU folder variable into it and builds a service provider from real middleware services.
 * CaptureTrace and LoadAndInitializePlugin let tests read traced output and load a plugin without
 * the signature and licence check, and Dispose undoes the folder and variable changes.
 */
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualPlatform.Middleware.PluginHandler;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using Siemens.VirtualPlatform.Middleware.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using Xunit;

// The tests change the current folder, the NCU folder setting and standard error.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Siemens.VirtualPlatform.Middleware.Tests
{
    /// <summary>
    /// A plugin that the tests hold: records the provider, the plugin events and its disposal.
    /// </summary>
    [Export(typeof(IMWPlugin))]
    public class TestPlugin : IMWPlugin, IDisposable
    {
        /// <summary>
        /// Static, so tests can reach the instance the handler created through MEF; tests reset it
        /// before relying on it.
        /// </summary>
        public static TestPlugin LastInitialized;

        /// <summary>
        /// Filled by MEF from the "PluginProviderParameter" export; Initialize dereferences it, so
        /// it must be set first.
        /// </summary>
        [Import("PluginProviderParameter")]
        public IMWPluginProvider Provider { get; set; }

        public List<string> Events { get; } = new List<string>();

        public bool Disposed { get; private set; }

        public void Initialize()
        {
            LastInitialized = this;
            // Subscribes by reflection to every event the dispatcher interface declares, so a new
            // event is recorded without changing this class; each handler adds the event's name.
            foreach (EventInfo pluginEvent in typeof(IMWPluginEventDispatcher).GetEvents())
            {
                pluginEvent.AddEventHandler(Provider.PluginEventDispatcher, new EventHandler((sender, args) => Events.Add(pluginEvent.Name)));
            }
        }

        public void Dispose()
        {
            Disposed = true;
        }
    }

    /// <summary>
    /// A test in its own temporary folder, which is the current folder and holds the NCU folder.
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        private readonly string _previousDirectory = Directory.GetCurrentDirectory();

        protected TempFolderTest()
        {
            // Each test instance gets its own folder, so relative paths such as "plugins" resolve
            // inside it.
            Folder = Directory.CreateTempSubdirectory("vmx").FullName;
            Directory.SetCurrentDirectory(Folder);
            // The data folder that the tests check lies below this, at ncu/data.
            Environment.SetEnvironmentVariable(VMxPathHelper.NcuDirVariable, Path.Combine(Folder, "ncu"));
            // Events, Dictionary and Commands come from property initializers, which run before
            // this constructor body, so they are already set here.
            Services = new MWServiceProvider(Events, new MWProjectService(Path.Combine(Folder, "project.vcp")), new MWLicenseService(), Dictionary, Commands);
        }

        protected string Folder { get; private set; }

        protected string PluginDataDir
        {
            get { return Path.Combine(Folder, "ncu", "data"); }
        }

        protected MWEventService Events { get; } = new MWEventService();

        protected VMxOADataDictionaryAccessService Dictionary { get; } = new VMxOADataDictionaryAccessService();

        protected VMxOACommandService Commands { get; } = new VMxOACommandService();

        protected MWServiceProvider Services { get; private set; }

        /// <summary>
        /// Standard error while the action runs.
        /// </summary>
        protected static string CaptureTrace(Action action)
        {
            // Restored in finally so a failing assertion inside the action does not leave standard
            // error redirected for later tests.
            TextWriter standardError = Console.Error;
            var trace = new StringWriter();
            Console.SetError(trace);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(standardError);
            }
            return trace.ToString();
        }

        /// <summary>
        /// What FindAndLoadPlugins does behind the signature and licence gate: load, then initialize.
        /// </summary>
        protected static void LoadAndInitializePlugin(MWPluginHandler handler, string assemblyPath)
        {
            // LoadPlugins and InitializePlugins are private instance methods reached by
            // reflection, so renaming them breaks these tests at run time, not at compile time.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(MWPluginHandler).GetMethod("LoadPlugins", flags).Invoke(handler, new object[] { new List<string> { assemblyPath } });
            typeof(MWPluginHandler).GetMethod("InitializePlugins", flags).Invoke(handler, null);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_previousDirectory);
            Environment.SetEnvironmentVariable(VMxPathHelper.NcuDirVariable, null);
            // The current folder was moved out first, because Windows will not delete a process's
            // current folder.
            Directory.Delete(Folder, true);
        }
    }
}
