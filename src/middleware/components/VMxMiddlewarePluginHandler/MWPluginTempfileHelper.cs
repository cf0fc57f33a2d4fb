/*
 * Manages one temporary file at a path that can be changed. Writing replaces any existing file,
 * and reading requires the file to exist. Dispose deletes a leftover file and logs a warning.
 * Every operation checks for the file helper and reports failure through its return value rather
 * than by throwing.
 */
using Siemens.SAF.Libraries.Infrastructure.BTrace;
using Siemens.SAF.Utilities;
using Siemens.SAF.Utilities.Interfaces;
using Siemens.VirtualCommisioning.Utilities;
using System;

namespace Siemens.VirtualPlatform.Middleware.PluginHandler
{
    public class MWPluginTempfileHelper : IDisposable
    {
        private readonly ISUFile _fileHelper;
        private readonly ISUDirectory _dirHelper;

        private string _filePath;

        /// <summary>
        /// Later calls, including Dispose, act on the current path, so a file written under an
        /// earlier path is no longer removed automatically.
        /// </summary>
        public string FilePath { get { return _filePath; } set { _filePath = value; } }

        public MWPluginTempfileHelper(ISUFile fileHelper, ISUDirectory dirHelper, string filePath)
        {
            _fileHelper = fileHelper;
            _dirHelper = dirHelper;
            FilePath = filePath;
        }


        public bool Exists()
        {
            // A missing helper and a null path both report false, so callers treat the file as
            // absent.
            if (_fileHelper == null || FilePath == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "not initialized");
                return false;
            }
            return _fileHelper.Exists(FilePath);
        }

        public ISUResult<byte[]> ReadTempFile()
        {
            SUResult<byte[]> result = new SUResult<byte[]>();
            if (_fileHelper == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "not initialized");
                return result;
            }
            // Checking first means a missing file returns the empty default result without a read
            // attempt.
            if (!Exists())
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "temp file does not exist");
                return result;
            }

            return _fileHelper.ReadAllBytes(FilePath);
        }

        public bool CreateTempFile(byte[] content)
        {
            if (_fileHelper == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "not initialized");
                return false;
            }
            if (content == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "data invalid");
                return false;
            }
            // Any existing file is deleted first. If that deletion fails, nothing is written.
            if (!DeleteTempFile())
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "zip file could not be deleted");
                return false;
            }
            return _fileHelper.WriteAllBytes(FilePath, content);
        }

        public bool DeleteTempFile()
        {
            if (_fileHelper == null)
            {
                VCTracer.Trace(SLBTraceLevelProvider.Err(), "not initialized");
                return false;
            }

            // An absent file counts as a successful delete, so repeated deletes succeed and a
            // first write can proceed.
            if (!Exists())
            {
                return true;
            }
            return _fileHelper.Delete(FilePath);
        }



        public void Dispose()
        {
            // The deletion result is ignored, so a file that cannot be deleted stays on disk
            // without any further report.
            if (Exists())
            {
                VCTracer.Trace(SLBTraceLevelProvider.Wrn(), $"temporary file {FilePath}will be automatically removed");
                DeleteTempFile();
            }
        }

    }
}
