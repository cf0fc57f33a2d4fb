// Stand-in for Siemens' virtual commissioning OA station (Siemens.VirtualCommisioning.Utilities):
// element access through the middleware's OA data dictionary and command services.
using Siemens.VirtualCommisioning.Utilities.Interfaces;
using Siemens.VirtualPlatform.Middleware.Interfaces;

namespace Siemens.VirtualCommisioning.Utilities.Interfaces
{
    public interface IVMxIOOAElementIdentity
    {
        string SymbolName { get; }

        string CatalogName { get; }
    }

    /// <summary>
    /// What an OA station works with: the two middleware services and its job list.
    /// </summary>
    public interface IVMxIOOAStationDataProvider
    {
        IVMxOADataDictionaryAccessServiceV1 DataDictionaryAccessService { get; }

        IVMxOACommandServiceV1 OACommandService { get; }

        string JobListName { get; }

        ulong JobListByteSize { get; }
    }
}

namespace Siemens.VirtualCommisioning.Utilities
{
    /// <summary>
    /// Reads and writes data dictionary elements and puts jobs into the station's job list.
    /// </summary>
    public class VMxIOOAStation
    {
        private readonly IVMxIOOAStationDataProvider _dataProvider;

        public VMxIOOAStation(IVMxIOOAStationDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        private IVMxOADataDictionaryAccessServiceV1 Dictionary
        {
            get { return _dataProvider.DataDictionaryAccessService; }
        }

        /// <summary>
        /// Creates the station's job list.
        /// </summary>
        public bool Initialize()
        {
            return (_dataProvider?.DataDictionaryAccessService != null) && (_dataProvider.OACommandService != null)
                && _dataProvider.OACommandService.CreateJobList(_dataProvider.JobListName, _dataProvider.JobListByteSize);
        }

        public IVCResult<IVMxIOOAElementIdentity> ReadIdentity(string symbolName)
        {
            IVCResult<string> catalogName = Dictionary.ReadCatalogName(symbolName);
            if (!catalogName.Succeeded)
            {
                return new VCResult<IVMxIOOAElementIdentity>();
            }
            return new VCResult<IVMxIOOAElementIdentity>(new ElementIdentity(symbolName, catalogName.Value), true);
        }

        public IVCResult<T> GetValue<T>(IVMxIOOAElementIdentity identity)
        {
            return Read<T>(identity);
        }

        public IVCResult<T[]> GetArrayValue<T>(IVMxIOOAElementIdentity identity)
        {
            return Read<T[]>(identity);
        }

        public IVCResult<string[]> GetStringArray(IVMxIOOAElementIdentity identity)
        {
            return Read<string[]>(identity);
        }

        public bool SetValue<T>(IVMxIOOAElementIdentity identity, T value)
        {
            return Dictionary.WriteValue(identity.SymbolName, value);
        }

        public bool SetArrayValue<T>(IVMxIOOAElementIdentity identity, object value)
        {
            return (value is T[]) && Dictionary.WriteValue(identity.SymbolName, value);
        }

        /// <summary>
        /// Puts a job for the element into the station's job list.
        /// </summary>
        public bool InsertJob(IVMxIOOAElementIdentity identity)
        {
            return _dataProvider.OACommandService.InsertJob(_dataProvider.JobListName, identity.SymbolName);
        }

        /// <summary>
        /// The element's value as the asked type; a value of another type is a failure.
        /// </summary>
        private IVCResult<T> Read<T>(IVMxIOOAElementIdentity identity)
        {
            IVCResult<object> value = Dictionary.ReadValue(identity.SymbolName);
            if (value.Succeeded && (value.Value is T typedValue))
            {
                return new VCResult<T>(typedValue, true);
            }
            return new VCResult<T>();
        }

        private class ElementIdentity : IVMxIOOAElementIdentity
        {
            internal ElementIdentity(string symbolName, string catalogName)
            {
                SymbolName = symbolName;
                CatalogName = catalogName;
            }

            public string SymbolName { get; private set; }

            public string CatalogName { get; private set; }
        }
    }
}
