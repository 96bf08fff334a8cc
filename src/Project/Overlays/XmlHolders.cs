using System;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
    internal static class XmlIntReader
    {
        public static int tjz(MlReader reader, string name) => reader.ReadInt32(name);
    }

    internal static class XmlStringReader2
    {
        public static string tjv(MlReader reader, string name) => reader.ReadString(name);
    }

    internal static class XmlElementWriter
    {
        public static void StartElement(XmlWriter writer, string name) => writer.WriteStartElement(name);
    }

    internal static class XmlEndWriter
    {
        public static void EndElement(XmlWriter writer) => writer.WriteEndElement();
    }

    internal static class Holder242
    {
        public static void unp(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
    }

    internal static class InstanceHolder1310
    {
        public static bool owa(string text) => string.IsNullOrEmpty(text);
    }

    internal static class ObjectReleaser
    {
        public static void pkv(object obj) => GC.SuppressFinalize(obj);
    }
}
