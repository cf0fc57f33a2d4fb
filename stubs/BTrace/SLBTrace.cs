// Stand-in for Siemens' binary trace (Siemens.SAF.Libraries.Infrastructure.BTrace):
// each trace is written as one line to standard error.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Siemens.SAF.Libraries.Infrastructure.BTrace
{
    /// <summary>
    /// Recursion limits of a trace label.
    /// </summary>
    public enum SLBTraceLimitEnum
    {
        LIMIT_NO_RECURSIONS,
        LIMIT_NO_RECURSIONS_SUB_CALLS
    }

    /// <summary>
    /// A trace level together with the file and line of the caller that traces.
    /// </summary>
    public class SLBTraceLevelProvider
    {
        private SLBTraceLevelProvider(string levelName, string fileName, int lineNumber)
        {
            LevelName = levelName;
            FileName = fileName;
            LineNumber = lineNumber;
        }

        public string LevelName { get; private set; }

        public string FileName { get; private set; }

        public int LineNumber { get; private set; }

        public static SLBTraceLevelProvider T1([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new SLBTraceLevelProvider("T1", fileName, lineNumber);
        }

        public static SLBTraceLevelProvider T2([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new SLBTraceLevelProvider("T2", fileName, lineNumber);
        }

        public static SLBTraceLevelProvider T3([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new SLBTraceLevelProvider("T3", fileName, lineNumber);
        }

        public static SLBTraceLevelProvider Inf([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new SLBTraceLevelProvider("Inf", fileName, lineNumber);
        }

        public static SLBTraceLevelProvider Wrn([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new SLBTraceLevelProvider("Wrn", fileName, lineNumber);
        }

        public static SLBTraceLevelProvider Err([CallerFilePath] string fileName = "", [CallerLineNumber] int lineNumber = 0)
        {
            return new SLBTraceLevelProvider("Err", fileName, lineNumber);
        }
    }

    /// <summary>
    /// Writes traces under a label: label, level, file(line) and the formatted message.
    /// </summary>
    public static class SLBTraceTool
    {
        /// <summary>
        /// Labels need no registration here: each trace line carries its label.
        /// </summary>
        public static void CreateBTraceLabel(string label, SLBTraceLimitEnum limit)
        {
        }

        public static void Trace(string label, SLBTraceLevelProvider level, string format, params int[] args)
        {
            Write(label, level, format, args?.Cast<object>().ToArray());
        }

        public static void TraceX(string label, SLBTraceLevelProvider level, string format, params object[] args)
        {
            Write(label, level, format, args);
        }

        public static void Text(string label, SLBTraceLevelProvider level, string format, params object[] args)
        {
            Write(label, level, format, args);
        }

        private static void Write(string label, SLBTraceLevelProvider level, string format, object[] args)
        {
            string message = (args == null || args.Length == 0) ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            Console.Error.WriteLine("{0} {1} {2}({3}): {4}", label, level?.LevelName, level?.FileName, level?.LineNumber, message);
        }
    }
}
