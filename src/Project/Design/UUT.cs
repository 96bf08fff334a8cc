/*
 * Holds a unit's ID, name, description and optional DiagMLVersion, and moves them between a binary
 * project stream and XML. Read must consume fields in the order Write emits them: a short marker,
 * the int ID, then name, description and version as items.
 */
namespace EVRALIX.Project.Design
{
    using System.Windows.Forms;
    using System.Xml;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;
    using EVRALIX.Project.Types;

    public class UUT : IDSISerializer, IXmlReader
    {
        private static readonly short FILEVER = 2;

        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DiagMLVersion Version { get; set; }

        public UUT()
        {
            this.ResetDefaults();
        }
        
        // --- PREPARERS ---
        public void ResetDefaults()
        {
            this.ID = 0;
            this.Name = "";
            this.Description = "";
            this.Version = null;
        }

        // --- READERS ---
        public void Read(ProjectReader reader)
        {
            // Consumes the short written from FILEVER so the ID read next starts at the right
            // offset; its value is not checked.
            reader.ReadNextShort();

            this.ID = reader.ReadNextInt();
            this.Name = reader.ReadNextStringItem();
            this.Description = reader.ReadNextStringItem();
            this.Version = reader.ReadObject<DiagMLVersion>();
        }

        // --- WRITERS ---
        public int Write(ProjectWriter writer)
        {
            writer.WriteAsBytes(UUT.FILEVER);
            writer.WriteAsBytes(this.ID);

            int i = 0;

            i += writer.WriteItem(this.Name);
            i += writer.WriteItem(this.Description);
            i += writer.WriteItem(this.Version);

            // Counts the 2-byte marker and 4-byte ID written directly plus what each WriteItem
            // reports, so items of 10, 20 and 5 bytes give 2 + 4 + 35 = 41.
            return sizeof(short) + sizeof(int) + i;
        }

        // --- XML IMPORT ---
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Returns true only when NodeName matched one of the four fields.
            if (NodeName == FileDeclaration._ID) this.ID = reader.ReadInt(NodeName);
            else if (NodeName == FileDeclaration._NAME) this.Name = reader.ReadString(NodeName);
            else if (NodeName == FileDeclaration._DESC) this.Description = reader.ReadString(NodeName);
            else if (NodeName == FileDeclaration._VERSION) this.Version = reader.ReadClassData<DiagMLVersion>(NodeName);
            else return false;

            return true;
        }

        // --- WRITE TO XML ---
        public void WriteXml(XmlWriter writer, string DataName)
        {
            writer.WriteStartElement(DataName);

            writer.WriteAttributeString(FileDeclaration._ID, this.ID.ToString());
            writer.WriteAttributeString(FileDeclaration._NAME, this.Name);
            writer.WriteAttributeString(FileDeclaration._DESC, this.Description);

            // Version becomes a child element only when it exists and has data, while the other
            // three fields are always written as attributes.
            if(this.Version != null)
                if (this.Version.HasData)
                    this.Version.WriteXml(writer, FileDeclaration._VERSION, false);

            writer.WriteEndElement();
        }

        public bool HasData
        {
            get
            {
                // Version decides the result only when ID, name and description are all empty, and
                // a null Version then yields false.
                if (this.ID != 0) return true;
                if (!string.IsNullOrEmpty(this.Name)) return true;
                if (!string.IsNullOrEmpty(this.Description)) return true;
                if (this.Version != null) return this.Version.HasData;

                return false;
            }
        }
    }
}
