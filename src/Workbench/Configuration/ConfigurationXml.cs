using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Configuration
{
    internal static class ConfigurationXmlExtensions
    {
        public static void ConvertAttributeValue(this XmlWriter writer, string name, ref bool value) => writer.WriteElementString(name, value.ToString());
    }

    internal static class XmlUtility
    {
        public static void Write(XmlWriter writer, string name, ref bool value) => writer.WriteElementString(name, value.ToString());
    }

    internal static class CSVParser
    {
        public static bool Read_Bool(MlReader reader, string name) => reader.ReadBoolean(name);
        public static string Read_String(MlReader reader, string name) => reader.ReadString(name);
    }

    internal static class XmlDataTranslator
    {
        public static string GetStringValue(MlReader reader, string name) => reader.ReadString(name);
        public static int GetIntValue(MlReader reader, string name) => reader.ReadInt32(name);
        public static bool GetBooleanValue(MlReader reader, string name) => reader.ReadBoolean(name);
    }
}
