using System;
using System.Diagnostics;

namespace EVRALIX.Workbench
{
    internal static class WorkbenchExtensions
    {
        /// <summary>
        /// Records the error in the trace log.
        /// </summary>
        public static void Log(this Exception error) => Trace.TraceError(error.ToString());

        /// <summary>
        /// Records the error and gives its message for the user.
        /// </summary>
        public static string Report(this Exception error)
        {
            error.Log();
            return error.Message;
        }

        /// <summary>Equal ignoring case and surrounding white space.</summary>
        public static bool RoughCompare(this string text, string other) => string.Equals(text?.Trim(), other?.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    internal static class CFileIO
    {
        /// <summary>Path of the file name in the folder, with characters a file name can't hold replaced by '_'.</summary>
        public static string MakeValidFileName(string folder, string fileName)
        {
            foreach (char c in System.IO.Path.GetInvalidFileNameChars()) fileName = fileName.Replace(c, '_');
            return System.IO.Path.Combine(folder ?? string.Empty, fileName);
        }
    }
}
