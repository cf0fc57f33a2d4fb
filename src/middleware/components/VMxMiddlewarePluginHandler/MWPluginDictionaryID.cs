/*
 * Wraps an element identity so that plugins see only its symbol name through
 * IMWPluginDictionaryID, while the handler keeps the full identity internally.
 */
using Siemens.VirtualCommisioning.Utilities.Interfaces;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    internal class MWPluginDictionaryID : IMWPluginDictionaryID
    {

        internal MWPluginDictionaryID(IVMxIOOAElementIdentity oaElementIdentity)
        {
            OAElementIdentity = oaElementIdentity;
        }
        public string SymbolName
        {
            get
            {
                // Returns null instead of throwing when the wrapper was built with a null
                // identity.
                return OAElementIdentity?.SymbolName;
            }
        }

        internal IVMxIOOAElementIdentity OAElementIdentity { get; private set; }

    }
}
