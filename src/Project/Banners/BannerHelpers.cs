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

    internal static class XmlIntReader
    {
        public static int ReadInt32(MlReader reader, string name) => reader.ReadInt32(name);
    }

    internal static class BoolReader
    {
        public static bool ReadBoolean(ProjectReader reader) => reader.ReadBoolean();
    }

    internal static class VersionWriter
    {
        public static int WriteVersion(ProjectWriter writer, short version) => writer.Write(version);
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
    /// <summary>XML writing of the user agreement, in the forms MlReader reads back.</summary>
    internal static class XmlUtils
    {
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
