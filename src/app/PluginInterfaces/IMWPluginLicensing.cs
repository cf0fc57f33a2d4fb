namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// Acquires and releases a plugin's licence.
    /// </summary>
    public interface IMWPluginLicensing
    {
        /// <summary>
        /// Returns whether the licence for the given key was acquired.
        /// </summary>
        bool AquireLicense(string licenseKey);

        void ReleaseLicense();
    }
}
