/*
 * Finds middleware plugin assemblies, keeps those with an accepted signature or a granted plugin
 * developer license, loads each into a host object and then initializes the loaded plugins.
 * Initialize must succeed before FindAndLoadPlugins: it stores the service provider, subscribes
 * the shared event dispatcher and the file handler to the event service, and creates the file
 * handler that LoadPlugins requires. Each host gets its own trace, data dictionary access,
 * filesystem access and licensing objects, all keyed by a name taken from the assembly path, while
 * all hosts share one event dispatcher. Dispose releases every host and unsubscribes the
 * dispatcher.
 */
using Siemens.SAF.Libraries.Infrastructure.BTrace;
using Siemens.SAF.Utilities;
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualPlatform.Middleware.Interfaces;
using Siemens.VirtualPlatform.Middleware.Interfaces.Internal;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using System;
using System.Collections.Generic;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    public class MWPluginHandler : IMWPluginHandler, IDisposable
    {
        /// <summary>
        /// Holds only hosts whose plugin reported itself loaded; Dispose sets it to null, which is
        /// why LoadPlugins and InitializePlugins check it before use.
        /// </summary>
        private List<MWPluginHost> _plugins;
        /// <summary>
        /// One dispatcher is passed to every host and registered once with the event service, so
        /// each event reaches all plugins through it.
        /// </summary>
        private MWPluginEventDispatcher _pluginEventDispatcher;
        private IMWServiceProvider _serviceProvider;
        /// <summary>
        /// Created only by a successful Initialize; LoadPlugins returns false while it is null, so
        /// plugins cannot be loaded before initialization.
        /// </summary>
        private MWPluginFileHandler _pluginFileHandler;

        public MWPluginHandler()
        {
            _plugins = new List<MWPluginHost>();
            _pluginEventDispatcher = new MWPluginEventDispatcher();
        }

        public bool Initialize(IMWServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;

            // On failure nothing is registered and the file handler stays null, so a later
            // FindAndLoadPlugins call stops inside LoadPlugins.
            if((_serviceProvider?.EventService == null) || (_pluginEventDispatcher == null))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid initialization");
                return false;
            }
            _serviceProvider.EventService.RegisterForEvents(_pluginEventDispatcher.OnVCEvent);

            _pluginFileHandler = new MWPluginFileHandler(_serviceProvider.ProjectService, new SUFile(), new SUDirectory(), new SUZipFile());
            _serviceProvider.EventService.RegisterForEvents(_pluginFileHandler.OnVCEvent);

            return true;
        }

        public void FindAndLoadPlugins()
        {
            MWPluginFinder pluginFinder = new MWPluginFinder(new SUDirectory(), new SUFile(), new SUPath());
            IVCResult<List<string>> findPluginsResult = pluginFinder.FindAndGetValidMiddlewarePlugins();

            // When finding fails, no plugin is loaded or initialized.
            if (!findPluginsResult.Succeeded)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "find plugin failed");
                return;
            }

            // A null result from the filter (bad input or no license service) makes LoadPlugins
            // return false, which skips plugin initialization.
            List<string> acceptedPlugins = FilterAcceptedPlugins(findPluginsResult.Value);
            if (!LoadPlugins(acceptedPlugins))
            {
                return;
            }

            // Runs only after every host has been created, so no plugin's Initialize runs while
            // others are still loading.
            InitializePlugins();
        }

        private List<string> FilterAcceptedPlugins(List<string> foundPlugins)
        {
            if (foundPlugins == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid parameter");
                return null;
            }

            if (_serviceProvider?.LicenseService == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid initalization");
                return null;
            }

            List<string> pluginsToLoad = new List<string>();
            SUModuleHelper moduleHelper = new SUModuleHelper();

            foreach (string pluginAssemblyPath in foundPlugins)
            {
                // The license fallback is tried separately for each plugin that fails this check.
                // Example: three found, two correctly signed, one unsigned with no developer
                // license granted, gives a list of two and one warning.
                bool signatureOk = moduleHelper.CheckModuleHasValidAndAcceptedSignature(pluginAssemblyPath, MWPluginDefines.AcceptedPluginSubjectKeyIdentifiers);
                if (!signatureOk)
                {
                    //This might be a custom made plugin not signed with our root certificate
                    //but the customer has access to the MW and developers license
                    //So this code allows to load it (Plugin developer license required)
                    signatureOk = _serviceProvider.LicenseService.GrantPluginDeveloperLicense();
                }

                if (signatureOk)
                {
                    pluginsToLoad.Add(pluginAssemblyPath);
                }
                else
                {
                    VCTracer.Text(SLBTraceLevelProvider.Wrn(), "{0} won't be used because of invalid signature and unavailable plugin developer license", pluginAssemblyPath);
                }
            }
            return pluginsToLoad;
        }

        private bool LoadPlugins(List<string> pluginAssemblies)
        {
            if(_plugins == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid initialization");
                return false;
            }

            if(_pluginFileHandler == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "no fileHandler");
                return false;
            }

            if(pluginAssemblies == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid parameter");
                return false;
            }

            // A failure for one plugin (no name, data dictionary access not initialized, host not
            // loaded) skips just that plugin without a trace here, and the method still returns
            // true even when nothing was added.
            foreach(string pluginAssemblyPath in pluginAssemblies)
            {
                IVCResult<string> pluginName = CreatePluginNameFromAssemblyPath(pluginAssemblyPath);
                if (pluginName.Succeeded)
                {
                    IMWPluginTrace pluginTrace = new MWPluginTrace(pluginName.Value);

                    // The services are passed with null-conditional access, so a missing provider
                    // yields null arguments; whether that is usable is decided by this object's
                    // Initialize.
                    MWPluginDataDictionaryAccess dataDictionaryAccess = new MWPluginDataDictionaryAccess(pluginName.Value, _serviceProvider?.DataDictionaryAccessService, _serviceProvider?.OACommandService);
                    if (dataDictionaryAccess.Initialize())
                    {
                        MWPluginFilesystemAccess filesystemAccess = new MWPluginFilesystemAccess(_pluginFileHandler, pluginName.Value);

                        // Every host receives its own licensing wrapper and trace level provider,
                        // but the shared dispatcher and file handler.
                        MWPluginHost plugin = new MWPluginHost(pluginAssemblyPath, _pluginEventDispatcher, dataDictionaryAccess, filesystemAccess, new MWPluginLicensing(_serviceProvider.LicenseService), pluginTrace, new MWPluginTraceLevelProvider());
                        if (plugin.IsPluginLoaded)
                        {
                            _plugins.Add(plugin);
                        }
                    }
                }
            }
            return true;
        }

        private void InitializePlugins()
        {
            if(_plugins == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid initialization");
                return;
            }

            foreach (var plugin in _plugins)
            {
                // Entries are skipped rather than removed, so the list keeps hosts whose plugin
                // instance is unavailable.
                if (plugin?.Plugin == null)
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "Can't access plugin");
                    continue;
                }
                // Each plugin is initialized in the order it was loaded.
                plugin.Plugin.Initialize();
            }
        }

        private IVCResult<string> CreatePluginNameFromAssemblyPath(string pluginAssemblyPath)
        {
            // Every failure path returns this result unchanged; only a successful file name lookup
            // returns a result constructed with true.
            IVCResult<string> result = new VCResult<string>();
            if(String.IsNullOrWhiteSpace(pluginAssemblyPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid parameter");
                return result;
            }

            var suResult = new SUPath().GetFileNameWithoutExtension(pluginAssemblyPath);
            if(!suResult.Succeeded)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Can't create plugin name");
                return result;
            }

            return new VCResult<string>(suResult.Value, true);
        }

        #region IDisposable Support
        /// <summary>
        /// Ensures the cleanup below runs at most once, whatever the number of Dispose calls.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// With disposing false, only the flag is set and no host or event registration is touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_plugins != null)
                    {
                        foreach (MWPluginHost plugin in _plugins)
                        {
                            plugin.Dispose();
                        }
                        // After each host is disposed, the list is cleared and set to null, so
                        // later load or initialize calls trace an error instead of using disposed
                        // hosts.
                        _plugins.Clear();
                        _plugins = null;
                    }

                    // The dispatcher is unregistered and both references are released only when
                    // both are present; otherwise the service provider reference is kept.
                    if ((_serviceProvider?.EventService != null) && (_pluginEventDispatcher != null))
                    {
                        _serviceProvider.EventService.UnregisterForEvents(_pluginEventDispatcher.OnVCEvent);
                        _pluginEventDispatcher = null;
                        _serviceProvider = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Always passes true, so the host disposal and unregistration above run on the first
            // call.
            Dispose(true);
        }
        #endregion
    }
}
