/*
 * Checks that a plugin trace line carries the plugin name, the level's short name and the caller's
 * file and line, for each of the six levels the provider makes.
 */
using Siemens.VirtualPlatform.Middleware.PluginHandler;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using System;
using Xunit;

namespace Siemens.VirtualPlatform.Middleware.Tests
{
    public class TraceTests : TempFolderTest
    {
        [Fact]
        public void PluginTrace_ReachesTheTraceUnderThePluginName_AtEachLevelOfTheProvider()
        {
            var trace = new MWPluginTrace("SamplePlugin");
            IMWPluginTraceLevelProvider provider = new MWPluginTraceLevelProvider();
            // Each level is made inside a lambda in this file, so the level records this file as
            // its caller, which is checked below.
            var levels = new (Func<IMWPluginTraceLevel> Make, string Name)[]
            {
                (() => provider.ExpErr(), "T1"), (() => provider.CyclSucc(), "T2"), (() => provider.Misc(), "T3"),
                (() => provider.Inf(), "Inf"), (() => provider.Wrn(), "Wrn"), (() => provider.Err(), "Err"),
            };

            foreach (var level in levels)
            {
                IMWPluginTraceLevel traceLevel = level.Make();
                string expected = string.Format("SamplePlugin {0} {1}({2}): ", level.Name, traceLevel.FileName, traceLevel.LineNumber);

                Assert.EndsWith("TraceTests.cs", traceLevel.FileName);
                // Text formats its arguments, so "{{x}}" comes out as "{x}"; Trace takes its text
                // literally and keeps the braces.
                Assert.Contains(expected + "value 42 of {x}", CaptureTrace(() => trace.Text(traceLevel, "value {0} of {{x}}", 42)));
                Assert.Contains(expected + "plain {text}", CaptureTrace(() => trace.Trace(traceLevel, "plain {text}")));
            }
        }
    }
}
