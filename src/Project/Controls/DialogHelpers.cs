using System.IO;

namespace EVRALIX.Tools
{
    internal static class DesignPath
    {
        public static string JoinFS(string root, string path) => Path.Combine(root ?? string.Empty, path ?? string.Empty);
    }

    internal static class PathOps
    {
        public static bool FileExists(string path) => File.Exists(path);
    }
}

namespace EVRALIX.Diagnostics
{
    /// <summary>Label texts of the open-diagnostic dialog: %1 is the tool name, %%v its version.</summary>
    internal static class Resources
    {
        public const string EVRALIX_DIAG_PUBLISHERLABEL = "Published with %1 %%v";
    }
}

namespace EVRALIX.Project.Controls
{
    /// <summary>The description label of the open-diagnostic dialog: %1 is the description.</summary>
    internal static class Resources
    {
        public const string EVRALIX_IO_DESCRIPTIONLBL = "%1";
    }
}
