/*
 * Holds one stimulus and moves it between three forms: a binary project stream through Read and
 * Write, XML import through Import, and XML export through WriteXml. Import is called once per
 * child node name. The numeric ID is not kept in XML: on import it comes from
 * ProjectLoader.loader.SortedStimuliIDs the first time a Stimulus_DisplayID or Stimulus_ID node
 * arrives while ID is still 0.
 */
namespace EVRALIX.Project.Tests.Implement
{
    using System.Xml;

    using Serialization;
    using Xml;

    public class Stimulus : IDSISerializer, IXmlReader
    {
        private static readonly short FILEVER = 5;

        public int ID { get; set; }
        public string Stimulus_ID { get; set; }
        public string Stimulus_Ext_ID { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public MeasurementLocation Location { get; set; }
        public string Expression { get; set; }

        /// <summary>
        /// ID 0 marks a stimulus with no assigned ID, which Import tests. Location is created here
        /// because Read and Import fill this existing instance instead of replacing it.
        /// </summary>
        public Stimulus()
        {
            ID = 0;
            Expression = string.Empty;
            Location = new MeasurementLocation();
            Label = string.Empty;
            Description = string.Empty;
            Stimulus_ID = string.Empty;
            Stimulus_Ext_ID = string.Empty;
        }

        /// <summary>
        /// Fields are read in the same order Write emits them, with Stimulus_Ext_ID last, so
        /// changing the order on either side breaks reading of streams already written.
        /// </summary>
        public void Read(ProjectReader br)
        {
            br.Read(out short ver);

            ID = br.ReadInt32();
            Label = br.ReadString();
            Description = br.ReadString();
            Stimulus_ID = br.ReadString();
            Expression = br.ReadString();
            br.ReadClassData<MeasurementLocation>(this.Location);
            Stimulus_Ext_ID = br.ReadString();
        }

        public int Write(ProjectWriter bw)
        {
            int iipos = 0;

            bw.Write(FILEVER);

            // The result of this write is not added to the returned total, unlike the fields
            // below.
            bw.Write(ID);
            iipos += bw.Write(Label);
            iipos += bw.Write(Description);
            iipos += bw.Write(Stimulus_ID);
            iipos += bw.Write(Expression);
            iipos += bw.Write(this.Location);
            iipos += bw.Write(Stimulus_Ext_ID);

            return iipos;
        }

        #region IXmlReader Members

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            switch (NodeName)
            {
                // Registers with whatever Stimulus_ID holds at this point, which is still empty if
                // this node comes before Stimulus_ID.
                case "Stimulus_DisplayID":
                    if (ID == 0)
                        ID = ProjectLoader.loader.SortedStimuliIDs.Add(Stimulus_ID, this);
                    break;
                case "Stimulus_ID":
                    Stimulus_ID = reader.ReadElementContentAsString(NodeName);
                    // ID is assigned only once, so whichever of the two nodes comes first decides
                    // the key passed to Add.
                    if (ID == 0)
                        ID = ProjectLoader.loader.SortedStimuliIDs.Add(Stimulus_ID, this);
                    break;
                case "Stimulus_Ext_ID":
                    Stimulus_Ext_ID = reader.ReadElementContentAsString(NodeName);
                    break;
                case "Stimulus_Label":
                    Label = reader.ReadElementContentAsString(NodeName);
                    break;
                case "Stimulus_Description":
                    Description = reader.ReadElementContentAsString(NodeName);
                    break;
                case "Stimulus_Location":
                // Both node names load into the same Location object.
                case "Location":
                    reader.ReadObjectData(this.Location, NodeName);
                    break;
                case "Channel_Expression":
                    Expression = reader.ReadElementContentAsString(NodeName);
                    break;
                // Returning false tells the caller that this node name was not handled.
                default:
                    return false;
            }

            return true;
        }

        #endregion IXmlReader Members

        #region IXmlExport Members

        public void WriteXml(System.Xml.XmlWriter xmlWriter)
        {
            // Stimulus_DisplayID and the numeric ID are not written, so on import the ID is
            // derived again from Stimulus_ID. Location writes its own element.
            xmlWriter.WriteStartElement("Stimulus_Definition");
            {
                xmlWriter.WriteElementString("Stimulus_ID", this.Stimulus_ID);
                xmlWriter.WriteElementString("Stimulus_Ext_ID", this.Stimulus_Ext_ID);
                xmlWriter.WriteElementString("Stimulus_Label", this.Label);
                xmlWriter.WriteElementString("Stimulus_Description", this.Description);
                this.Location.WriteXml(xmlWriter);
                xmlWriter.WriteElementString("Channel_Expression", this.Expression);
            }
            xmlWriter.WriteEndElement();
        }

        #endregion IXmlExport Members
    }
}
