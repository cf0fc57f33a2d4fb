/*
 * Lists the nine middleware events a plugin can subscribe to, each a plain EventHandler, so
 * handlers get only a sender and an argument typed as EventArgs.
 */
using System;

namespace Siemens.VirtualPlatform.Middleware.PluginInterfaces
{
    /// <summary>
    /// The middleware's events as a plugin receives them.
    /// </summary>
    public interface IMWPluginEventDispatcher
    {
        event EventHandler ProjectOpened;

        event EventHandler ProjectClosed;

        event EventHandler NckIpoEvent;

        event EventHandler PlcOb1Event;

        event EventHandler NCKShutdownStart;

        event EventHandler ShutdownFinished;

        event EventHandler ShutdownStart;

        event EventHandler BootFinished;

        event EventHandler BootStarted;
    }
}
