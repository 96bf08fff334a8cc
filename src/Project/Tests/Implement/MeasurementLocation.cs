/*
 * MeasurementLocation holds a label, an element type and an element ID, and moves them between a
 * binary project stream and XML. Read and Write use the same field order: a 16-bit version number,
 * the label string, the element type as an unsigned 16-bit value, then the ID string. Import
 * handles one child node at a time by name, while WriteXml emits all three inside a Location
 * element.
 */
using System.Linq;
using System.Xml;

using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Tests.Implement
{
    public class MeasurementLocation : IDSISerializer, IXmlReader
    {
        #region Class Variables

        /// <summary>
        /// Written as the leading 16-bit version; Read consumes that value without checking it.
        /// </summary>
        private static readonly short FILEVER = 1;
        
        public string Location_Label
        {
            get;
            set;
        }

        public MeasurementElementType Element_Type
        {
            get;
            set;
        }
        public string Element_ID
        {
            get;
            set;
        }

        #endregion

        #region Constructors
        public MeasurementLocation()
        {
            Location_Label = string.Empty;
            // default gives the enum member whose underlying value is zero.
            Element_Type = default(MeasurementElementType);
            Element_ID = string.Empty;
        }
        #endregion
        #region Read and Write Methods

        public void Read(ProjectReader reader)
        {
            // Skips the version number so the stream lines up with the label; the value is
            // discarded.
            reader.ReadInt16();

            #region Read data from project file

            // read the point data

            // location label
            Location_Label = reader.ReadString();

            // element type
            Element_Type = (MeasurementElementType)reader.ReadUInt16();

            // element id
            Element_ID = reader.ReadString();
            #endregion
        }

        /// <summary>
        /// Returns the bytes written: 2 for each 16-bit value plus the lengths the string writes
        /// report, e.g. strings reporting 5 and 3 give 2 + 5 + 2 + 3 = 12.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int size = 0;

            writer.Write(FILEVER);
            size += 2;

            #region Write data to project file

            // write the point data

            // location label            
            size += writer.Write(Location_Label);

            // element type
            writer.Write((ushort)Element_Type);
            size += 2;

            // element id
            size += writer.Write(Element_ID);
            #endregion
            return size;
        }

        #region IXMLImportExport

        /// <summary>
        /// Returns true only for the three known element names, so the caller knows the node was
        /// consumed; any other name returns false and changes nothing.
        /// </summary>
        bool EVRALIX.Xml.IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Location_Label")
            {
                Location_Label = reader.ReadContentAsString();
                return true;
            }

            if (NodeName == "Element_Type")
            {
                MeasurementElementType measurementElementType;
                // If the text fails to parse, Element_Type keeps its previous value, yet the node
                // still counts as handled.
                if (MeasurementElementTypeClass.TryParseElementType(reader.ReadContentAsString(), out measurementElementType))
                    Element_Type = measurementElementType;
                return true;
            }

            if (NodeName == "Element_ID")
            {
                Element_ID = reader.ReadContentAsString();
                return true;
            }

            return false;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Location");

            writer.WriteElementString("Location_Label", this.Location_Label);

            // The XML holds the text from GetStringValue, not the numeric value used in the binary
            // format.
            writer.WriteElementString("Element_Type" , MeasurementElementTypeClass.GetStringValue(this.Element_Type));
            writer.WriteElementString("Element_ID", this.Element_ID);

            writer.WriteEndElement();
            
        }

        #endregion
        #endregion
    }
}
