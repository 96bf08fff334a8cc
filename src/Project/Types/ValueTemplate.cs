using System;
using System.Linq;

using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
    /// <summary>
    /// Template class for defining master list values.  This allows users to define
    /// the sets of allowable values for a string or documents - Same class is used
    /// for both.
    /// </summary>
    public class ValueTemplate : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Builds a template with ID 0, empty strings and EntityType.Unknown.
        /// </summary>
        public ValueTemplate()
            : this(0, string.Empty, string.Empty)
        {
            Description = string.Empty;
        }

        public ValueTemplate(int id, string literalID, string name)
        {
            ID = id;
            LiteralID = literalID;
            Name = name;
            Description = string.Empty;
            Entity = EntityType.Unknown;
        }

        #region Properties
        int tid;
        public int ID { get { return tid; } set { tid = value; } }
        public string LiteralID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        EntityType entity;
        public EntityType Entity { get { return entity; } set { entity = value; } }
        #endregion

        #region Common Serialization

        static readonly short FILEVER = 1;
        /// <summary>
        /// Standard Read from Unified Serializer
        /// </summary>
        /// <param name="reader">double-dispatcher for serialization reads</param>
        public virtual void Read(ProjectReader reader)
        {
            // The version written by Write is read first; data with version 0 has no Description
            // or Entity, so those keep their constructor defaults.
            int prjversion = reader.ReadInt16();
            ID = reader.ReadInt32();
            LiteralID = reader.ReadString();
            Name = reader.ReadString();

            // Every field after this check must stay inside it, so that version 0 data still reads
            // field for field.
            if (prjversion >= 1)
            {
                Description = reader.ReadString();

                Entity = (EntityType)reader.ReadUInt16();
            }
        }

        /// <summary>
        /// Standard Write from Unified Serializer
        /// </summary>
        /// <param name="writer">double-dispatcher for serialization writes</param>
        public virtual int Write(ProjectWriter writer)
        {
            int datasize = 0; //size of data written in bytes

            //file ver number 
            writer.Write(FILEVER);

            //datasize = current number of bytes written to the mem stream
            writer.Write(ID);
            datasize += writer.Write(LiteralID);
            datasize += writer.Write(Name);
            datasize += writer.Write(Description);
            writer.Write((UInt16)Entity);

            // The 8 covers the fixed fields not counted above: 2 bytes of version, 4 of ID and 2
            // of Entity. With strings of 5, 6 and 0 bytes this returns 19.
            return datasize + 8;
        }
        #endregion

        #region Embedded format support - columns values, arrays, etc.
        static readonly short EmbeddedFILEVER = 0;
        public virtual void ReadEmbeddedFormat(ProjectReader reader)
        {
            // The embedded version is read and dropped, so all fields are always expected; a new
            // field here would need a version check like the one in Read.
            reader.ReadInt16();

            ID = reader.ReadInt32();
            LiteralID = reader.ReadString();
            Name = reader.ReadString();

            Description = reader.ReadString();

            Entity = (EntityType)reader.ReadUInt16();
        }

        public virtual int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int datasize = 0; //size of data written in bytes

            //file ver number 
            writer.Write(EmbeddedFILEVER);

            //datasize = current number of bytes written to the mem stream
            writer.Write(ID);
            datasize += writer.Write(LiteralID);

            datasize += writer.Write(Name);
            datasize += writer.Write(Description);

            writer.Write((UInt16)Entity);

            // The same 8 bytes of fixed fields as in Write: version, ID and Entity.
            return datasize + 8;
        }
        #endregion

        public override string ToString()
        {
            return Name;
        }

        #region Comparison
        /// <summary>
        /// Null sorts after any template and two nulls are equal; otherwise the order is by Name
        /// only, so templates with the same Name compare as 0.
        /// </summary>
        public static int Compare(ValueTemplate one, ValueTemplate two)
        {
            if (one == null || two == null)
            {
                if (one == null && two == null)
                    return 0;
                // One is null, the other isn't
                else if (one == null)
                    return 1;
                else
                    return -1;
            }

            return string.Compare(one.Name, two.Name);
        }
        #endregion

        #region XML Interface
        /// <summary>
        /// XmlReader interface for standard reads from an XML stream
        /// </summary>
        /// <param name="reader">MlReader definition for xml streams</param>
        /// <param name="NodeName">xmltereader node name</param>
        /// <returns>true if the reader handled the node; false otherwise</returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == EDVParser.XmlNames.LiteralIdRef)
                LiteralID = reader.GetStringValue(NodeName);
            else if (NodeName == EDVParser.XmlNames.NameRef)
                Name = reader.GetStringValue(NodeName);
            else if (NodeName == EDVParser.XmlNames.DescriptionRef)
                Description = reader.GetStringValue(NodeName);
            else if (NodeName == EDVParser.XmlNames.EntityRef)
                Entity |= EntityTypeClass.FindByName(reader.GetStringValue(NodeName));
            else
                return false;

            return true;
        }
        #endregion
    }
}
