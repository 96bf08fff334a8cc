using System.Drawing;
using System.Globalization;
using System.Xml;

namespace EVRALIX.Xml
{
    /// <summary>Writes the elements MlReader reads back.</summary>
    public static class MlWriter
    {
        public static void WriteStartElement(XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void BeginElement(XmlWriter writer, string name) => WriteStartElement(writer, name);
        public static void StartNode(XmlWriter writer, string name) => WriteStartElement(writer, name);
        public static void WriteEndElement(XmlWriter writer) => writer.WriteEndElement();
        public static void EndNode(XmlWriter writer) => WriteEndElement(writer);
        public static void WriteElementString(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value ?? string.Empty);
        public static void WriteElementString(XmlWriter writer, string name, int value) => WriteElementString(writer, name, value.ToString(CultureInfo.InvariantCulture));
        public static void WriteValue(XmlWriter writer, string name, string value) => WriteElementString(writer, name, value);

        /// <summary>Starts element <paramref name="name"/> holding the rectangle as attributes X, Y, Width, Height (MlReader.ReadRectangleF).</summary>
        public static void WriteStartElement(XmlWriter writer, RectangleF rectangle, string name)
        {
            writer.WriteStartElement(name);
            writer.WriteAttributeString("X", rectangle.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Y", rectangle.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Width", rectangle.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Height", rectangle.Height.ToString(CultureInfo.InvariantCulture));
        }
        public static void WriteEndElement(XmlWriter writer, RectangleF rectangle) => writer.WriteEndElement();

        /// <summary>Empty element <paramref name="name"/> with attributes X and Y (MlReader.ReadPoint).</summary>
        public static void WritePoint(this XmlWriter writer, PointF point, string name)
        {
            writer.WriteStartElement(name);
            writer.WriteAttributeString("X", point.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Y", point.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>Written as plain element text, which MlReader.ReadString reads back.</summary>
        public static void WriteUserEncoded(this XmlWriter writer, string name, string value) => WriteElementString(writer, name, value);
    }

    public static class MlsXmlSerialiser
    {
        public static void WriteSubNode(XmlWriter writer, string name, string value) => MlWriter.WriteElementString(writer, name, value);
    }
}
