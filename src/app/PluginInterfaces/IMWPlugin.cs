namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// A middleware plugin: exported with MEF and initialized by the plugin handler.
    /// </summary>
    public interface IMWPlugin
    {
        void Initialize();
    }
}
