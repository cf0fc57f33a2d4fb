using Siemens.SAF.Libraries.Infrastructure.BTrace;
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    /// <summary>
    /// The MWPluginFilesystemAccess class is the entity class for
    /// the plugin filesystem access. It simply calls the related
    /// methods of the MWPluginFileHandler.
    /// </summary>
    internal class MWPluginFilesystemAccess : IMWPluginFilesystemAccess
    {
        #region private members
        /// <summary>
        /// Instance of the plugin file handler.
        /// </summary>
        private readonly MWPluginFileHandler _fileHandler;

        /// <summary>
        /// The name of the plugin DLL to pass to the plugin file
        /// handler for implementing access control.
        /// </summary>
        private readonly string _pluginName;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor contruct the filesystem access obejct based
        /// on the file handler instance and plugin name.
        /// </summary>
        /// <param name="fileHandler">Instance of the plugin file handler.</param>
        /// <param name="PluginName">Name of the plugin DLL to pass to the plugin file handler to implement access control.</param>
        internal MWPluginFilesystemAccess(MWPluginFileHandler fileHandler, string PluginName)
        {
            _fileHandler = fileHandler;
            _pluginName = PluginName;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Write a file to the local file system.
        /// </summary>
        /// <param name="fileName">Filename of the file to write without the path</param>
        /// <param name="data">Contents of the file to write</param>
        /// <param name="replace">Flag indicating if existing files should be replaced silently</param>
        /// <param name="isPrivate">Flag indicating if the file should be made accessible for all plugins</param>
        /// <returns>A boolean value indicating if the requested operation was sucessfull</returns>
        public bool SaveFile(string fileName, string data, bool replace, bool isPrivate)
        {
            if (_fileHandler == null)
            {
                VCTracer.Text(SLBTraceLevelProvider.Err(), "no fileHandler");
                return false;
            }
            else if (isPrivate)
            {
                return _fileHandler.WritePrivateFile(fileName, data, _pluginName, replace);
            }
            else
            {
                return _fileHandler.WriteFile(fileName, data, replace);
            }
        }

        /// <summary>
        /// Read a file from the local file system.
        /// </summary>
        /// <param name="fileName">Filename of the file to write without the path</param>
        /// <param name="data">Contents of the file to write</param>
        /// <param name="isPrivate">Flag indicating if the file should be made accessible for all plugins</param>
        /// <returns>A boolean value indicating if the requested operation was sucessfull</returns>   
        public bool LoadFile(string fileName, out string data, bool isPrivate)
        {
            if (_fileHandler == null)
            {
                VCTracer.Text(SLBTraceLevelProvider.Err(), "no fileHandler");
                data = null;
                return false;
            }
            else if (isPrivate)
            {
                return _fileHandler.ReadPrivateFile(fileName, _pluginName, out data);
            }
            else
            {
                return _fileHandler.ReadFile(fileName, out data);
            }
        }
        #endregion
    }
}
