/*
 * Two ways to write a trace entry at a given level: a finished message, or a composite format with
 * its arguments.
 */
namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// A plugin's trace.
    /// </summary>
    public interface IMWPluginTrace
    {
        void Trace(IMWPluginTraceLevel traceLevel, string traceMessage);

        void Text(IMWPluginTraceLevel traceLevel, string traceMessageFormat, params object[] traceMessageArgs);
    }
}
