using System;
using System.Drawing;

namespace EVRALIX.Project
{
    /// <summary>File names, prompts and registry names used when ProjectData saves and loads.</summary>
    internal static class Constant
    {
        internal const string EncryptedExtention = ".tmp";
        internal const string BackupFileExtension = ".bak";
        internal const string BackupPromptTitle = "Save Project";
        internal const string BackupPromptText = "The project file already exists. Replace it?";
        internal const string OverWritePromptTitle = "Save Diagnostic";
        internal const string OverWritePromptText = "The diagnostic file already exists. Replace it?";
        internal const string LoadProjectTitle = "Load DiagML Project";
        internal const string LoadProjectFilter = "DiagML files (*.xml)|*.xml|All files (*.*)|*.*";
        internal const string LastFolderKey = @"HKEY_CURRENT_USER\Software\Document Science\DesignViewer";
        internal const string LastFolderValue = "LastDiagMLFolder";
    }

    /// <summary>Collects exceptions that a load or save caught, so they can be reported later.</summary>
    internal sealed class BasicExceptionHandler
    {
        public static readonly BasicExceptionHandler Instance = new BasicExceptionHandler();
        private readonly System.Collections.Generic.List<Exception> exceptions = new System.Collections.Generic.List<Exception>();

        public void AddException(Exception e, Type source)
        {
            exceptions.Add(e);
            System.Diagnostics.Trace.TraceError("{0}: {1}", source.Name, e);
        }
    }

    internal static class PublishFileSystem
    {
        /// <summary>Joins a root folder and a relative file name.</summary>
        public static string ConcatHiveString(string root, string fileName) =>
            string.IsNullOrEmpty(root) ? fileName : System.IO.Path.Combine(root, fileName);
    }

    internal static class DefaultColorProvider
    {
        /// <summary>The fill colour an overlay association has when no status applies (Association.InitializeDefaults).</summary>
        public static Color GetColor() => Color.Gold;
    }
}
