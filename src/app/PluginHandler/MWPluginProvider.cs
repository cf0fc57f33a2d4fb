using Siemens.VirtualPlatform.Middleware.PluginInterfaces;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    /// <summary>
    /// The MWPluginProvider class provides all implemented
    /// interfaces in one interface instance based on the dependency
    /// injection infrastructure of the Middleware.
    /// </summary>
    internal class MWPluginProvider : IMWPluginProvider
    {
        #region Constructors
        /// <summary>
        /// Constructor containing all interfaces set by the class factory
        /// and passed to the plugin as one interface.
        /// </summary>
        /// <param name="pluginEventDispatcher">IMWPluginEventDispatcher instance</param>
        /// <param name="pluginDataDictionaryAccess">IMWPluginDataDictionaryAccess instance</param>
        /// <param name="pluginFilesystemAccess">IMWPluginFilesystemAccess instance</param>
        /// <param name="pluginLicensing">IMWPluginLicensing instance</param>
        /// <param name="pluginTrace">IMWPluginTrace instance</param>
        /// <param name="pluginTraceLevelProvider">IMWPlugiTraceLevelProvider instance</param>
        internal MWPluginProvider(IMWPluginEventDispatcher pluginEventDispatcher,
                                  IMWPluginDataDictionaryAccess pluginDataDictionaryAccess,
                                  IMWPluginFilesystemAccess pluginFilesystemAccess,
                                  IMWPluginLicensing pluginLicensing,
                                  IMWPluginTrace pluginTrace,
                                  IMWPluginTraceLevelProvider pluginTraceLevelProvider)
        {
            PluginEventDispatcher = pluginEventDispatcher;
            PluginDataDictionaryAccess = pluginDataDictionaryAccess;
            PluginFilesystemAccess = pluginFilesystemAccess;
            PluginLicensing = pluginLicensing;
            PluginTrace = pluginTrace;
            PluginTraceLevelProvider = pluginTraceLevelProvider;
        }
        #endregion
        #region public properties

        /// <summary>
        /// Accessor property to the plugin event dispatcher
        /// </summary>
        public IMWPluginEventDispatcher PluginEventDispatcher { get; private set; }

        /// <summary>
        /// Accessor property to the plugin listener table
        /// </summary>
        public IMWPluginDataDictionaryAccess PluginDataDictionaryAccess { get; private set; }

        /// <summary>
        /// Accessor property to the plugin filesystem access service.
        /// </summary>
        public IMWPluginFilesystemAccess PluginFilesystemAccess { get; private set; }

        /// <summary>
        /// Accessor property to the plugin licensing service
        /// </summary>
        public IMWPluginLicensing PluginLicensing { get; private set; }

        /// <summary>
        /// Accessor property to the plugin trace service
        /// </summary>
        public IMWPluginTrace PluginTrace { get; private set; }

        /// <summary>
        /// Accessor property to the plugin trace level provider
        /// </summary>
        public IMWPluginTraceLevelProvider PluginTraceLevelProvider { get; private set; }
        #endregion
    }
}
