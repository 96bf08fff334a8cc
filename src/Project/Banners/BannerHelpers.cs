using System.Drawing;
using System.IO;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Banners
{
    /// <summary>Names used by the diagnostic banner in the XML.</summary>
    internal static class Strings
    {
        public const string DISPLAY_STYLE = "DisplayStyle";
        public const string POSITION = "Position";
    }

    internal static class XmlIO
    {
        public static void WriteElementStartTag(XmlWriter writer, string name) => writer.WriteStartElement(name);

        public static void WriteElementEndTag(XmlWriter writer) => writer.WriteEndElement();
    }

    internal static class XmlConverter
    {
        public static string ToString(ref int value) => XmlConvert.ToString(value);
    }

    internal static class XmlElementWriter
    {
        public static void StartElement(XmlWriter writer, string name) => writer.WriteStartElement(name);
    }

    internal static class XmlAttributeWriter
    {
        public static void WriteAttribute(XmlWriter writer, string name, string value) => writer.WriteAttributeString(name, value);
    }

    internal static class XmlEndWriter
    {
        public static void EndElement(XmlWriter writer) => writer.WriteEndElement();
    }

    internal static class XmlIntReader
    {
        public static int ReadInt32(MlReader reader, string name) => reader.ReadInt32(name);
    }

    /// <summary>Reads a boolean attribute of the current element; an absent one is false.</summary>
    internal static class Holder335
    {
        public static bool ReadBoolean(MlReader reader, string name) => bool.TryParse(reader.GetXmlReader().GetAttribute(name), out bool value) && value;
    }

    internal static class Holder083
    {
        public static short ReadVersion(ProjectReader reader) => reader.ReadVersion();
    }

    internal static class Holder523
    {
        public static string ReadString(ProjectReader reader) => reader.ReadString();
    }

    internal static class BoolReader
    {
        public static bool ReadBoolean(ProjectReader reader) => reader.ReadBoolean();
    }

    internal static class Holder070
    {
        public static int ReadInt32(ProjectReader reader) => reader.ReadInt32();
    }

    internal static class Holder076
    {
        public static byte ReadByte(ProjectReader reader) => reader.ReadByte();
    }

    internal static class VersionWriter
    {
        public static int WriteVersion(ProjectWriter writer, short version) => writer.Write(version);
    }

    internal static class Holder524
    {
        public static int WriteString(ProjectWriter writer, string value) => writer.Write(value);
    }

    internal static class BoolWriter
    {
        public static int WriteBoolean(ProjectWriter writer, bool value) => writer.Write(value);
    }

    internal static class IntWriter
    {
        public static int WriteInt32(ProjectWriter writer, int value) => writer.Write(value);
    }

    internal static class ByteWriter
    {
        public static int WriteByte(ProjectWriter writer, byte value) => writer.Write(value);
    }

    internal static class BannerExtensions
    {
        /// <summary>Writes the size as the Width and Height attributes of the open element (MlReader.GetSize).</summary>
        public static void write(this XmlWriter writer, string name, Size size)
        {
            writer.WriteAttributeString("Width", XmlConvert.ToString(size.Width));
            writer.WriteAttributeString("Height", XmlConvert.ToString(size.Height));
        }

        public static string CombinePath(this string root, string path) => Path.Combine(root ?? string.Empty, path ?? string.Empty);

        public static bool IsNull(this string text) => text == null;
    }
}

namespace EVRALIX.Project.Banners
{
    internal static class XmlStringReader2
    {
        public static string ReadString(MlReader reader, string name) => reader.ReadString(name);
    }

    internal static class ObjectReleaser
    {
        public static void Release(object obj) => System.GC.SuppressFinalize(obj);
    }
}

namespace EVRALIX.Project.Banners
{
    /// <summary>XML writing of the user agreement, in the forms MlReader reads back.</summary>
    internal static class XmlUtils
    {
        public static void WriteStartElement(XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void WriteEndElement(XmlWriter writer) => writer.WriteEndElement();
        public static void WriteAttributeString(XmlWriter writer, string name, string value) => writer.WriteAttributeString(name, value);
        public static string IntToString(ref int value) => XmlConvert.ToString(value);
        public static string BooleanToString(ref bool value) => XmlConvert.ToString(value);

        /// <summary>An element whose Width and Height attributes hold the size (MlReader.GetSizeF).</summary>
        public static void WriteElementSizeF(XmlWriter writer, string name, SizeF size)
        {
            writer.WriteStartElement(name);
            writer.WriteAttributeString("Width", XmlConvert.ToString(size.Width));
            writer.WriteAttributeString("Height", XmlConvert.ToString(size.Height));
            writer.WriteEndElement();
        }
    }
}

namespace EVRALIX.Report.Database
{
    /// <summary>The element and property name the diagnostic banner uses for its RTF text.</summary>
    internal static class Strings
    {
        public const string RTF = "RTF";
    }
}
