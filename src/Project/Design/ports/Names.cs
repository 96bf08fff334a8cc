using System.Drawing;
using System.Xml;

namespace EVRALIX.Project.Design.ports
{
    internal static class PointXmlExtensions
    {
        /// <summary>An element with X and Y attributes, as MlReader.ReadPoint reads it.</summary>
        public static void Write(this Point p, XmlWriter writer, string name)
        {
            writer.WriteStartElement(name);
            writer.WriteAttributeString("X", XmlConvert.ToString(p.X));
            writer.WriteAttributeString("Y", XmlConvert.ToString(p.Y));
            writer.WriteEndElement();
        }
    }

    internal static class Mlist<T>
    {
        public static string xml_encode(ref T value) => value is bool b ? XmlConvert.ToString(b) : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
