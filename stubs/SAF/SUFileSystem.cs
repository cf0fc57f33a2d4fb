// Stand-in for Siemens' SAF utilities (Siemens.SAF.Utilities): file-system helpers over
// System.IO and System.IO.Compression that return a failure instead of throwing.
using Siemens.SAF.Utilities.Interfaces;
using System;
using System.IO;
using System.IO.Compression;

namespace Siemens.SAF.Utilities.Interfaces
{
    public interface ISUResult<T>
    {
        bool Succeeded { get; }

        T Value { get; }
    }

    public interface ISUFile
    {
        bool Exists(string path);

        ISUResult<string> ReadAllText(string path);

        bool WriteAllText(string path, string contents);

        bool Delete(string path);

        ISUResult<byte[]> ReadAllBytes(string path);

        bool WriteAllBytes(string path, byte[] bytes);
    }

    public interface ISUDirectory
    {
        bool Exists(string path);

        bool CreateDirectory(string path);

        bool Delete(string path, bool recursive);

        ISUResult<string[]> GetDirectories(string path, string searchPattern, SearchOption searchOption);
    }

    public interface ISUZipFile
    {
        bool CreateFromDirectory(string sourceDirectoryName, string destinationArchiveFileName);

        bool ExtractToDirectory(string sourceArchiveFileName, string destinationDirectoryName);
    }

    public interface ISUPath
    {
        ISUResult<string> GetFileName(string path);

        ISUResult<string> GetFileNameWithoutExtension(string path);

        ISUResult<string> Combine(string path1, string path2);
    }
}

namespace Siemens.SAF.Utilities
{
    /// <summary>
    /// The result of a helper call: a failure when made without a value.
    /// </summary>
    public class SUResult<T> : ISUResult<T>
    {
        public SUResult()
        {
        }

        public SUResult(T value)
        {
            Value = value;
            Succeeded = true;
        }

        public bool Succeeded { get; private set; }

        public T Value { get; private set; }
    }

    /// <summary>
    /// Runs the helpers' calls, turning an exception into a failure.
    /// </summary>
    internal static class SUCall
    {
        /// <summary>
        /// Runs a call; an exception or a null value is a failure.
        /// </summary>
        internal static ISUResult<T> Run<T>(Func<T> call)
        {
            try
            {
                T value = call();
                return value == null ? new SUResult<T>() : new SUResult<T>(value);
            }
            catch (Exception)
            {
                return new SUResult<T>();
            }
        }

        /// <summary>
        /// Runs a call; an exception is a failure.
        /// </summary>
        internal static bool Run(Action call)
        {
            return Run(() => { call(); return true; }).Succeeded;
        }
    }

    public class SUFile : ISUFile
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public ISUResult<string> ReadAllText(string path)
        {
            return SUCall.Run(() => File.ReadAllText(path));
        }

        public bool WriteAllText(string path, string contents)
        {
            return SUCall.Run(() => File.WriteAllText(path, contents));
        }

        public bool Delete(string path)
        {
            return SUCall.Run(() => File.Delete(path));
        }

        public ISUResult<byte[]> ReadAllBytes(string path)
        {
            return SUCall.Run(() => File.ReadAllBytes(path));
        }

        public bool WriteAllBytes(string path, byte[] bytes)
        {
            return SUCall.Run(() => File.WriteAllBytes(path, bytes));
        }
    }

    public class SUDirectory : ISUDirectory
    {
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public bool CreateDirectory(string path)
        {
            return SUCall.Run(() => Directory.CreateDirectory(path)).Succeeded;
        }

        public bool Delete(string path, bool recursive)
        {
            return SUCall.Run(() => Directory.Delete(path, recursive));
        }

        public ISUResult<string[]> GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            return SUCall.Run(() => Directory.GetDirectories(path, searchPattern, searchOption));
        }
    }

    public class SUZipFile : ISUZipFile
    {
        public bool CreateFromDirectory(string sourceDirectoryName, string destinationArchiveFileName)
        {
            return SUCall.Run(() => ZipFile.CreateFromDirectory(sourceDirectoryName, destinationArchiveFileName));
        }

        public bool ExtractToDirectory(string sourceArchiveFileName, string destinationDirectoryName)
        {
            return SUCall.Run(() => ZipFile.ExtractToDirectory(sourceArchiveFileName, destinationDirectoryName));
        }
    }

    public class SUPath : ISUPath
    {
        public ISUResult<string> GetFileName(string path)
        {
            return SUCall.Run(() => Path.GetFileName(path));
        }

        public ISUResult<string> GetFileNameWithoutExtension(string path)
        {
            return SUCall.Run(() => Path.GetFileNameWithoutExtension(path));
        }

        public ISUResult<string> Combine(string path1, string path2)
        {
            return SUCall.Run(() => Path.Combine(path1, path2));
        }
    }
}
