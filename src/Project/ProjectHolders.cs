using System.Xml;
using EVRALIX.Xml;

// One-line XML helpers the project-model classes call; each hands on to XmlWriter or MlReader.
internal static partial class XmlElementWriter
{
    public static void StartElement(XmlWriter writer, string name) => writer.WriteStartElement(name);
}

internal static partial class XmlEndWriter
{
    public static void EndElement(XmlWriter writer) => writer.WriteEndElement();
}

internal static partial class Holder242
{
    public static void unp(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
    public static void WriteElement(XmlWriter writer, string name, string value) => unp(writer, name, value);
}

internal static partial class Holder243
{
    public static string unr(ref bool value) => XmlConvert.ToString(value);
}

internal static partial class IntFormatter
{
    public static string pfj(ref int value) => XmlConvert.ToString(value);
}

internal static partial class XmlIntReader
{
    public static int tjz(MlReader reader, string name) => reader.ReadInt32(name);
}

internal static partial class XmlStringReader2
{
    public static string tjv(MlReader reader, string name) => reader.ReadString(name);
    public static string ReadString(MlReader reader, string name) => tjv(reader, name);
}
