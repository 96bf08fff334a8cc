/*
 * Links a test outcome type (Pass by default) to a condition id, loaded from legacy XML or from
 * the binary project stream and written back to either. For XML, InitializeReader scans the
 * element for FormulaFormat to set ConditionType. Import handles the Design element, translating
 * its reference into an id through the loader's table. Read expects the fields in the order Write
 * emits them.
 */
using System;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Tests.Implement
{
    public class ConditionMatch : IXmlReader, IXmlReaderPreProcess, IDSISerializer
    {
        static private readonly Int16 FILEVER = (Int16)ResourceArrays.GetInt32Element(5);
        public int ConditionID { get;set;}
        public ConditionType ConditionType { get; set; }

        public ConditionMatch()
        {
            // -1 stays in place until Import or Read assigns an id.
            this.ConditionID = -1;
            this.ConditionType = ConditionType.Pass;
        }
        public ConditionMatch(ConditionType aType, int conditionid)
        {
            this.ConditionType = aType;
            this.ConditionID = conditionid;
        }


        public void InitializeReader(MlReader aReader)
        {
            // The first Read only positions the reader, and the loop then walks every remaining
            // node. The reader is closed at the end, so it cannot be reused afterwards.
            System.Xml.XmlReader reader = aReader.Reader;
            if (!reader.Read())
                return;
            while (reader.Read())
            {
                if (reader.Name == "FormulaFormat")
                {
                    string ctype = reader.ReadElementContentAsString();
                    ConditionType ctypenew;
                    // Unrecognised FormulaFormat text leaves the previous ConditionType in place.
                    if (ConditionTypeClass.TryParseConditionType(ctype, out ctypenew))
                    {
                        this.ConditionType = ctypenew;
                    }
                }
            }
            reader.Close();
        }

        public bool Import(MlReader aReader, string elementName)
        {
            if (elementName == "Design")
            {
                string reference = aReader.ReadLegacyReference(elementName);
                this.ConditionID = ProjectLoader.loader.SortedConditionIDs[reference];
                return true;
            }
            return false;
        }
        public void WriteXml(System.Xml.XmlWriter outWriter)
        {
            outWriter.WriteStartElement("Outcome");
            outWriter.WriteElementString("FormulaFormat", ConditionTypeClass.GetStringValue(this.ConditionType));
            // The id is written as text content following the FormulaFormat child.
            outWriter.WriteValue(this.ConditionID);
            outWriter.WriteEndElement();
        }
        public void Read(ProjectReader inReader)
        {
            // Order matches Write: version, 32-bit id, then one type byte.
            UInt16 fileVersion = inReader.ReadUInt16();
            this.ConditionID =  inReader.ReadInt32();
            this.ConditionType = (ConditionType)inReader.ReadByte();
        }

        public Int32 Write(ProjectWriter outWriter)
        {
            outWriter.Write(FILEVER);
            outWriter.Write(this.ConditionID);
            outWriter.Write((byte)this.ConditionType);
            return 12;
        }
    }
}
