/*
 * Tests the plugin-facing data dictionary access against a real dictionary and command service.
 * The constructor seeds four elements under two owners, "PLCSimAdv" and "NCK", then builds and
 * initializes an access object for the plugin name "SamplePlugin". Each test first resolves symbol
 * names to IDs, then reads or writes through those IDs. It then checks the values in the
 * dictionary and the job list kept under the plugin name.
 */
using Siemens.VirtualPlatform.Middleware.PluginHandler;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using Xunit;

namespace Siemens.VirtualPlatform.Middleware.Tests
{
    public class DataDictionaryTests : TempFolderTest
    {
        private readonly MWPluginDataDictionaryAccess _access;

        public DataDictionaryTests()
        {
            // The owner matters: the write test expects only elements owned by "PLCSimAdv" to
            // reach the job list.
            Dictionary.AddElement("PlcSpeed", "PLCSimAdv", 5);
            Dictionary.AddElement("NckFeed", "NCK", 1.5);
            Dictionary.AddElement("PlcAxes", "PLCSimAdv", new[] { 1, 2, 3 });
            Dictionary.AddElement("ToolNames", "NCK", new[] { "drill", "mill" });
            // The plugin name given here is the key the tests later read from Commands.JobLists.
            _access = new MWPluginDataDictionaryAccess("SamplePlugin", Services.DataDictionaryAccessService, Services.OACommandService);
            Assert.True(_access.Initialize());
        }

        /// <summary>
        /// Asserts that the lookup succeeds, so an unknown name fails the test here and not at the
        /// later read or write.
        /// </summary>
        private IMWPluginDictionaryID Id(string symbolName)
        {
            IMWPluginDictionaryID id;
            Assert.True(_access.GetDictionaryID(symbolName, out id));
            return id;
        }

        [Fact]
        public void Reads_AValueAnArrayAndAStringArray()
        {
            double feed;
            int[] axes;
            string[] toolNames;

            Assert.True(_access.ReadValue(Id("NckFeed"), out feed));
            Assert.True(_access.ReadArrayValues(Id("PlcAxes"), out axes));
            Assert.True(_access.ReadStringArray(Id("ToolNames"), out toolNames));
            Assert.Equal(1.5, feed);
            Assert.Equal(new[] { 1, 2, 3 }, axes);
            Assert.Equal(new[] { "drill", "mill" }, toolNames);
        }

        [Fact]
        public void Writes_ReachTheDictionary_AndPlcWritesTheJobList()
        {
            Assert.True(_access.WriteValue(Id("NckFeed"), 2.5));
            // NCK-owned element: the write reaches the dictionary, as checked below, but adds
            // nothing to the job list, which exists but stays empty.
            Assert.Empty(Commands.JobLists["SamplePlugin"]);

            Assert.True(_access.WriteValue(Id("PlcSpeed"), 7));
            Assert.True(_access.WriteArrayValue<int>(Id("PlcAxes"), new[] { 4, 5 }));

            // The entries follow the order of the writes.
            Assert.Equal(new[] { "PlcSpeed", "PlcAxes" }, Commands.JobLists["SamplePlugin"]);
            Assert.Equal(2.5, Dictionary.ReadValue("NckFeed").Value);
            Assert.Equal(7, Dictionary.ReadValue("PlcSpeed").Value);
            Assert.Equal(new[] { 4, 5 }, Dictionary.ReadValue("PlcAxes").Value);
        }

        [Fact]
        public void UnknownElementsAndOtherTypes_Fail()
        {
            IMWPluginDictionaryID id;
            int speed;
            Assert.False(_access.GetDictionaryID("Unknown", out id));
            Assert.Null(id);
            // NckFeed holds a double, so reading it as an int fails; likewise writing 7.5 into the
            // int PlcSpeed fails and queues no job.
            Assert.False(_access.ReadValue(Id("NckFeed"), out speed));
            Assert.False(_access.WriteValue(Id("PlcSpeed"), 7.5));
            Assert.Empty(Commands.JobLists["SamplePlugin"]);
        }
    }
}
