namespace EVRALIX.Project.Tests
{
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    /// <summary>
    /// How the data a test returns is to be read: a named interpretation kept with the design.
    /// </summary>
    public class TestDataInterpretation : IDSISerializer, IXmlReader
    {
        private static readonly short FILEVER = 1;

        public int ID { get; set; }
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";

        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            ID = reader.ReadInt32();
            Name = reader.ReadString();
            Description = reader.ReadString();
        }

        public int Write(ProjectWriter writer) => writer.Write(FILEVER) + writer.Write(ID) + writer.Write(Name) + writer.Write(Description);

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "ID") ID = reader.ReadIntData(NodeName);
            else if (NodeName == "Name") Name = reader.ReadStringData(NodeName);
            else if (NodeName == "Description") Description = reader.ReadRichTextData(NodeName);
            else return false;
            return true;
        }
    }
}
