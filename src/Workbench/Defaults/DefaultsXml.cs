using System.Xml;

namespace EVRALIX.Workbench.Defaults
{
    internal static class DefaultsXmlExtensions
    {
        public static void WriteString(this XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
    }
}
