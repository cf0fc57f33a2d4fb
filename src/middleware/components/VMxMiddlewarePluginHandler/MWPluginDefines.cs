/*
 * Constants for the plugin handler: file and directory names, a byte size and a list of accepted
 * identifier strings, all fixed at compile time.
 */
using System;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    internal static class MWPluginDefines
    {
        /// <summary>
        /// Appended to a plugin subdirectory's own name to build the file name of the assembly
        /// expected inside it.
        /// </summary>
        internal const String PluginAssemblyExtension = ".dll";
        /// <summary>
        /// MWPluginFinder lists only the immediate subdirectories of this relative directory, and
        /// treats each one as a single plugin.
        /// </summary>
        internal const String PluginDirectoryName = "plugins";
        internal const String PluginRootDirectoryName = "data";
        internal const String PluginPublicDirectoryName = "public";
        internal const String PLCCatalogeName = "PLCSimAdv";
        internal const uint OAJobListByteSize = 4096;
        internal static readonly string[] AcceptedPluginSubjectKeyIdentifiers = new[] {
                                                                                       "5ff20183127808e50a22cd8bc3cc8aa361d7d027",
                                                                                       };
    }
}
