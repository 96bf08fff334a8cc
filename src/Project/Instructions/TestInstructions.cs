using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Instructions
{
    /// <summary>
    /// The list of UUIDs associated with a collection of instructions
    /// </summary>
    internal class TestInstructions : AbstractInstructions, IDSISerializer, IXmlReader
    {
        /// <summary>
        /// File version, for serialization and deserialization
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// The type of instruction
        /// </summary>
        public override InstructionType type => InstructionType.TEST;

        /// <summary>
        /// The setup IDs for this set of instructions
        /// </summary>
        // Don't allow set but need a setter for deserializing state
        public List<int> SetupIDs { get; private set; }

        /// <summary>
        /// The set of tests for this set of instructions
        /// </summary>
        public List<TestSetup> TestSetups { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public TestInstructions()
        {
        }

        /// <summary>
        /// Create new, empty lists of setups and setup IDs
        /// </summary>
        public override void Reset()
        {
            // The base reset runs first, then both lists start empty so Read and Import can append
            // into them.
            base.Reset();

            TestSetups = new List<TestSetup>();
            SetupIDs = new List<int>();
        }

        /// <summary>
        /// Import data from the given reader
        /// </summary>
        /// <param name="reader">Reader to read the data from</param>
        /// <param name="node">Name of the current node</param>
        /// <returns>True iff the node has been successfully read</returns>
        public override bool Import(MlReader reader, string node)
        {
            if (!base.Import(reader, node))
            {
                if (node == MlNames.SETUP_ID)
                {
                    // The XML setup id attribute sets this object's own ID, not an entry in
                    // SetupIDs.
                    ID = reader.ReadInt();
                }
                else if (node == MlNames.SETUP_IDS)
                {
                    // Each SETUP_IDS node carries one id and is appended, so repeated nodes build
                    // the list in document order.
                    SetupIDs.Add(reader.ReadInt());
                }
                else
                {
                    return false;
                }
            }
            // True when either the base or this class handled the node; false lets the caller
            // treat the node as unrecognised.
            return true;
        }

        /// <summary>
        /// Tell the writer what nodes and attributes to write for this object
        /// </summary>
        /// <param name="writer">XmlWriter object to use for writing</param>
        public override void WriteXml(XmlWriter writer)
        {
            XmlFunctions.WriteStartNode(writer, MlNamesInstructions.TEST);
            // The ID is written before the base attributes; Import matches by node name, so order
            // only matters to readers of the file.
            XmlFunctions.WriteScalarAttribute(writer, MlNames.SETUP_ID, ID);

            base.WriteXml(writer);

            //Write each setup ID
            int count = SetupIDs.Count;
            for (int i = 0; i < count; i++)
            {
                // One child node per id with the same name, matching how Import appends each
                // occurrence.
                writer.WriteElementString(MlNames.SETUP_IDS, XmlConvert.ToString(SetupIDs[i]));
            }
            XmlFunctions.WriteEndNode(writer);
        }

        /// <summary>
        /// Read from the given deserializer
        /// </summary>
        /// <param name="reader">ProjectReader object for deserializing</param>
        public override void Read(ProjectReader reader)
        {
            base.Read(reader);

            // The stored version is read and discarded, but it must still be consumed to keep the
            // stream aligned.
            reader.ReadShort();
            // The read order must mirror Write: version, setup ids, then setups.
            reader.ReadList(SetupIDs);
            reader.ReadList(TestSetups);
        }

        /// <summary>
        /// Write to the given serializer
        /// </summary>
        /// <param name="writer">ProjectWrite object for serializing</param>
        /// <returns>Number of bytes written</returns>
        public override int Write(ProjectWriter writer)
        {
            int retVal = base.Write(writer);

            writer.Write(FILEVER);
            retVal += writer.WriteList(SetupIDs);
            retVal += writer.WriteList(TestSetups);

            // The version short is not counted by the writer call, so its two bytes are added
            // here.
            return retVal + sizeof(short);
        }
    }
}
