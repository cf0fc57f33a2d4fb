namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// All services of the middleware handed to a plugin as one interface.
    /// </summary>
    public interface IMWPluginProvider
    {
        IMWPluginEventDispatcher PluginEventDispatcher { get; }

        IMWPluginDataDictionaryAccess PluginDataDictionaryAccess { get; }

        IMWPluginFilesystemAccess PluginFilesystemAccess { get; }

        IMWPluginLicensing PluginLicensing { get; }

        IMWPluginTrace PluginTrace { get; }

        IMWPluginTraceLevelProvider PluginTraceLevelProvider { get; }
    }
}
