namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// A plugin's access to its public and private files.
    /// </summary>
    public interface IMWPluginFilesystemAccess
    {
        bool SaveFile(string fileName, string data, bool replace, bool isPrivate);

        bool LoadFile(string fileName, out string data, bool isPrivate);
    }
}
