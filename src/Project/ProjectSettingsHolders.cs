using System.Diagnostics;
using System.IO;

namespace EVRALIX.Project
{
    /// <summary>Names ProjectOptions logs its changes under, and the StartupType member it starts from.</summary>
    internal static class VersionMgrConstants
    {
        internal const string ProjectOptions = "Project Options", StartupProject = "Startup Project", StartupProjectFile = "Startup Project File",
            StartupDiagnostic = "Startup Diagnostic", StartupDiagnosticFile = "Startup Diagnostic File",
            DisplayTabIcons = "Display Tab Icons", DisplayViewIcons = "Display View Icons";
    }

    internal static class ConfigMgrConstants
    {
        internal const string TreeViewRoot = nameof(StartupType.None);
    }

    internal static partial class ProjectStringExtensions
    {
        /// <summary>The path without its leading directory separators.</summary>
        public static string ToPathTrimBegin(this string path) => path.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }
}

namespace EVRALIX.Services
{
    /// <summary>The change log ProjectOptions.CommitChanges writes to.</summary>
    internal static class LogMgr
    {
        public static void AddModifiedCommand(string option, string change, string value) => Trace.WriteLine(option + ": " + change + " = " + value, "Modified");
    }
}

namespace EVRALIX.Project
{
    /// <summary>Tells listeners that project settings (such as the logo) were changed.</summary>
    internal static class Notifications
    {
        public static event System.EventHandler ProjectChangesPosted;

        public static void PostProjectChanges() => ProjectChangesPosted?.Invoke(null, System.EventArgs.Empty);
    }
}
