using System.Linq;
using EVRALIX.Serialization;

namespace EVRALIX.Project
{
    // One-line field readers and writers the project-model classes call; each hands on to
    // ProjectReader / ProjectWriter, and every writer returns its byte count.

    internal static class BinarySerializer { public static byte[] ReadBytes(ProjectReader r) => r.ReadBytes(); }

    internal static class VersionWriter
    {
        public static int WriteVersion(ProjectWriter w, short version) => w.Write(version);
    }
}

namespace EVRALIX.Project
{
    /// <summary>Element names of the project logo.</summary>
    internal static class VXmlStringDefinitions
    {
        public const string Xml_Logo_Filename = "Filename", Xml_Logo_Display = "Display", Xml_Logo_Position = "Position";
    }
}

namespace EVRALIX.Project
{
    /// <summary>Element and attribute names of a diagnostic version, as ProjectVersion reads and writes them.</summary>
    internal static class Reader
    {
        public const string ATTRIBUTE_DATE = "date", ATTRIBUTE_REVISION = "revision", ATTRIBUTE_IMPLEMENTER = "implementer";
        public const string PUBLISH_TOOL = "publishtool", EXPORT_TOOL = "exporttool", PURPOSE = "purpose", PROJECT_HISTORY = "history";
        public const string PROJECT_VERSION = "projectversion", TOOL_NODE = "tool", PROJECT_NAME = "name", PROJECT_PATH = "version";
        public const string DATE_FORMAT = "{0}";
    }

    /// <summary>Extended data that this version does not use: the rest of the element is passed over.</summary>
    internal static class ExtendedDataImporter
    {
        public static void Import(EVRALIX.Xml.MlReader reader, string name) => reader.ConcludeElement(name);
    }
}

namespace EVRALIX.Project
{
    internal static class XMLUtility
    {
        public static void WriteSafeElement(System.Xml.XmlWriter writer, string name, string value) => writer.WriteElementString(name, value ?? string.Empty);
    }

    internal static class FileUtil
    {
        public static short ReadHeader(ProjectReader reader) => FileHeader.ReadSignatureAndVersion(reader);
        public static int WriteHeader(ProjectWriter writer, short version) => FileHeader.WriteSignatureAndVersion(writer, version);
    }
}

namespace EVRALIX.Project
{
    internal static partial class ProjectStringExtensions
    {
        /// <summary>Equal once every white-space character is left out of both.</summary>
        public static bool EqualsIgnoreWhitespace(this string a, string b)
            => a != null && b != null && string.Equals(new string(a.Where(c => !char.IsWhiteSpace(c)).ToArray()), new string(b.Where(c => !char.IsWhiteSpace(c)).ToArray()));
    }
}
