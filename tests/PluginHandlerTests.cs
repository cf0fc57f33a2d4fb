/*
 * Exercises the plugin handler inside a temporary folder: initialization against the service
 * provider, discovery of plugin assemblies under "plugins", the signature and licence gate, and
 * the path from middleware events to plugin events. Tests that need a loaded plugin go around the
 * gate through LoadAndInitializePlugin. They use this test assembly itself as the plugin and reach
 * the created TestPlugin through its static LastInitialized. Each handler is disposed, so its
 * event registrations end with the test.
 */
using Siemens.SAF.Utilities;
using Siemens.VirtualPlatform.Middleware.Interfaces;
using Siemens.VirtualPlatform.Middleware.PluginHandler;
using Siemens.VirtualPlatform.Middleware.Services;
using System.IO;
using Xunit;

namespace Siemens.VirtualPlatform.Middleware.Tests
{
    public class PluginHandlerTests : TempFolderTest
    {
        /// <summary>
        /// This assembly exports TestPlugin, so its file serves as a plugin assembly.
        /// </summary>
        private static readonly string TestPluginPath = typeof(TestPlugin).Assembly.Location;

        [Fact]
        public void Initialize_RegistersWithTheEventService_AndFailsWithoutIt()
        {
            using (var handler = new MWPluginHandler())
            {
                Assert.True(handler.Initialize(Services));
                // Gives ProjectClosed a nonempty data folder; the assertion then shows that the
                // handler removes the whole data folder, not just its content.
                Directory.CreateDirectory(Path.Combine(PluginDataDir, "public"));
                Events.RaiseEvent(VMxEventTypeEnum.ProjectClosed, 0);
                Assert.False(Directory.Exists(PluginDataDir));
            }

            // The same services with the event service left as null, which Initialize rejects and
            // traces.
            var withoutEvents = new MWServiceProvider(null, Services.ProjectService, Services.LicenseService, Dictionary, Commands);
            using (var handler = new MWPluginHandler())
            {
                Assert.Contains("Invalid initialization", CaptureTrace(() => Assert.False(handler.Initialize(withoutEvents))));
            }
        }

        [Fact]
        public void FindPlugins_TakesEachFolderWithItsAssembly_AndFailsWithoutPluginsFolder()
        {
            var finder = new MWPluginFinder(new SUDirectory(), new SUFile(), new SUPath());
            // A fresh temporary folder has no "plugins" folder, so discovery fails.
            Assert.False(finder.FindAndGetValidMiddlewarePlugins().Succeeded);

            Directory.CreateDirectory(Path.Combine("plugins", "Sample"));
            // A folder without an assembly is skipped, so the result holds one path only.
            Directory.CreateDirectory(Path.Combine("plugins", "NoAssembly"));
            // An empty file is enough, because discovery only looks for the file and does not load
            // it.
            File.WriteAllText(Path.Combine("plugins", "Sample", "Sample.dll"), "");
            var result = finder.FindAndGetValidMiddlewarePlugins();

            Assert.True(result.Succeeded);
            Assert.Equal(new[] { Path.Combine("plugins", "Sample", "Sample.dll") }, result.Value);
        }

        [Fact]
        public void FindAndLoadPlugins_RefusesAnUnsignedPlugin_WithoutDeveloperLicense()
        {
            Directory.CreateDirectory(Path.Combine("plugins", "Sample"));
            // The copied assembly fails the handler's signature check, and the test licence
            // service grants no developer licence, so the plugin must not be initialized.
            File.Copy(TestPluginPath, Path.Combine("plugins", "Sample", "Sample.dll"));
            // Reset because LastInitialized is static and keeps its value from earlier tests.
            TestPlugin.LastInitialized = null;

            using (var handler = new MWPluginHandler())
            {
                Assert.True(handler.Initialize(Services));
                string trace = CaptureTrace(handler.FindAndLoadPlugins);

                Assert.Contains("Sample.dll won't be used because of invalid signature and unavailable plugin developer license", trace);
                Assert.Null(TestPlugin.LastInitialized);
            }
        }

