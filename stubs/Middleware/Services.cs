// Stand-ins for the VMx middleware's services, the host of the plugin handler: plain
// services that let the handler run; the licence service always refuses.
using Siemens.VirtualCommisioning.Utilities;
using Siemens.VirtualPlatform.Middleware.Interfaces;
using Siemens.VirtualPlatform.Middleware.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.VirtualPlatform.Middleware.Services
{
    /// <summary>
    /// Holds the middleware's services.
    /// </summary>
    public class MWServiceProvider : IMWServiceProvider
    {
        public MWServiceProvider(IMWEventService eventService,
                                 IMWProjectService projectService,
                                 IMWLicenseService licenseService,
                                 IVMxOADataDictionaryAccessServiceV1 dataDictionaryAccessService,
                                 IVMxOACommandServiceV1 oaCommandService)
        {
            EventService = eventService;
            ProjectService = projectService;
            LicenseService = licenseService;
            DataDictionaryAccessService = dataDictionaryAccessService;
            OACommandService = oaCommandService;
        }

        public IMWEventService EventService { get; private set; }

        public IMWProjectService ProjectService { get; private set; }

        public IMWLicenseService LicenseService { get; private set; }

        public IVMxOADataDictionaryAccessServiceV1 DataDictionaryAccessService { get; private set; }

        public IVMxOACommandServiceV1 OACommandService { get; private set; }
    }

    /// <summary>
    /// Keeps the registered handlers and raises each event to all of them.
    /// </summary>
    public class MWEventService : IMWEventService
    {
        private readonly List<Action<object, IVMxEventArgsV1>> _eventHandlers = new List<Action<object, IVMxEventArgsV1>>();

        public void RegisterForEvents(Action<object, IVMxEventArgsV1> eventHandler)
        {
            _eventHandlers.Add(eventHandler);
        }

        public void UnregisterForEvents(Action<object, IVMxEventArgsV1> eventHandler)
        {
            _eventHandlers.Remove(eventHandler);
        }

        public void RaiseEvent(VMxEventTypeEnum eventType, int lParam)
        {
            var args = new VMxEventArgs(new VMxEvent(eventType, lParam));
            foreach (Action<object, IVMxEventArgsV1> eventHandler in _eventHandlers.ToArray())
            {
                eventHandler(this, args);
            }
        }

        private class VMxEventArgs : IVMxEventArgsV1
        {
            internal VMxEventArgs(VMxEvent vmxEvent)
            {
                Event = vmxEvent;
            }

            public VMxEvent Event { get; private set; }
        }
    }

    /// <summary>
    /// Keeps the project's plugin data in a file.
    /// </summary>
    public class MWProjectService : IMWProjectService, IVMxProjectServiceV1
    {
        private readonly string _pluginDataFilePath;

        public MWProjectService(string pluginDataFilePath)
        {
            _pluginDataFilePath = pluginDataFilePath;
        }

        public bool WritePluginData(byte[] pluginData)
        {
            try
            {
                File.WriteAllBytes(_pluginDataFilePath, pluginData);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IVCResult<byte[]> ReadPluginData()
        {
            try
            {
                return new VCResult<byte[]>(File.ReadAllBytes(_pluginDataFilePath), true);
            }
            catch (Exception)
            {
                return new VCResult<byte[]>();
            }
        }
    }

    /// <summary>
    /// The licence server is not here: every licence is refused.
    /// </summary>
    public class MWLicenseService : IMWLicenseService
    {
        public bool GrantPluginDeveloperLicense()
        {
            return false;
        }

        public bool GrantLicenseByKey(string licenseKey)
        {
            return false;
        }

        public void FreeLicenseByKey(string licenseKey)
        {
        }
    }

    /// <summary>
    /// A data dictionary of named elements that the host fills; a value keeps its element's type.
    /// </summary>
    public class VMxOADataDictionaryAccessService : IVMxOADataDictionaryAccessServiceV1
    {
        private readonly Dictionary<string, KeyValuePair<string, object>> _elements = new Dictionary<string, KeyValuePair<string, object>>();

        public void AddElement(string symbolName, string catalogName, object value)
        {
            _elements[symbolName] = new KeyValuePair<string, object>(catalogName, value);
        }

        public IVCResult<string> ReadCatalogName(string symbolName)
        {
            KeyValuePair<string, object> element;
            return (symbolName != null) && _elements.TryGetValue(symbolName, out element) ? new VCResult<string>(element.Key, true) : new VCResult<string>();
        }

        public IVCResult<object> ReadValue(string symbolName)
        {
            KeyValuePair<string, object> element;
            return (symbolName != null) && _elements.TryGetValue(symbolName, out element) ? new VCResult<object>(element.Value, true) : new VCResult<object>();
        }

        public bool WriteValue(string symbolName, object value)
        {
            KeyValuePair<string, object> element;
            if ((symbolName == null) || !_elements.TryGetValue(symbolName, out element) || (value?.GetType() != element.Value?.GetType()))
            {
                return false;
            }
            _elements[symbolName] = new KeyValuePair<string, object>(element.Key, value);
            return true;
        }
    }

    /// <summary>
    /// Keeps job lists and the jobs, each an element's symbol name, put into them.
    /// </summary>
    public class VMxOACommandService : IVMxOACommandServiceV1
    {
        private readonly Dictionary<string, List<string>> _jobLists = new Dictionary<string, List<string>>();

        public IReadOnlyDictionary<string, List<string>> JobLists
        {
            get { return _jobLists; }
        }

        public bool CreateJobList(string jobListName, ulong byteSize)
        {
            if (string.IsNullOrEmpty(jobListName) || (byteSize == 0))
            {
                return false;
            }
            _jobLists[jobListName] = new List<string>();
            return true;
        }

        public bool InsertJob(string jobListName, string symbolName)
        {
            List<string> jobs;
            if ((jobListName == null) || !_jobLists.TryGetValue(jobListName, out jobs))
            {
                return false;
            }
            jobs.Add(symbolName);
            return true;
        }
    }
}
