// The host's part of the VMx middleware, and no more: creates the stand-in services and the
// plugin handler, initializes it, finds and loads the plugins under plugins/<Name>/<Name>.dll
// of the current folder, raises each event named on the command line (EVENT or EVENT:LPARAM)
// in order, and disposes the handler.
using Siemens.VirtualPlatform.Middleware.Interfaces;
using Siemens.VirtualPlatform.Middleware.PluginHandler;
using Siemens.VirtualPlatform.Middleware.Services;
using System;

namespace Siemens.VirtualPlatform.Middleware.Example
{
    internal static class Program
    {
        /// <summary>
        /// The environment variable that names the project's plugin data file.
        /// </summary>
        private const string ProjectFileVariable = "VMX_PROJECT_FILE";

        private static int Main(string[] args)
        {
            string projectFilePath = Environment.GetEnvironmentVariable(ProjectFileVariable) ?? "project.vcp";
            var eventService = new MWEventService();
            var serviceProvider = new MWServiceProvider(eventService, new MWProjectService(projectFilePath), new MWLicenseService(),
                                                        new VMxOADataDictionaryAccessService(), new VMxOACommandService());

            using (var pluginHandler = new MWPluginHandler())
            {
                if (!pluginHandler.Initialize(serviceProvider))
                {
                    return 1;
                }
                pluginHandler.FindAndLoadPlugins();

                foreach (string arg in args)
                {
                    string[] parts = arg.Split(':');
                    VMxEventTypeEnum eventType;
                    int lParam = 0;
                    if (!Enum.TryParse(parts[0], out eventType) || (parts.Length > 1 && !int.TryParse(parts[1], out lParam)))
                    {
                        Console.Error.WriteLine("Unknown event {0}: use EVENT or EVENT:LPARAM with a name of VMxEventTypeEnum", arg);
                        return 2;
                    }
                    Console.Error.WriteLine("Raising {0} ({1})", eventType, lParam);
                    eventService.RaiseEvent(eventType, lParam);
                }
            }
            return 0;
        }
    }
}