        [Fact]
        public void LoadedPlugin_GetsTheProviderWithAllServices_AndIsInitialized()
        {
            TestPlugin.LastInitialized = null;
            using (var handler = new MWPluginHandler())
            {
                Assert.True(handler.Initialize(Services));
                LoadAndInitializePlugin(handler, TestPluginPath);

                var provider = TestPlugin.LastInitialized.Provider;
                Assert.NotNull(provider.PluginEventDispatcher);
                Assert.NotNull(provider.PluginDataDictionaryAccess);
                Assert.NotNull(provider.PluginFilesystemAccess);
                Assert.NotNull(provider.PluginLicensing);
                Assert.NotNull(provider.PluginTrace);
                Assert.NotNull(provider.PluginTraceLevelProvider);
                // A job list under this name shows that the loaded plugin's data dictionary access
                // was created and initialized.
                Assert.True(Commands.JobLists.ContainsKey("VMxMiddlewarePluginHandler.Tests"));
            }
        }

        [Fact]
        public void AssemblyWithoutPlugin_IsNotLoaded()
        {
            // The utilities assembly exports no IMWPlugin, so the host finds nothing to load.
            var host = new MWPluginHost(typeof(SUFile).Assembly.Location, new MWPluginEventDispatcher(), null, null, null, null, null);

            Assert.False(host.IsPluginLoaded);
            Assert.Null(host.Plugin);
        }

        [Fact]
        public void MiddlewareEvents_ReachTheirPluginEvents_ProjectOpenedOnlyForState5()
        {
            using (var handler = new MWPluginHandler())
            {
                Assert.True(handler.Initialize(Services));
                LoadAndInitializePlugin(handler, TestPluginPath);

                Events.RaiseEvent(VMxEventTypeEnum.BootStarted, 0);
                Events.RaiseEvent(VMxEventTypeEnum.BootFinished, 0);
                // State 4 produces no plugin event; only state 5 yields ProjectOpened in the
                // expected list.
                Events.RaiseEvent(VMxEventTypeEnum.ProjectStateChanged, 4);
                Events.RaiseEvent(VMxEventTypeEnum.ProjectStateChanged, 5);
                Events.RaiseEvent(VMxEventTypeEnum.NckIpoCycleDone, 0);
                Events.RaiseEvent(VMxEventTypeEnum.PlcOb1CycleDone, 0);
                Events.RaiseEvent(VMxEventTypeEnum.NckShutdownStart, 0);
                Events.RaiseEvent(VMxEventTypeEnum.ShutdownStart, 0);
                Events.RaiseEvent(VMxEventTypeEnum.ShutdownFinished, 0);
                Events.RaiseEvent(VMxEventTypeEnum.ProjectClosed, 0);

                // These are the dispatcher's event names, recorded in the order raised; for
                // example, NckShutdownStart arrives as NCKShutdownStart.
                Assert.Equal(new[] { "BootStarted", "BootFinished", "ProjectOpened", "NckIpoEvent", "PlcOb1Event", "NCKShutdownStart", "ShutdownStart", "ShutdownFinished", "ProjectClosed" },
                             TestPlugin.LastInitialized.Events);
            }
        }

        [Fact]
        public void Dispose_DisposesThePlugins_AndEventsNoLongerReachThem()
        {
            var handler = new MWPluginHandler();
            Assert.True(handler.Initialize(Services));
            LoadAndInitializePlugin(handler, TestPluginPath);
            TestPlugin plugin = TestPlugin.LastInitialized;

            // After Dispose the handler no longer forwards middleware events, so BootStarted is
            // not recorded.
            handler.Dispose();
            Events.RaiseEvent(VMxEventTypeEnum.BootStarted, 0);

            Assert.True(plugin.Disposed);
            Assert.Empty(plugin.Events);
        }
    }
}
