/*
 * Loads a plugin assembly through MEF, exporting a provider built from the host services passed in
 * and importing the IMWPlugin the assembly supplies. The outcome is traced and kept in
 * IsPluginLoaded.
 */
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using System.ComponentModel.Composition;
using Siemens.VirtualCommisioning.Utilities;
using Siemens.SAF.Utilities;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    internal class MWPluginHost : SUMEFModuleHost
    {
        internal MWPluginHost(
            string pluginAssemblyPath,
            IMWPluginEventDispatcher pluginEventDispatcher,
            IMWPluginDataDictionaryAccess pluginDataDictionaryAccess,
            IMWPluginFilesystemAccess pluginFilesystemAccess,
            IMWPluginLicensing pluginLicensing,
            IMWPluginTrace pluginTrace,
            IMWPluginTraceLevelProvider pluginTraceLevelProvider
            )
        {
            // The provider is assigned before composition so the exported property already holds a
            // value when this object is handed to LoadModuleWithMEF.
            PluginProvider = new MWPluginProvider(pluginEventDispatcher, pluginDataDictionaryAccess, pluginFilesystemAccess, pluginLicensing, pluginTrace, pluginTraceLevelProvider);

            IsPluginLoaded = LoadModuleWithMEF(pluginAssemblyPath, this);

            if(!IsPluginLoaded)
            {
                VCTracer.Text(SAF.Libraries.Infrastructure.BTrace.SLBTraceLevelProvider.Err(), "Loading plugin {0} failed", pluginAssemblyPath);
                // On failure the base is disposed and Plugin is cleared, so callers must check
                // IsPluginLoaded or Plugin for null before use.
                base.Dispose();
                Plugin = null;
            }
            else
            {
                VCTracer.Text(SAF.Libraries.Infrastructure.BTrace.SLBTraceLevelProvider.Inf(), "Loading plugin {0} succeeded", pluginAssemblyPath);
            }
        }

        public bool IsPluginLoaded { get; private set; }

        /// <summary>
        /// Exported under the contract name "PluginProviderParameter", so a plugin importing that
        /// name receives this provider.
        /// </summary>
        [Export("PluginProviderParameter")]
        private IMWPluginProvider PluginProvider { get; set; }

        /// <summary>
        /// Set by MEF composition from the IMWPlugin export, and left null after a failed load.
        /// </summary>
        [Import(typeof(IMWPlugin))]
        public IMWPlugin Plugin { get; private set; }
    }
}
