namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// The identity of a data dictionary element.
    /// </summary>
    public interface IMWPluginDictionaryID
    {
        /// <summary>
        /// The symbol name by which the data dictionary finds the element.
        /// </summary>
        string SymbolName { get; }
    }
}
