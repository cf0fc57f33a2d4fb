using Siemens.VirtualCommisioning.Utilities.Interfaces;
using Siemens.VirtualPlatform.Middleware.Interfaces;
using Siemens.VirtualPlatform.Middleware.PluginInterfaces;
using System;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    internal class MWPluginEventDispatcher : IMWPluginEventDispatcher, IVCEventListener
    {
        /// <summary>
        /// Raised when a project has been opened. 
        /// </summary>
        public event EventHandler ProjectOpened;
        /// <summary>
        /// Raised when a project has been closed.
        /// </summary>
        public event EventHandler ProjectClosed;
        /// <summary>
        /// Raised when an IPO cycle has finished.  
        /// </summary>
        public event EventHandler NckIpoEvent;
        /// <summary>
        /// Raised when an OB 1 cycle has finished. 
        /// </summary>
        public event EventHandler PlcOb1Event;
        /// <summary>
        /// Raised when the NCK is shutting down. 
        /// </summary>
        public event EventHandler NCKShutdownStart;
        /// <summary>
        /// Raised when the middleware has finished its shutdown.
        /// </summary>
        public event EventHandler ShutdownFinished;
        /// <summary>
        /// Raised when the shutdown has started.
        /// </summary>
        public event EventHandler ShutdownStart;
        /// <summary>
        /// Raised when the boot process of the middleware has finished.
        /// </summary>
        public event EventHandler BootFinished;
        /// <summary>
        /// Raised when the boot process of the middleware has started.
        /// </summary>
        public event EventHandler BootStarted;

        internal MWPluginEventDispatcher()
        {

        }

        public void OnVCEvent(object sender, IVMxEventArgsV1 args)
        {
            switch (args.Event.EventType)
            {
                case VMxEventTypeEnum.ProjectClosed:
                    {
                        this.OnProjectClosed();
                        break;
                    }
                case VMxEventTypeEnum.ProjectStateChanged:
                    {
                        if (0x00000005 == args.Event.LParam)
                        {
                            this.OnProjectOpened();
                        }

                        break;
                    }
                case VMxEventTypeEnum.BootFinished:
                    {
                        OnBootFinished();
                        break;
                    }
                case VMxEventTypeEnum.BootStarted:
                    {
                        OnBootStart();
                        break;
                    }
                case VMxEventTypeEnum.ShutdownFinished:
                    {
                        this.OnShutdownFinished();
                        break;
                    }
                case VMxEventTypeEnum.NckIpoCycleDone:
                    {
                        this.OnIPOCycleDone();
                        break;
                    }
                case VMxEventTypeEnum.PlcOb1CycleDone:
                    {
                        this.OnOB1CycleDone();
                        break;
                    }
                case VMxEventTypeEnum.NckShutdownStart:
                    {
                        this.OnNCKShutdownStart();
                        break;
                    }
                case VMxEventTypeEnum.ShutdownStart:
                    {
                        this.OnShutdownStart();
                        break;
                    }
            }
        }

        /// <summary>
        /// API handler for boot start event.
        /// </summary>
        private void OnBootStart()
        {
            EventHandler handler = BootStarted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for project opened event.
        /// </summary>
        private void OnProjectOpened()
        {
            EventHandler handler = ProjectOpened;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for project closed event.
        /// </summary>
        private void OnProjectClosed()
        {
            EventHandler handler = ProjectClosed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for on ipo cycle done event.
        /// </summary>
        private void OnIPOCycleDone()
        {
            EventHandler handler = NckIpoEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for OB1 cycle finished event.
        /// </summary>
        private void OnOB1CycleDone()
        {
            EventHandler handler = PlcOb1Event;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for NCK shut down start event.
        /// </summary>
        private void OnNCKShutdownStart()
        {
            EventHandler handler = NCKShutdownStart;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for shut down finished event.
        /// </summary>
        private void OnShutdownFinished()
        {
            EventHandler handler = ShutdownFinished;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for shut down start event.
        /// </summary>
        private void OnShutdownStart()
        {
            EventHandler handler = ShutdownStart;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// API handler for boot finished event.
        /// </summary>
        private void OnBootFinished()
        {
            EventHandler handler = BootFinished;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

}
