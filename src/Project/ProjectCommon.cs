using System;
using System.IO;

namespace EVRALIX.Project.Common
{
    /// <summary>Path helpers the workbench uses when it matches references to documents.</summary>
    internal static class PathUtilities
    {
        /// <summary>Whether the two paths name one file (full paths, case-insensitive as on Windows).</summary>
        public static bool IsSamePath(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
                return string.IsNullOrEmpty(path1) && string.IsNullOrEmpty(path2);
            return string.Equals(Path.GetFullPath(path1).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(path2).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace EVRALIX.Project.Resources
{
    /// <summary>Captions of the I/O flag panel.</summary>
    internal static class Strings
    {
        internal const string IO_Details = "Details", Invalid_Selection = "Invalid Selection";
    }
}
