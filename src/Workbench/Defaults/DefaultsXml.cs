using System;
using System.Globalization;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Defaults
{
    // XML helpers the default-text classes (step names, test descriptions) read and write with.
    internal static class XMLWriterHelperMethods
    {
        public static void writeString(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value ?? string.Empty);
    }

    internal static class EVRALIXXmlWriter
    {
        public static void WriteBeginTag(XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void WriteEndTag(XmlWriter writer) => writer.WriteEndElement();
    }

    internal static class XmlWriteHelper
    {
        public static void WriteAttributeIfNotNull(XmlWriter writer, string name, string value)
        {
            if (value != null) writer.WriteAttributeString(name, value);
        }
    }

    internal static class EVRALIXXmlReader
    {
        public static string GetStringAttribute(MlReader reader, string name) => reader.GetStringAttribute(name);
    }

    internal static class StringHelper
    {
        public const char DASH = '-';
        /// <summary>Index of value in text at or after start, or -1 (also when start is past the end).</summary>
        public static int FindIndexOf(string text, char value, int start) => start < 0 || start > text.Length ? -1 : text.IndexOf(value, start);
    }
}

namespace EVRALIX.Workbench.ActionLog
{
    internal static class Globals
    {
        /// <summary>Culture the action log texts are formatted in.</summary>
        public static readonly CultureInfo DesignerCulture = CultureInfo.InvariantCulture;
    }
}
