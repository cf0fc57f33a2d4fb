/*
 * Static helper that writes trace output under a label named after the assembly. The static
 * constructor creates that label before any member runs, and each method passes its arguments to
 * SLBTraceTool.
 */
using Siemens.SAF.Libraries.Infrastructure.BTrace;
using System.Reflection;

namespace Siemens.VirtualCommisioning.Utilities
{
    internal static class VCTracer
    {
        internal static readonly string ASSEMBLYLABELNAME = Assembly.GetCallingAssembly().GetName().Name;

        static VCTracer()
        {
            SLBTraceTool.CreateBTraceLabel(ASSEMBLYLABELNAME, SLBTraceLimitEnum.LIMIT_NO_RECURSIONS_SUB_CALLS);
        }

        /// <summary>
        /// Trace accepts only int arguments, while TraceX and Text accept any objects.
        /// </summary>
        internal static void Trace(SLBTraceLevelProvider lvl, string fmt, params int[] args)
        {
            SLBTraceTool.Trace(ASSEMBLYLABELNAME, lvl, fmt, args);
        }

        internal static void TraceX(SLBTraceLevelProvider lvl, string fmt, params object[] args)
        {
            SLBTraceTool.TraceX(ASSEMBLYLABELNAME, lvl, fmt, args);
        }

        internal static void Text(SLBTraceLevelProvider lvl, string fmt, params object[] args)
        {
            SLBTraceTool.Text(ASSEMBLYLABELNAME, lvl, fmt, args);
        }
    }
}
