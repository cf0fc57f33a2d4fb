using Siemens.SAF.Libraries.Infrastructure.BTrace;
using Siemens.SAF.Utilities.Interfaces;
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualCommisioning.Utilities.Interfaces;
using Siemens.VirtualPlatform.Middleware.Interfaces;
using Siemens.VirtualPlatform.Middleware.Interfaces.Internal;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using System;
using System.IO;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    /// <summary>
    /// The PluginFileHandler class handles all accesses of
    /// the plugins to the file backend of the VMx middleware.
    /// It stores the files at a location that is not really
    /// known. To provide a better performance it uses a
    /// temporary directory on the local file system that,
    /// unlike the other directories provided by the middleware,
    /// has no internal format.
    /// This makes this class essntial for the data transfers done
    /// by the plugin filesystem access.
    /// </summary>
    internal class MWPluginFileHandler : IVCEventListener
    {
        #region private members
        /// <summary>
        /// Directory of the plugin data on the local file system
        /// </summary>
        private string _pluginDirPath;

        /// <summary>
        /// Projectservice of the middleware
        /// </summary>
        private readonly IMWProjectService _projectService;

        /// <summary>
        /// Interface of the file helper of SAF.
        /// </summary>
        private readonly ISUFile _fileHelper;

        /// <summary>
        /// Interface of the directory helper of SAF.
        /// </summary>
        private readonly ISUDirectory _dirHelper;

        /// <summary>
        /// Interface of the zip file helper of SAF.
        /// </summary>
        private readonly ISUZipFile _zipHelper;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor containing all essential members set by dependecy injection
        /// </summary>
        /// <param name="projectService">Interface of the plugin to filesystem access service</param>
        /// <param name="fileHelper">Interface of the file helper of middleware</param>
        /// <param name="dirHelper">Interface of the directory helper of middleware</param>
        /// <param name="zipHelper">Interface of the zip file helper of middleware</param>
        public MWPluginFileHandler(IMWProjectService projectService,
                                   ISUFile fileHelper,
                                   ISUDirectory dirHelper,
                                   ISUZipFile zipHelper)
        {
            _projectService = projectService;
            _dirHelper = dirHelper;
            _fileHelper = fileHelper;
            _zipHelper = zipHelper;
            // Every plugin file lives below this "data" directory. The backup and recover zips are
            // placed one level up, in the NCU directory.
            _pluginDirPath = Path.Combine(VMxPathHelper.GetLocalUserNcuDirPath(), "data");
        }
        #endregion

        #region public methods
        /// <summary>
        /// Read a file from the public data dirctory in the local 
        /// file system.
        /// </summary>
        /// <param name="fileName">Filename of the file</param>
        /// <param name="data">String contains filecontents if successfull, else null</param>
        /// <returns>A boolean value indicates if file was successfully read.</returns>
        public bool ReadFile(string fileName, out string data)
        {
            // Path.Combine with "data" never yields an empty string, so this guard fails only if
            // the constructor did not run as shown.
            if (string.IsNullOrEmpty(_pluginDirPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "pluginfileHandler not initialized");
                data = null;
                return false;
            }

            var publicDir = Path.Combine(_pluginDirPath, "public");
            if (!_dirHelper.Exists(publicDir))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "public directory " + publicDir + " does not exist");
                data = null;
                return false;
            }

            // Path.Combine throws ArgumentNullException for a null fileName, so a null name raises
            // an exception instead of returning false.
            var filePath = Path.Combine(publicDir, fileName);
            if (!IsInsideDirectory(publicDir, filePath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " is not located in the public directory");
                data = null;
                return false;
            }

            if (!_fileHelper.Exists(filePath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " does not exist");
                data = null;
                return false;
            }

            var readResult = _fileHelper.ReadAllText(filePath);
            if (!readResult.Succeeded)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "failed to read from file " + fileName);
                data = null;
                return false;
            }

            data = readResult.Value;
            return true;
        }

        /// <summary>
        /// Write a file to the public data directory in the local
        /// file system.
        /// </summary>
        /// <param name="fileName">Filename of the file to write</param>
        /// <param name="data">Contents of the file to write</param>
        /// <param name="replace">Flag indicating if an existing should be silently repalced</param>
        /// <returns></returns>
        public bool WriteFile(string fileName, string data, bool replace)
        {
            if (string.IsNullOrEmpty(_pluginDirPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "pluginfileHandler not initialized");
                return false;
            }

            // Null and empty content are both rejected, so a zero-length file cannot be written
            // through this method.
            if (string.IsNullOrEmpty(data))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "no valid data");
                return false;
            }

            var publicDir = Path.Combine(_pluginDirPath, "public");
            // The write path creates the public directory on demand. ReadFile only reports it as
            // missing.
            if (!_dirHelper.Exists(publicDir) && !_dirHelper.CreateDirectory(publicDir))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "public directory " + publicDir + " could not be created");
                return false;
            }

            // Path.Combine returns fileName unchanged when it is rooted, such as "C:\x.txt". The
            // containment check below is what rejects absolute names and ".." escapes.
            var filePath = Path.Combine(publicDir, fileName);
            if (!IsInsideDirectory(publicDir, filePath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " is not located in the public directory");
                return false;
            }

            // When replace is set, the old file is deleted before the new one is written. A failed
            // write then leaves no file at this path.
            if (_fileHelper.Exists(filePath))
            {
                if (!replace)
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " does already exist");
                    return false;
                }
                else if (!_fileHelper.Delete(filePath))
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " could not be deleted");
                    return false;
                }
            }

            if (!_fileHelper.WriteAllText(filePath, data))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "failed to write to file " + fileName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read a private file from the local file system.
        /// </summary>
        /// <param name="fileName">Filename of the file to read</param>
        /// <param name="pluginName">Name of the plugin accessing the file</param>
        /// <param name="data">Content of the file if operation is successful, else null</param>
        /// <returns>A boolean value indicating if reading the file was successful.</returns>
        public bool ReadPrivateFile(string fileName, string pluginName, out string data)
        {
            if (string.IsNullOrEmpty(_pluginDirPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "pluginfileHandler not initialized");
                data = null;
                return false;
            }

            var privateDir = Path.Combine(_pluginDirPath, pluginName);
            // The plugin name is checked before any Exists call, so a name containing ".." or a
            // rooted path never reaches the file system.
            if (!IsInsideDirectory(_pluginDirPath, privateDir))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "private directory " + privateDir + " is not located in the plugin data directory");
                data = null;
                return false;
            }

            if (!_dirHelper.Exists(privateDir))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "private directory " + privateDir + " does not exist");
                data = null;
                return false;
            }

            var filePath = Path.Combine(privateDir, fileName);
            if (!IsInsideDirectory(privateDir, filePath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " is not located in the private directory");
                data = null;
                return false;
            }

            if (!_fileHelper.Exists(filePath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " does not exist");
                data = null;
                return false;
            }

            var readResult = _fileHelper.ReadAllText(filePath);
            if (!readResult.Succeeded)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "failed to read from file " + fileName);
                data = null;
                return false;
            }

            data = readResult.Value;
            return true;
        }

        /// <summary>
        /// Write a private file to the local file system.
        /// </summary>
        /// <param name="fileName">Filename of the file to write</param>
        /// <param name="data">Contents of the file to write</param>
        /// <param name="pluginName">Name of the plugin accessing the file</param>
        /// <param name="replace">Flag indicating if an existing should be silently repalced</param>
        /// <returns></returns>
        public bool WritePrivateFile(string fileName, string data, string pluginName, bool replace)
        {
            if (string.IsNullOrEmpty(_pluginDirPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "pluginfileHandler not initialized");
                return false;
            }

            // Null and empty content are both rejected, so a zero-length file cannot be written
            // through this method.
            if (string.IsNullOrEmpty(data))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "no valid data");
                return false;
            }

            var privateDir = Path.Combine(_pluginDirPath, pluginName);
            if (!IsInsideDirectory(_pluginDirPath, privateDir))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "private directory " + privateDir + " is not located in the plugin data directory");
                return false;
            }

            // The private directory is created on first write. ReadPrivateFile fails until
            // something has been written for this plugin.
            if (!_dirHelper.Exists(privateDir) && !_dirHelper.CreateDirectory(privateDir))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "private directory " + privateDir + " could not be created");
                return false;
            }

            var filePath = Path.Combine(privateDir, fileName);
            if (!IsInsideDirectory(privateDir, filePath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " is not located in the private directory");
                return false;
            }

            if (_fileHelper.Exists(filePath))
            {
                if (!replace)
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " does already exist");
                    return false;
                }
                else if (!_fileHelper.Delete(filePath))
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "file " + fileName + " could not be deleted");
                    return false;
                }
            }

            if (!_fileHelper.WriteAllText(filePath, data))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "failed to write to file " + fileName);
                return false;
            }
            return true;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Checks whether a path lies below the given base directory.
        /// </summary>
        /// <param name="baseDir">Base directory</param>
        /// <param name="path">Path to check</param>
        /// <returns>True if the path is located inside the base directory.</returns>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // The trailing separator keeps a sibling with a shared prefix from passing. For
            // example, with base "C:\ncu\data\public", the path "C:\ncu\data\publicX\a.txt" fails,
            // because the base becomes "C:\ncu\data\public\". GetFullPath resolves ".." segments
            // first, so "..\x.txt" resolves outside the base and fails too.
            var fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            // The base itself never passes, because its full form lacks the trailing separator. An
            // empty plugin name combines to the data directory itself and is rejected. The
            // comparison ignores case, so "PUBLIC\a.txt" and "public\a.txt" count as the same
            // location.
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Save the contents of the directory on the local file system into
        /// the VCP file of the project.
        /// </summary>
        /// <returns>A boolean value inidicating if the operation was succesful.</returns>
        private bool SaveDirectoryToVcp()
        {
            if (_projectService == null || _fileHelper == null || _dirHelper == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "not initialized");
                return false;
            }

            if (string.IsNullOrWhiteSpace(_pluginDirPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "path invalid");
                return false;
            }

            // Without the directory there is nothing to back up, and the existing project data is
            // left as it was.
            if (!Directory.Exists(_pluginDirPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Directory does not exist");
                return false;
            }

            byte[] vcpData = null;
            // The zip is written next to the data directory, not inside it, so CreateFromDirectory
            // does not pack its own output.
            using (var temp = new MWPluginTempfileHelper(_fileHelper, _dirHelper, VMxPathHelper.GetLocalUserNcuDirPath() + @"\compress.zip"))
            {
                if (!_zipHelper.CreateFromDirectory(_pluginDirPath, temp.FilePath))
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "create Directory failed");
                    return false;
                }

                var zipResult = temp.ReadTempFile();
                if (!zipResult.Succeeded)
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "reading temp file failed");
                    return false;
                }
                vcpData = zipResult.Value;
            }

            // The cast throws InvalidCastException if the project service does not implement
            // IVMxProjectServiceV1.
            return ((IVMxProjectServiceV1)_projectService).WritePluginData(vcpData);
        }

        /// <summary>
        /// Load the contents of the VCP fiel and extract it to the  
        /// data firctory on the local file systen.
        /// </summary>
        /// <returns>A boolean value inidicating if the operation was succesful.</returns>
        private bool LoadDirectoryFromVcp()
        {
            if (_projectService == null || _fileHelper == null || _dirHelper == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "not initialized");
                return false;
            }

            if (string.IsNullOrWhiteSpace(_pluginDirPath))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "path invalid");
                return false;
            }

            // The project data is read before the local directory is deleted. If the read fails,
            // the existing local files stay untouched.
            var result = ((IVMxProjectServiceV1)_projectService).ReadPluginData();
            if (!result.Succeeded)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "reading plugin data failed");
                return false;
            }

            // The directory is removed entirely, so files that are not in the archive do not
            // survive a recover.
            if (_dirHelper.Exists(_pluginDirPath) && !_dirHelper.Delete(_pluginDirPath, true))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "clean up failed");
                return false;
            }

            // The zip lives outside the data directory, so the extraction target can be recreated
            // from scratch.
            using (var temp = new MWPluginTempfileHelper(_fileHelper, _dirHelper, VMxPathHelper.GetLocalUserNcuDirPath() + @"\extract.zip"))
            {
                if (!temp.CreateTempFile(result.Value))
                {
                    VCTracer.Trace(SLBTraceLevelProvider.Err(), "creating a zipfile from data failed");
                    return false;
                }

                // Any files already extracted are not rolled back if the extraction fails part
                // way.
                return _zipHelper.ExtractToDirectory(temp.FilePath, _pluginDirPath);
            }
        }

        /// <summary>
        /// Event handler
        /// </summary>
        ///<param name="sender">Sender of the event</param>
        ///<param name="args">Argument of the event</param>
        public void OnVCEvent(object sender, IVMxEventArgsV1 args)
        {
            // Event types other than these three are ignored. A null args or a null Event throws.
            switch (args.Event.EventType)
            {
                case VMxEventTypeEnum.ProjectClosed:
                    OnProjectClosed();
                    break;
                case VMxEventTypeEnum.ProjectDataRecover:
                    OnProjectDataRecover();
                    break;
                case VMxEventTypeEnum.ProjectDataBackup:
                    OnProjectDataBackup();
                    break;
            }
        }

        /// <summary>
        /// Event handler method for event ProjectDataBackup.
        /// </summary>
        private void OnProjectDataBackup()
        {
            // A failure is only traced and not reported to the event sender.
            if (!SaveDirectoryToVcp())
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "saving directory contents to vcp failed");
            }
        }

        /// <summary>
        /// Event handler method for event ProjectDataRecover.
        /// </summary>
        private void OnProjectDataRecover()
        {
            // A failure is only traced. The local directory may already be deleted at that point.
            if (!LoadDirectoryFromVcp())
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "loading directory contents from vcp failed");
            }
        }

        /// <summary>
        /// Event handler method for event ProjectClosed.
        /// </summary>
        private void OnProjectClosed()
        {
            // The whole plugin data directory is deleted on close. Anything not written back by an
            // earlier backup event is lost.
            cleanup();
        }

        /// <summary>
        /// Cleanup routine that deleted the temporary directory including
        /// its content if still existing.
        /// </summary>
        private void cleanup()
        {
            // _pluginDirPath is kept after cleanup, so later writes recreate directories below the
            // same path.
            if (_dirHelper.Exists(_pluginDirPath) && !_dirHelper.Delete(_pluginDirPath, true))
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "clean up failed");
            }
        }
        #endregion     
    }
}
