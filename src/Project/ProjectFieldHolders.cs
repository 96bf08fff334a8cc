using System.Linq;
using System.Drawing;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project
{
    // One-line field readers and writers the project-model classes call; each hands on to
    // ProjectReader / ProjectWriter, and every writer returns its byte count.
    internal static class Holder083
    {
        public static short ubj(ProjectReader r) => r.ReadInt16();
        public static short ReadVersion(ProjectReader r) => ubj(r);
    }

    internal static class Holder070 { public static int uaj(ProjectReader r) => r.ReadInt32(); }
    internal static class Holder076 { public static byte uav(ProjectReader r) => r.ReadByte(); }
    internal static class BoolReader { public static bool whz(ProjectReader r) => r.ReadBoolean(); }
    internal static class SingletonHolder400 { public static Color aact(ProjectReader r) => Color.FromArgb(r.ReadInt32()); }

    internal static class Holder523
    {
        public static string vkb(ProjectReader r) => r.ReadString();
        public static string ReadString(ProjectReader r) => vkb(r);
    }

    internal static class BinarySerializer { public static byte[] ReadBytes(ProjectReader r) => r.ReadBytes(); }

    internal static class VersionWriter
    {
        public static int tnp(ProjectWriter w, short version) => w.Write(version);
        public static int WriteVersion(ProjectWriter w, short version) => tnp(w, version);
    }

    internal static class IntWriter { public static int tnr(ProjectWriter w, int value) => w.Write(value); }
    internal static class Holder525 { public static int vkf(ProjectWriter w, EVRALIX.Collections.SortedIntList list) => w.WriteObject(list); }
    internal static class dqd { public static void xke(EVRALIX.Collections.SortedIntList list, System.EventHandler handler) => list.CollectionChanged += handler; }
    internal static class CollectionCounter { public static int qju(EVRALIX.Collections.SortedIntList list) => list.Count; }
    internal static class IntListIndexer { public static int qjw(EVRALIX.Collections.SortedIntList list, int index) => list[index]; }
    internal static class ByteWriter { public static int wid(ProjectWriter w, byte value) => w.Write(value); }
    internal static class BoolWriter { public static int wib(ProjectWriter w, bool value) => w.Write(value); }
    internal static class SingletonHolder401 { public static int aacv(ProjectWriter w, Color color) => w.Write(color.ToArgb()); }

    internal static class Holder524
    {
        public static int vkd(ProjectWriter w, string value) => w.WriteString(value);
        public static int WriteString(ProjectWriter w, string value) => vkd(w, value);
    }

    internal static class SingletonHolder416 { public static int WriteBytes(ProjectWriter w, byte[] value) => w.Write(value); }

    internal static class Holder225 { public static bool umh(MlReader reader, string name) => reader.ReadBoolean(name); }

    internal static class SingletonHolder417 { public static string ReadText(MlReader reader, string name) => reader.ReadString(name); }
    internal static class SingletonHolder418 { public static byte[] ToBytes(string text) => System.Convert.FromBase64String(text ?? string.Empty); }
    internal static class SingletonHolder419 { public static string Encode(byte[] data) => System.Convert.ToBase64String(data); }

    internal static class BrushColorSource
    {
        /// <summary>The colour a new label starts with.</summary>
        public static Color ozw() => Color.Black;
    }
}

internal static partial class ObjectReleaser
{
    public static void pkv(object o) => Release(o);
}

namespace EVRALIX.Project
{
    /// <summary>Element names of the project logo.</summary>
    internal static class VXmlStringDefinitions
    {
        public const string Xml_Logo_Filename = "Filename", Xml_Logo_Display = "Display", Xml_Logo_Position = "Position";
    }

    internal static class ProjectXmlReader
    {
        public static string B2stringTF(ref bool value) => System.Xml.XmlConvert.ToString(value);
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
    internal static class Exceptional
    {
        internal static class ErrorInfo
        {
            public static string PreferredMessage(System.Exception e) => e.Message;
        }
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
