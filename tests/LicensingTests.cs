/*
 * Checks that a licence request goes to the middleware licence service, which refuses this key and
 * traces the refusal, and that a null service also gives false.
 */
using Siemens.VirtualPlatform.Middleware.PluginHandler;
using Siemens.VirtualPlatform.Middleware.Services;
using Xunit;

namespace Siemens.VirtualPlatform.Middleware.Tests
{
    public class LicensingTests : TempFolderTest
    {
        [Fact]
        public void AquireLicense_AsksTheMiddleware_WhichRefuses()
        {
            var licensing = new MWPluginLicensing(new MWLicenseService());

            Assert.Contains("Could not grant plugin licence: KEY-1", CaptureTrace(() => Assert.False(licensing.AquireLicense("KEY-1"))));
            Assert.False(new MWPluginLicensing(null).AquireLicense("KEY-1"));
        }
    }
}
