using System;
using System.IO;

namespace EVRALIX.Project.Common
{
    internal static class PathUtilities
    {
        /// <summary>True when both names lead to the same file; letter case is ignored, an empty name matches nothing.</summary>
        public static bool IsSamePath(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2)) return false;
            return string.Equals(FullPath(path1), FullPath(path2), StringComparison.OrdinalIgnoreCase);
        }

        private static string FullPath(string path)
        {
            try { return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
            catch (ArgumentException) { return path; }
        }
    }
}
