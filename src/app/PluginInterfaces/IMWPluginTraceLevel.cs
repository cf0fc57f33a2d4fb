namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// A trace level with the file and line that it was made at.
    /// </summary>
    public interface IMWPluginTraceLevel
    {
        MWPluginTraceLevelEnum TraceLevel { get; }

        string FileName { get; }

        int LineNumber { get; }
    }
}
