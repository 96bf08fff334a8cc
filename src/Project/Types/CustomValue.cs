/*
 * Holds a text identifier and an opaque byte payload, and moves them through two binary layouts
 * and an XML form. In both binary paths, writing emits a 16-bit version, then the string, then the
 * byte block, and reading takes them back in that order. Reading skips the version without
 * checking it. The XML form puts a ProgID element and an optional base64 Val element under one
 * group element, which Import reads back.
 */
using System;
using System.Xml;
using System.Runtime;

using EVRALIX.DataConverters.DASH;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
    internal class CustomValue : Value, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        //----------------------------------------------------
        #region 2.1.0 Constants
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);
        #endregion

        #region 2.1.0 Accessors
        public override ValueType ValueType { get { return ValueType.Custom; } }
        #endregion
        
        #region 2.1.0 Construction and Initialisation
        public CustomValue() : base() => Init();

        public void Init()
        {
            ProgID     = ""; 
            // Empty defaults give Write and WriteXml non-null values even when nothing was read.
            SerialData = new byte[0];                   
        }
        #endregion

        //----------------------------------------------------
        #region 2.1.0 Public Methods
        public string ProgID { get; set; }

        public byte[] SerialData { get; set; }


        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            ProgID     = reader.ReadString();
            SerialData = BinarySerializer.ReadBytes(reader);
        }


        public int Write(ProjectWriter writer)
        {
            int ret = 0;

            VersionWriter.WriteVersion(writer, FILEVER);
            ret += writer.WriteString(ProgID);
            ret += writer.Write(SerialData);
    
            // The added 2 is the size of the 16-bit version written above, which is not counted in
            // ret.
            return ret + 2;
        }


        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            // The embedded layout is the same as the one Read uses; only the version constant
            // written differs.
            reader.ReadInt16();
            ProgID     = reader.ReadString();
            SerialData = BinarySerializer.ReadBytes(reader);
        }
    
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int ret = 0;
            VersionWriter.WriteVersion(writer, EmbeddedFILEVER);

            ret += writer.WriteString(ProgID);
            ret += writer.Write(SerialData);

            return ret + 2;
        }

        public override string ToString() => ProgID;

        public override double AsDouble()
        {
            double ret = 0.0;
            // When parsing fails, TryParse sets ret to 0, so a non-numeric ProgID yields 0.0.
            Double.TryParse(ProgID, out ret);

            return ret;
        }
    

        public override object AttrValue { get { return ProgID; } }
    
        public bool Import(MlReader m_reader, string tag)
        {
            // Any other tag returns true without reading or changing anything.
            if (!(tag == "MLArgVal")) return true;

            if (!m_reader.ReadElement("CustomVal", ref tag)) return false;
            // Each child, ProgID or Val, is read in turn; any other name fails the import.
            do
            {
            if (tag.Equals("ProgID"))  ProgID = m_reader.ReadString(tag);
            else if (tag.Equals("Val"))  SerialData = Convert.FromBase64String(m_reader.ReadString(tag) ?? string.Empty);
            else return false;

            // This moves to the next element, and the loop stops at the first name that is neither
            // ProgID nor Val.
            if (!m_reader.ReadElement("", ref tag)) return false;
            } while (tag.Equals("ProgID") || tag.Equals("Val"));

            return true;
        }

        public override void WriteXml(XmlWriter xWriter) => WriteXml(xWriter, "CustomVal");
        public override void WriteXml(XmlWriter xWriter, string group)
        {
            xWriter.WriteStartElement(group);
            xWriter.WriteElementString("ProgID", ProgID);

            // An empty payload writes no Val element, and Import then leaves SerialData unchanged.
            if (SerialData.Length > 0) xWriter.WriteElementString("Val", Convert.ToBase64String(SerialData));
            
            xWriter.WriteEndElement();
        }
        #endregion
    }
}
