/*
 * Forwards plugin trace calls to the BTrace tool under a label of its own, turning the plugin's
 * trace-level object into a BTrace level provider that carries the caller's file name and line
 * number. Trace and Text share one conversion and drop the message when it yields null. Conversion
 * errors are reported under the VCTracer assembly label instead.
 */
using Siemens.SAF.Libraries.Infrastructure.BTrace;
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    internal class MWPluginTrace : IMWPluginTrace
    {
        /// <summary>
        /// Every message from this instance is written under this label.
        /// </summary>
        private readonly string _traceLabelName;

        internal MWPluginTrace(string traceLabelName)
        {
            _traceLabelName = traceLabelName;
            // The label is registered here, so it exists before the first Trace or Text call.
            SLBTraceTool.CreateBTraceLabel(_traceLabelName, SLBTraceLimitEnum.LIMIT_NO_RECURSIONS);
        }

        public void Trace(IMWPluginTraceLevel traceLevel, string traceMessage)
        {
            var bTraceProvider = ConvertPluginTraceLevelToBTraceProvider(traceLevel);
            // Null means an invalid or unknown level; the message is discarded, and the conversion
            // has already logged why.
            if (bTraceProvider == null)
            {
                return;
            }
            SLBTraceTool.Trace(_traceLabelName, bTraceProvider, traceMessage);
        }

        /// <summary>
        /// Unlike Trace, this takes a format string and arguments rather than a finished message.
        /// </summary>
        public void Text(IMWPluginTraceLevel traceLevel, string traceMessageFormat, params object[] traceMessageArgs)
        {
            var bTraceProvider = ConvertPluginTraceLevelToBTraceProvider(traceLevel);
            if (bTraceProvider == null)
            {
                return;
            }
            SLBTraceTool.Text(_traceLabelName, bTraceProvider, traceMessageFormat, traceMessageArgs);
        }

        /// <summary>
        /// Maps each of the six enum values to the BTrace factory of the same level, passing along
        /// the source position; returns null for a null argument or an unrecognised value.
        /// </summary>
        private SLBTraceLevelProvider ConvertPluginTraceLevelToBTraceProvider(IMWPluginTraceLevel traceLevel)
        {
            if(traceLevel == null)
            {
                // Logged under the assembly label, because without a valid level nothing can be
                // written under the plugin label.
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "Invalid parameter");
                return null;
            }

            SLBTraceLevelProvider bTraceLevelProvider = null;
            switch (traceLevel.TraceLevel)
            {
                case MWPluginTraceLevelEnum.T1:
                    bTraceLevelProvider = SLBTraceLevelProvider.T1(traceLevel.FileName, traceLevel.LineNumber);
                    break;
                case MWPluginTraceLevelEnum.T2:
                    bTraceLevelProvider = SLBTraceLevelProvider.T2(traceLevel.FileName, traceLevel.LineNumber);
                    break;
                case MWPluginTraceLevelEnum.T3:
                    bTraceLevelProvider = SLBTraceLevelProvider.T3(traceLevel.FileName, traceLevel.LineNumber);
                    break;
                case MWPluginTraceLevelEnum.Info:
                    bTraceLevelProvider = SLBTraceLevelProvider.Inf(traceLevel.FileName, traceLevel.LineNumber);
                    break;
                case MWPluginTraceLevelEnum.Warning:
                    bTraceLevelProvider = SLBTraceLevelProvider.Wrn(traceLevel.FileName, traceLevel.LineNumber);
                    break;
                case MWPluginTraceLevelEnum.Error:
                    bTraceLevelProvider = SLBTraceLevelProvider.Err(traceLevel.FileName, traceLevel.LineNumber);
                    break;
                default:
                    // A value outside the six cases, such as an integer cast to the enum, leaves
                    // the provider null.
                    VCTracer.Text(SLBTraceLevelProvider.Err(), "Unknown plugin trace level: {0}", traceLevel.TraceLevel.ToString());
                    break;
            }

            return bTraceLevelProvider;
        }
    }
}
