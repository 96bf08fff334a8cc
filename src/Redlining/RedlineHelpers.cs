using System.Globalization;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Redlining
{
    /// <summary>Format texts of redline values.</summary>
    internal static class LocString
    {
        public const string Width0Height1 = "{0} x {1}";
        public const string XYCoordinates = "{0}, {1}";
        public const string MotherFormat01 = ".";
    }

    internal static class RedlineIntExtensions
    {
        public static string xToString(this int value) { return value.ToString(CultureInfo.InvariantCulture); }
    }

    /// <summary>Element-per-field XML reading and writing for small records.</summary>
    internal static class EasyDataSerializer
    {
        public static int ReadID(MlReader reader, string name) { return reader.ReadInt32(name); }
        public static string ReadString(MlReader reader, string name) { return reader.ReadString(name); }
        public static void WriteDataElement(XmlWriter writer, string name, string value) { writer.WriteElementString(name, value ?? string.Empty); }
    }
}
