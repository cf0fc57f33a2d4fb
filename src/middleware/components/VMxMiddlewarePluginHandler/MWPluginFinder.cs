/*
 * Finds plugin assemblies, where each immediate subdirectory of the plugins directory must hold an
 * assembly named after that subdirectory. FindAndGetValidMiddlewarePlugins lists the
 * subdirectories and derives each expected path through ConvertPluginDirectoryToAssemblyPath. It
 * keeps only the paths that exist as files. For example, subdirectory "plugins\Foo" yields
 * "Foo.dll" combined with "plugins\Foo". All file system access goes through the directory, file
 * and path helpers passed to the constructor.
 */
using Siemens.SAF.Utilities.Interfaces;
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualPlatform.Middleware.Interfaces;
using System;
using System.Collections.Generic;

using static Siemens.SAF.Libraries.Infrastructure.BTrace.SLBTraceLevelProvider;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    internal class MWPluginFinder
    {
        private readonly ISUDirectory _suDirectory;
        private readonly ISUFile _suFile;
        private readonly ISUPath _suPath;

        internal MWPluginFinder(ISUDirectory suDirectory, ISUFile suFile, ISUPath suPath)
        {
            _suDirectory = suDirectory;
            _suFile = suFile;
            _suPath = suPath;
        }

        /// <summary>
        /// Returns the default-constructed result if a helper is missing, the listing fails or any
        /// path cannot be built. Otherwise it returns a successful result holding the existing
        /// assembly paths, which may be an empty list.
        /// </summary>
        internal IVCResult<List<string>> FindAndGetValidMiddlewarePlugins()
        {
            IVCResult<List<String>> result = new VCResult<List<String>>();
            // The path helper is not checked here. ConvertPluginDirectoryToAssemblyPath checks it
            // on each call.
            if (_suDirectory == null || _suFile == null)
            {
                VCTracer.Trace(Err(), "Invalid initialization");
                return result;
            }

            ISUResult<String[]> directoryResult = _suDirectory.GetDirectories(MWPluginDefines.PluginDirectoryName, "*", System.IO.SearchOption.TopDirectoryOnly);
            if (!directoryResult.Succeeded)
            {
                VCTracer.Trace(Err(), "Could not get plugin directories");
                return result;
            }

            List<String> pluginAssemblyPathList = new List<string>();
            // An empty plugins directory is not an error: the caller gets success with an empty
            // list.
            if (directoryResult.Value.Length == 0)
            {
                VCTracer.Trace(T1(), "No plugins found");
                return new VCResult<List<string>>(pluginAssemblyPathList, true);
            }

            foreach (string pluginDirectory in directoryResult.Value)
            {
                IVCResult<String> pluginAssemblyPathResult = ConvertPluginDirectoryToAssemblyPath(pluginDirectory);
                if (!pluginAssemblyPathResult.Succeeded)
                {
                    VCTracer.Text(Err(), "Getting plugin assembly path for {0} failed", pluginDirectory);
                    // One conversion failure aborts the whole scan and drops the paths collected
                    // so far. A missing assembly file, by contrast, only skips that directory.
                    return result;
                }

                if (!_suFile.Exists(pluginAssemblyPathResult.Value))
                {
                    VCTracer.Text(Err(), "{0} does not contain a valid plugin assembly", pluginDirectory);
                    continue;
                }

                VCTracer.Text(T1(), "Valid plugin found: {0}", pluginAssemblyPathResult.Value);
                pluginAssemblyPathList.Add(pluginAssemblyPathResult.Value);
            }

            return new VCResult<List<string>>(pluginAssemblyPathList, true);
        }

        private IVCResult<String> ConvertPluginDirectoryToAssemblyPath(String pluginDirectory)
        {
            IVCResult<String> result = new VCResult<String>();
            if (_suPath == null)
            {
                VCTracer.Trace(Err(), "Invalid initialization");
                return result;
            }
            // The last segment of the directory path serves as the assembly's base name, so the
            // directory name and the file name must match.
            ISUResult<String> pluginFileNameWithoutExtension = _suPath.GetFileName(pluginDirectory);
            if (!pluginFileNameWithoutExtension.Succeeded)
            {
                VCTracer.Trace(Err(), "Could not get expected plugin assembly name");
                return result;
            }

            String pluginFileName = pluginFileNameWithoutExtension.Value + MWPluginDefines.PluginAssemblyExtension;
            ISUResult<String> pluginPathResult = _suPath.Combine(pluginDirectory, pluginFileName);
            if (!pluginPathResult.Succeeded)
            {
                VCTracer.Trace(Err(), "Could not combine plugin assembly path");
                return result;
            }
            return new VCResult<String>(pluginPathResult.Value, true);
        }
    }
}
