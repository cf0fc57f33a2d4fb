namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// The levels of a plugin's trace; the provider's names are aliases of the same levels.
    /// </summary>
    public enum MWPluginTraceLevelEnum
    {
        T1,
        T2,
        T3,
        Info,
        Warning,
        Error,
        ExpErr = T1,
        CyclSucc = T2,
        Misc = T3,
        Inf = Info,
        Wrn = Warning,
        Err = Error
    }
}
