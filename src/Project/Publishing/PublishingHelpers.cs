using System.IO;

namespace EVRALIX.Project.Publishing
{
    internal static class FileVersions
    {
        public const short WebPublishOptions = 1;
    }

    internal static class IOMethods
    {
        public static string GetDirName(string file) => Path.GetDirectoryName(file);
    }

    /// <summary>Element names of the web publishing options in the XML.</summary>
    internal static class StringConsts
    {
        public const string WebPublishOptions = "WebPublishOptions";
        public const string ProjNameProp = "ProjectName";
        public const string HTMLFileProp = "DataFilename";
        public const string PublishLocProp = "PublishLocation";
        public const string CreateDirProp = "CreateDirectory";
        public const string OverWriteProp = "OverwritePrompt";
        public const string SameFilenameProp = "SameFilename";
        public const string IncludeDesignProp = "IncludeDesign";
        public const string IncludeDiagsProp = "IncludeDiagnostics";
        public const string IncludeCoverageProp = "IncludeCoverage";
        public const string IncludeRelatedProp = "IncludeRelatedNets";
        public const string IncSymbolsProp = "IncludedSymbols";
        public const string ExcludeNulls = "ExcludeNullParameters";
        public const string OpenUponCompletionProp = "OpenUponCompletion";
        public const string JarAttached = "IncludeJarFile";
    }
}

namespace EVRALIX.Project.Publishing
{
    internal static class BaseRevisionID
    {
        public const short ProjectDirectory = 1;
    }

    internal static class FileSystem
    {
        /// <summary>The path with its file name replaced.</summary>
        public static string ChangeFilename(string path, string newFilename) => Path.Combine(Path.GetDirectoryName(path) ?? string.Empty, newFilename);
    }

    internal static class Check
    {
        internal static class IfDebugged
        {
            public static void DoesNotContain(string text, string part) => System.Diagnostics.Debug.Assert(text == null || part == null || !text.Contains(part));
        }
    }

    internal static class PublishingXmlExtensions
    {
        public static void WriteXmlElement(this System.Xml.XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
    }
}
