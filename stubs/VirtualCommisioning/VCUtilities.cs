// Stand-in for Siemens' virtual commissioning utilities (Siemens.VirtualCommisioning.Utilities):
// results, the local user's NCU folder and the event listener.
using Siemens.VirtualPlatform.Middleware.Interfaces;
using System;
using System.IO;

namespace Siemens.VirtualCommisioning.Utilities
{
    /// <summary>
    /// The result of a call: a failure when made without a value.
    /// </summary>
    public class VCResult<T> : IVCResult<T>
    {
        public VCResult()
        {
        }

        public VCResult(T value, bool succeeded)
        {
            Value = value;
            Succeeded = succeeded;
        }

        public bool Succeeded { get; private set; }

        public T Value { get; private set; }
    }

    public static class VMxPathHelper
    {
        /// <summary>
        /// The environment variable that points the local user's NCU folder at another folder.
        /// </summary>
        public const string NcuDirVariable = "VMX_NCU_DIR";

        /// <summary>
        /// The local user's NCU folder, made where it is missing.
        /// </summary>
        public static string GetLocalUserNcuDirPath()
        {
            string ncuDirPath = Environment.GetEnvironmentVariable(NcuDirVariable);
            if (string.IsNullOrWhiteSpace(ncuDirPath))
            {
                ncuDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VMx", "NCU");
            }
            Directory.CreateDirectory(ncuDirPath);
            return ncuDirPath;
        }
    }
}

namespace Siemens.VirtualCommisioning.Utilities.Interfaces
{
    public interface IVCEventListener
    {
        void OnVCEvent(object sender, IVMxEventArgsV1 args);
    }
}
