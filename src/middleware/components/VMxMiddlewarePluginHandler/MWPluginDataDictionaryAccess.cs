/*
 * Exposes plugin-facing dictionary read and write calls by passing them through to a
 * VMxIOOAStation, which the constructor creates with this object as its data provider. This object
 * also carries the dictionary access service, the command service, the job list name and the job
 * list byte size as properties. GetDictionaryID resolves an element name into an
 * MWPluginDictionaryID, and the read and write methods accept only that concrete type back. Every
 * operation reports failure as false with a trace, and resets any out value to a default. Writes
 * first set the value on the station and then insert a job for the element: array writes always do
 * this, scalar writes only for the catalog named by MWPluginDefines.PLCCatalogeName.
 */
using Siemens.VirtualCommisioning.Utilities;

using static Siemens.SAF.Libraries.Infrastructure.BTrace.SLBTraceLevelProvider;
using VM = Siemens.VirtualCommisioning.Utilities;
using VPMIF = Siemens.VirtualPlatform.Middleware.Interfaces;
using VPMPIF = Siemens.VirtualPlatform.Middleware.PluginInterfaces;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    internal class MWPluginDataDictionaryAccess : VPMPIF.IMWPluginDataDictionaryAccess, VM.Interfaces.IVMxIOOAStationDataProvider
    {
        /// <summary>
        /// Assigned once in the constructor and readonly afterwards; every public entry point still
        /// checks it for null before use.
        /// </summary>
        private readonly VM.VMxIOOAStation _oaStation;
        private string _joblistName;
        internal MWPluginDataDictionaryAccess(string jobListName,
            VPMIF.IVMxOADataDictionaryAccessServiceV1 dataDictionaryAccessService,
            VPMIF.IVMxOACommandServiceV1 oaCommandService)
        {
            _joblistName = jobListName;
            DataDictionaryAccessService = dataDictionaryAccessService;
            OACommandService = oaCommandService;
            // Runs after the property assignments, so the instance handed to the station already
            // carries both services and the job list name.
            _oaStation = new VM.VMxIOOAStation(this);
        }

        /// <summary>
        /// Returns false with an error trace when the station is missing or its own Initialize
        /// fails; only a successful run traces the job list name at level T3.
        /// </summary>
        internal bool Initialize()
        {
            if (_oaStation == null)
            {
                VCTracer.Trace(Err(), "Invalid initialization");
                return false;
            }
            if (!_oaStation.Initialize())
            {
                VCTracer.Trace(Err(), "Initializing oa station for plugin access failed");
                return false;
            }

            VCTracer.Text(T3(), "Plugin access successfully initialized for {0}", this.JobListName);
            return true;
        }

        /// <summary>
        /// dictionaryId stays null on every failure path; on success it wraps the identity returned
        /// by ReadIdentity.
        /// </summary>
        public bool GetDictionaryID(string dictionaryElement, out VPMPIF.IMWPluginDictionaryID dictionaryId)
        {
            dictionaryId = null;
            if (_oaStation == null)
            {
                VCTracer.Trace(Err(), "Invalid initialization");
                return false;
            }
            VPMIF.IVCResult<VM.Interfaces.IVMxIOOAElementIdentity> result = _oaStation.ReadIdentity(dictionaryElement);
            if (!result.Succeeded)
            {
                VCTracer.Text(Err(), "Getting identity for {0} failed", dictionaryElement);
                return false;
            }
            dictionaryId = new MWPluginDictionaryID(result.Value);
            return true;
        }

        /// <summary>
        /// A successful station read that yields a null array is still reported as false with a
        /// warning, so true always comes with a non-null array.
        /// </summary>
        public bool ReadStringArray(VPMPIF.IMWPluginDictionaryID dictionaryId, out string[] values)
        {
            values = null;
            VPMIF.IVCResult<MWPluginDictionaryID> checkedParameter = CheckParameterAndInternalStateValid(dictionaryId);
            if (!checkedParameter.Succeeded)
            {
                return false;
            }

            VPMIF.IVCResult<string[]> result = _oaStation.GetStringArray(checkedParameter.Value.OAElementIdentity);
            if (!result.Succeeded)
            {
                VCTracer.Text(Err(), "Getting string array for {0} failed", checkedParameter.Value.OAElementIdentity.SymbolName);
                return false;
            }
            if (result.Value == null)
            {
                VCTracer.Text(Wrn(), "No string array values for {0} available", checkedParameter.Value.OAElementIdentity.SymbolName);
                return false;
            }

            values = result.Value;
            return true;
        }

        /// <summary>
        /// Shared guard for the read and write methods: it fails when the station is null or the ID
        /// is not an MWPluginDictionaryID. A null ID also fails here, because `as` yields null; an
        /// IMWPluginDictionaryID from any other implementation is rejected the same way. On success
        /// it wraps the cast ID in a result marked as succeeded.
        /// </summary>
        private VPMIF.IVCResult<MWPluginDictionaryID> CheckParameterAndInternalStateValid(VPMPIF.IMWPluginDictionaryID dictionaryId)
        {
            VPMIF.IVCResult<MWPluginDictionaryID> result = new VM.VCResult<MWPluginDictionaryID>();
            if (_oaStation == null)
            {
                VCTracer.Trace(Err(), "Invalid initialization");
                return result;
            }
            MWPluginDictionaryID mwDictionaryId = dictionaryId as MWPluginDictionaryID;
            if (mwDictionaryId == null)
            {
                VCTracer.Trace(Err(), "Invalid parameter");
                return result;
            }

            return new VM.VCResult<MWPluginDictionaryID>(mwDictionaryId, true);
        }

        /// <summary>
        /// On either failure path value is new T(), the default for the struct, for example 0 for
        /// an int.
        /// </summary>
        public bool ReadValue<T>(VPMPIF.IMWPluginDictionaryID dictionaryId, out T value) where T : struct
        {
            VPMIF.IVCResult<MWPluginDictionaryID> checkedParameter = CheckParameterAndInternalStateValid(dictionaryId);
            if (!checkedParameter.Succeeded)
            {
                value = new T();
                return false;
            }

            VPMIF.IVCResult<T> result = _oaStation.GetValue<T>(checkedParameter.Value.OAElementIdentity);
            if (!result.Succeeded)
            {
                VCTracer.Text(Err(), "Getting  value for {0} failed", checkedParameter.Value.OAElementIdentity.SymbolName);
                value = new T();
                return false;
            }
            value = result.Value;
            return true;
        }

        /// <summary>
        /// Unlike ReadStringArray, a successful read that returns a null array is passed through
        /// with true.
        /// </summary>
        public bool ReadArrayValues<T>(VPMPIF.IMWPluginDictionaryID dictionaryId, out T[] value) where T : struct
        {
            VPMIF.IVCResult<MWPluginDictionaryID> checkedParameter = CheckParameterAndInternalStateValid(dictionaryId);
            if (!checkedParameter.Succeeded)
            {
                value = null;
                return false;
            }

            VPMIF.IVCResult<T[]> result = _oaStation.GetArrayValue<T>(checkedParameter.Value.OAElementIdentity);
            if (!result.Succeeded)
            {
                VCTracer.Text(Err(), "Getting  value for {0} failed", checkedParameter.Value.OAElementIdentity.SymbolName);
                value = null;
                return false;
            }
            value = result.Value;
            return true;
        }

        /// <summary>
        /// The job is inserted only after SetValue succeeds, so a failed write never queues a job.
        /// For that catalog, the return value comes from InsertJob; for any other catalog it is
        /// true once the value is set.
        /// </summary>
        public bool WriteValue<T>(VPMPIF.IMWPluginDictionaryID dictionaryId, T value) where T : struct
        {
            VPMIF.IVCResult<MWPluginDictionaryID> checkedParameter = CheckParameterAndInternalStateValid(dictionaryId);
            if (!checkedParameter.Succeeded)
            {
                // The null-conditional access lets a null ID still be traced; the symbol name then
                // shows as null.
                VCTracer.Text(Err(), "checking dictionaryId for {0} failed", dictionaryId?.SymbolName);
                return false;
            }

            if (!_oaStation.SetValue<T>(checkedParameter.Value.OAElementIdentity, value))
            {
                VCTracer.Text(Err(), "writing value failed", dictionaryId.SymbolName);
                return false;
            }

            if (checkedParameter.Value.OAElementIdentity.CatalogName == MWPluginDefines.PLCCatalogeName)
            {
                VCTracer.Text(Inf(), "plc --> write joblist");
                return _oaStation.InsertJob(checkedParameter.Value.OAElementIdentity);
            }
            else
            {
                VCTracer.Text(Inf(), "no plc --> skip data");
                return true;
            }

        }

        /// <summary>
        /// The value is typed as object and handed unchanged to SetArrayValue&lt;T&gt;. Unlike
        /// WriteValue, InsertJob runs for every catalog, and its result is returned.
        /// </summary>
        public bool WriteArrayValue<T>(VPMPIF.IMWPluginDictionaryID dictionaryId, object value) where T : struct
        {
            VPMIF.IVCResult<MWPluginDictionaryID> checkedParameter = CheckParameterAndInternalStateValid(dictionaryId);
            if (!checkedParameter.Succeeded)
            {
                VCTracer.Text(Err(), "checking dictionaryId for {0} failed", dictionaryId?.SymbolName);
                return false;
            }

            if (!_oaStation.SetArrayValue<T>(checkedParameter.Value.OAElementIdentity, value))
            {
                VCTracer.Text(Err(), "writing array value failed", dictionaryId.SymbolName);
                return false;
            }

            return _oaStation.InsertJob(checkedParameter.Value.OAElementIdentity);
        }

        /// <summary>
        /// Set only in the constructor; the private setter keeps it fixed for the life of the
        /// instance.
        /// </summary>
        public VPMIF.IVMxOADataDictionaryAccessServiceV1 DataDictionaryAccessService { get; private set; }

        public VPMIF.IVMxOACommandServiceV1 OACommandService { get; private set; }

        public string JobListName
        {
            get
            {
                return _joblistName;
            }
            private set
            {
                _joblistName = value;
            }
        }

        /// <summary>
        /// Always returns the shared constant from MWPluginDefines, so every instance reports the
        /// same size whatever its job list.
        /// </summary>
        public ulong JobListByteSize
        {
            get
            {
                return MWPluginDefines.OAJobListByteSize;
            }
        }
    }
}
