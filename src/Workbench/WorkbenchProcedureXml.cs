using EVRALIX.Xml;

namespace EVRALIX.Workbench
{
    internal static class XmlIntReader { public static int ReadInt(MlReader reader, string name) => reader.ReadInt32(name); }
}
