using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Reports
{
    /// <summary>
    /// One caption/value row of a report list, written to and read from the report XML.
    /// </summary>
    public class ListRecord : IXmlReader
    {
        public ListRecord() { }

        public ListRecord(string caption, object value, bool displayWhenEmpty, object tag)
        {
            Caption = caption;
            Value = value;
            DisplayWhenEmpty = displayWhenEmpty;
            Tag = tag;
        }

        public string Caption { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// Keeps the row when the value is null, empty or whitespace.
        /// </summary>
        public bool DisplayWhenEmpty { get; set; }
        public object Tag { get; set; }

        public void Export(XmlWriter writer)
        {
            writer.WriteStartElement(nameof(ListRecord));
            writer.WriteElementString(nameof(Caption), Caption ?? string.Empty);
            writer.WriteElementString(nameof(Value), Value?.ToString() ?? string.Empty);
            writer.WriteElementString(nameof(DisplayWhenEmpty), XmlConvert.ToString(DisplayWhenEmpty));
            writer.WriteEndElement();
        }

        public bool Import(MlReader reader, string nodeName)
        {
            if (nodeName == nameof(Caption))
                Caption = reader.ReadStringData(nodeName);
            else if (nodeName == nameof(Value))
                Value = reader.ReadStringData(nodeName);
            else if (nodeName == nameof(DisplayWhenEmpty))
                DisplayWhenEmpty = reader.ReadBoolData(nodeName);
            else
                return false;
            return true;
        }
    }
}
