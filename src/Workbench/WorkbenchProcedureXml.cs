using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Workbench
{
    internal static class XmlIntReader { public static int ReadInt(MlReader reader, string name) => reader.ReadInt32(name); }
    internal static class XmlStringReader2 { public static string ReadString(MlReader reader, string name) => reader.ReadString(name); }
    internal static class Holder225 { public static bool ReadBool(MlReader reader, string name) => reader.ReadBoolData(name); }
    internal static class XmlElementWriter { public static void StartElement(XmlWriter writer, string name) => writer.WriteStartElement(name); }
    internal static class XmlEndWriter { public static void EndElement(XmlWriter writer) => writer.WriteEndElement(); }
}
