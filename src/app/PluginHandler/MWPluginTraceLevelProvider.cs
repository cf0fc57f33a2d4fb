/*
 * Creates trace-level values for plugins. Each factory method on the provider returns a new
 * MWPluginTraceLevel that pairs one enum level with the caller's source file and line. When the
 * caller leaves those arguments out, the compiler fills them in through CallerFilePath and
 * CallerLineNumber.
 */
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using System.Runtime.CompilerServices;

namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    internal class MWPluginTraceLevelProvider : IMWPluginTraceLevelProvider
    {
        /// <summary>
        /// A helper that wraps these methods must pass its own caller info through explicitly.
        /// Otherwise the helper's file and line are recorded instead of its caller's.
        /// </summary>
        public IMWPluginTraceLevel ExpErr([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new MWPluginTraceLevel(MWPluginTraceLevelEnum.ExpErr, fileName, lineNumber);
        }

        public IMWPluginTraceLevel CyclSucc([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new MWPluginTraceLevel(MWPluginTraceLevelEnum.CyclSucc, fileName, lineNumber);
        }

        public IMWPluginTraceLevel Misc([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new MWPluginTraceLevel(MWPluginTraceLevelEnum.Misc, fileName, lineNumber);
        }

        public IMWPluginTraceLevel Inf([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new MWPluginTraceLevel(MWPluginTraceLevelEnum.Inf, fileName, lineNumber);
        }

        public IMWPluginTraceLevel Wrn([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new MWPluginTraceLevel(MWPluginTraceLevelEnum.Wrn, fileName, lineNumber);
        }

        public IMWPluginTraceLevel Err([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new MWPluginTraceLevel(MWPluginTraceLevelEnum.Err, fileName, lineNumber);
        }
    }

    internal class MWPluginTraceLevel : IMWPluginTraceLevel
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly can get instances only
        /// through the provider.
        /// </summary>
        internal MWPluginTraceLevel(MWPluginTraceLevelEnum traceLevel, string fileName, int lineNumber)
        {
            TraceLevel = traceLevel;
            FileName = fileName;
            LineNumber = lineNumber;
        }
        /// <summary>
        /// The private setters are assigned only in the constructor, so an instance keeps its
        /// values once created.
        /// </summary>
        public MWPluginTraceLevelEnum TraceLevel { get; private set; }

        public string FileName { get; private set; }

        public int LineNumber { get; private set; }
    }
}
