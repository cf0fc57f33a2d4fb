/*
 * Each method makes a trace level; when fileName and lineNumber are left out, the compiler fills
 * them with the calling source file and line, so Err() records where it was called.
 */
using System.Runtime.CompilerServices;

namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// Makes the trace levels of a plugin's trace, with the caller's file and line.
    /// </summary>
    public interface IMWPluginTraceLevelProvider
    {
        /// <summary>
        /// Passing these arguments explicitly replaces the caller information, which lets a helper
        /// forward its own caller's file and line.
        /// </summary>
        IMWPluginTraceLevel ExpErr([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0);

        IMWPluginTraceLevel CyclSucc([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0);

        IMWPluginTraceLevel Misc([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0);

        IMWPluginTraceLevel Inf([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0);

        IMWPluginTraceLevel Wrn([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0);

        IMWPluginTraceLevel Err([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0);
    }
}
