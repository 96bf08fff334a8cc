namespace EVRALIX.Project.Tests
{
    using EVRALIX.Project.IDs;
    using EVRALIX.Project.Types;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    /// <summary>
    /// A named group of tests, possibly nested under a parent group.
    /// </summary>
    public class TestGroup : IDSISerializer, IDSIEmbeddedSerializer, IXmlReader, IID
    {
        private static readonly short FILEVER = 1;

        public int ID { get; set; }
        public int Ext_ID { get; set; }
        public int Parent_ID { get; set; } = -1;
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public string Context { get; set; } = "";
        public TestGroupUsage Usage { get; set; }
        public AttributeCollection Attributes { get; set; } = new AttributeCollection();

        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            ReadEmbeddedFields(reader);
            Context = reader.ReadString();
            Attributes = reader.ReadObject<AttributeCollection>();
        }

        public int Write(ProjectWriter writer)
        {
            return WriteEmbeddedFields(writer) + writer.Write(Context) + writer.WriteObject(Attributes);
        }

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.ReadInt16();
            ReadEmbeddedFields(reader);
        }

        public int WriteEmbeddedFormat(ProjectWriter writer) => WriteEmbeddedFields(writer);

        private void ReadEmbeddedFields(ProjectReader reader)
        {
            ID = reader.ReadInt32();
            Ext_ID = reader.ReadInt32();
            Parent_ID = reader.ReadInt32();
            Usage = (TestGroupUsage)reader.ReadByte();
            Name = reader.ReadString();
            Description = reader.ReadString();
        }

        private int WriteEmbeddedFields(ProjectWriter writer)
        {
            return writer.Write(FILEVER) + writer.Write(ID) + writer.Write(Ext_ID) + writer.Write(Parent_ID)
                + writer.Write((byte)Usage) + writer.Write(Name) + writer.Write(Description);
        }

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "ID") ID = reader.ReadIntData(NodeName);
            else if (NodeName == "ExtID") Ext_ID = reader.ReadIntData(NodeName);
            else if (NodeName == "ParentID") Parent_ID = reader.ReadIntData(NodeName);
            else if (NodeName == "Name") Name = reader.ReadStringData(NodeName);
            else if (NodeName == "Description") Description = reader.ReadRichTextData(NodeName);
            else if (NodeName == "Context") Context = reader.ReadStringData(NodeName);
            else if (NodeName == "Usage")
            {
                TestGroupUsage usage;
                if (TestGroupUsageClass.TryFindGroupByKey(reader.ReadStringData(NodeName), out usage)) Usage = usage;
            }
            else if (NodeName == "Attribute") Attributes.Add(reader.ReadClassData<Attr>(NodeName));
            else return false;
            return true;
        }

        public override string ToString() => Name;
    }
}
