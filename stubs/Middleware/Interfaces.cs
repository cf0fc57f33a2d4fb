// Stand-in for the VMx middleware's interfaces (Siemens.VirtualPlatform.Middleware.Interfaces
// and .Internal): the host's services as the plugin handler and the utilities call them.
using Siemens.VirtualPlatform.Middleware.Interfaces;
using System;

namespace Siemens.VirtualPlatform.Middleware.Interfaces
{
    public interface IVCResult<T>
    {
        bool Succeeded { get; }

        T Value { get; }
    }

    public enum VMxEventTypeEnum
    {
        ProjectClosed,
        ProjectStateChanged,
        BootFinished,
        BootStarted,
        ShutdownFinished,
        NckIpoCycleDone,
        PlcOb1CycleDone,
        NckShutdownStart,
        ShutdownStart,
        ProjectDataRecover,
        ProjectDataBackup
    }

    /// <summary>
    /// An event of the middleware: its type and its parameter.
    /// </summary>
    public class VMxEvent
    {
        public VMxEvent(VMxEventTypeEnum eventType, int lParam)
        {
            EventType = eventType;
            LParam = lParam;
        }

        public VMxEventTypeEnum EventType { get; private set; }

        public int LParam { get; private set; }
    }

    public interface IVMxEventArgsV1
    {
        VMxEvent Event { get; }
    }

    /// <summary>
    /// The project service as far as it keeps the plugin data of the project's VCP file.
    /// </summary>
    public interface IVMxProjectServiceV1
    {
        bool WritePluginData(byte[] pluginData);

        IVCResult<byte[]> ReadPluginData();
    }

    /// <summary>
    /// The OA data dictionary: elements by symbol name, each with its catalog name and value.
    /// </summary>
    public interface IVMxOADataDictionaryAccessServiceV1
    {
        IVCResult<string> ReadCatalogName(string symbolName);

        IVCResult<object> ReadValue(string symbolName);

        bool WriteValue(string symbolName, object value);
    }

    /// <summary>
    /// The OA command service: job lists and the jobs put into them.
    /// </summary>
    public interface IVMxOACommandServiceV1
    {
        bool CreateJobList(string jobListName, ulong byteSize);

        bool InsertJob(string jobListName, string symbolName);
    }
}

namespace Siemens.VirtualPlatform.Middleware.Interfaces.Internal
{
    public interface IMWPluginHandler
    {
        bool Initialize(IMWServiceProvider serviceProvider);

        void FindAndLoadPlugins();
    }

    public interface IMWServiceProvider
    {
        IMWEventService EventService { get; }

        IMWProjectService ProjectService { get; }

        IMWLicenseService LicenseService { get; }

        IVMxOADataDictionaryAccessServiceV1 DataDictionaryAccessService { get; }

        IVMxOACommandServiceV1 OACommandService { get; }
    }

    public interface IMWEventService
    {
        void RegisterForEvents(Action<object, IVMxEventArgsV1> eventHandler);

        void UnregisterForEvents(Action<object, IVMxEventArgsV1> eventHandler);
    }

    public interface IMWProjectService
    {
    }

    public interface IMWLicenseService
    {
        bool GrantPluginDeveloperLicense();

        bool GrantLicenseByKey(string licenseKey);

        void FreeLicenseByKey(string licenseKey);
    }
}
