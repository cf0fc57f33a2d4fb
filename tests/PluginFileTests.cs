using Siemens.SAF.Utilities;
using Siemens.VirtualPlatform.Middleware.Interfaces;
using Siemens.VirtualPlatform.Middleware.PluginHandler;
using System.IO;
using Xunit;

namespace Siemens.VirtualPlatform.Middleware.Tests
{
    public class PluginFileTests : TempFolderTest
    {
        private readonly MWPluginFileHandler _fileHandler;

        public PluginFileTests()
        {
            // The handler uses the real file, folder and zip utilities, so every save lands under
            // the temporary NCU folder.
            _fileHandler = new MWPluginFileHandler(Services.ProjectService, new SUFile(), new SUDirectory(), new SUZipFile());
        }

        [Fact]
        public void PublicFiles_AreShared_PrivateFilesStayWithTheirPlugin()
        {
            var pluginA = new MWPluginFilesystemAccess(_fileHandler, "PluginA");
            var pluginB = new MWPluginFilesystemAccess(_fileHandler, "PluginB");
            string data;

            Assert.True(pluginA.SaveFile("shared.txt", "for all", false, false));
            Assert.True(pluginA.SaveFile("own.txt", "for A", false, true));

            Assert.True(pluginB.LoadFile("shared.txt", out data, false));
            Assert.Equal("for all", data);
            // Private files live in a folder per plugin, so PluginB cannot see PluginA's own.txt.
            Assert.False(pluginB.LoadFile("own.txt", out data, true));
            Assert.True(pluginA.LoadFile("own.txt", out data, true));
            Assert.Equal("for A", data);
            Assert.Equal("for A", File.ReadAllText(Path.Combine(PluginDataDir, "PluginA", "own.txt")));
        }

        [Fact]
        public void ExistingFilesAreKeptUnlessReplaced_EmptyDataAndPathsOutsideAreRefused_FailedWritesAreReported()
        {
            var plugin = new MWPluginFilesystemAccess(_fileHandler, "PluginA");
            string data;

            Assert.True(plugin.SaveFile("a.txt", "first", false, true));
            // Without the replace flag an existing file is kept and the save reports false.
            Assert.False(plugin.SaveFile("a.txt", "second", false, true));
            Assert.True(plugin.LoadFile("a.txt", out data, true));
            Assert.Equal("first", data);
            Assert.True(plugin.SaveFile("a.txt", "second", true, true));
            Assert.True(plugin.LoadFile("a.txt", out data, true));
            Assert.Equal("second", data);

            // Empty data is refused. The paths below try to climb out of the data folder and must
            // leave no file there.
            Assert.False(plugin.SaveFile("b.txt", "", false, false));
            Assert.False(plugin.SaveFile("../x", "out", false, false));
            Assert.False(plugin.SaveFile("../x", "out", false, true));
            Assert.False(File.Exists(Path.Combine(PluginDataDir, "x")));
            // Missing subfolders are not created on demand, so a write into one is reported as
            // failed.
            Assert.False(plugin.SaveFile("notes/c.txt", "no such folder", false, false));
            Assert.False(plugin.SaveFile("notes/c.txt", "no such folder", false, true));
        }

        [Fact]
        public void ProjectData_IsBackedUpRecoveredAndRemovedOnClose()
        {
            // The handler reacts to project events only once it is registered with the event
            // service.
            Events.RegisterForEvents(_fileHandler.OnVCEvent);
            var plugin = new MWPluginFilesystemAccess(_fileHandler, "PluginA");
            string data;
            Assert.True(plugin.SaveFile("kept.txt", "backed up", false, false));

            // A backup writes the project file. Recovering restores that state and drops files
            // saved afterwards.
            Events.RaiseEvent(VMxEventTypeEnum.ProjectDataBackup, 0);
            Assert.True(File.Exists(Path.Combine(Folder, "project.vcp")));

            Assert.True(plugin.SaveFile("kept.txt", "changed", true, false));
            Assert.True(plugin.SaveFile("new.txt", "not backed up", false, false));
            Events.RaiseEvent(VMxEventTypeEnum.ProjectDataRecover, 0);
            Assert.True(plugin.LoadFile("kept.txt", out data, false));
            Assert.Equal("backed up", data);
            Assert.False(plugin.LoadFile("new.txt", out data, false));

            // Closing the project removes the whole plugin data folder.
            Events.RaiseEvent(VMxEventTypeEnum.ProjectClosed, 0);
            Assert.False(Directory.Exists(PluginDataDir));
        }
    }
}
