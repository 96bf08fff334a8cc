namespace EVRALIX.Project.Scripting
{
    internal static class EVRALIXSizes
    {
        internal const int Integer = 4;
    }

    internal static class ScriptActionTag
    {
        internal const string dockReferenceTag = "dockReferenceTag";
        internal const string panelActionTag = "panelActionTag";
        internal const string panelTypeTag = "panelTypeTag";
    }

    internal static class XMLFields
    {
        internal const string SCRIPT_OBJECT = "SCRIPT_OBJECT";
        internal const string SCRIPT_OBJECT_COLLECTION = "SCRIPT_OBJECT_COLLECTION";
    }
}

namespace EVRALIX.Project.Scripting
{
    using System.Drawing;
    using System.Globalization;
    using System.Xml;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    /// <summary>Points and sizes as an element with X/Y or Width/Height attributes, as MlReader reads them.</summary>
    internal static class MLReaderWriter
    {
        public static Point ReadPointValue(MlReader reader, string name) => reader.GetPoint(name);
        public static Size ReadSizeValue(MlReader reader, string name) => Size.Round(reader.GetSizeF(name));
        public static void WritePointValue(XmlWriter writer, string name, Point value) => writer.WritePoint(value, name);
        public static void WriteSizeValue(XmlWriter writer, string name, Size value)
        {
            writer.WriteStartElement(name);
            writer.WriteAttributeString("Width", value.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Height", value.Height.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }

    internal static class XmlWriterAttributeExtensions
    {
        public static void WriteXmlSerializableAttribute(this XmlWriter writer, string name, string value) => writer.WriteAttributeString(name, value);
    }

    internal static class BitPacker
    {
        public static short EntryCheck(ProjectReader reader) => reader.ReadVersion();
        public static int ReadInt(ProjectReader reader) => reader.ReadInt32();
        public static int EntryWrite(ProjectWriter writer, short version) => writer.Write(version);
        public static int WriteInt(ProjectWriter writer, int value) => writer.Write(value);
    }

    internal static class ProjectReaderExtensions
    {
        /// <summary>Consumes the version short that Write puts first.</summary>
        public static short CheckVersion(ProjectReader reader) => reader.ReadVersion();
    }
}
