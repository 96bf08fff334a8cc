using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Instructions
{
    /// <summary>
    /// One setup step of a test
    /// </summary>
    internal class TestSetup : AbstractInstructions, IDSISerializer, IXmlReader
    {
        /// <summary>
        /// File version, for serialization and deserialization
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Constructor
        /// </summary>
        public TestSetup()
        { }

        /// <summary>
        /// Expected cost to complete this step
        /// </summary>
        private double expectedCost = 0;

        /// <summary>
        /// The expected cost to complete this step
        /// </summary>
        public double ExpectedCost
        {
            get
            {
                return expectedCost;
            }

            set
            {
                // Only a real change marks the step as needing an update; assigning the same value
                // leaves UpdateRequired alone.
                if (expectedCost != value)
                {
                    expectedCost = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The expected time (in hours) it takes to complete this step.
        /// </summary>
        private double expectedTime = 0;

        /// <summary>
        /// The expected time (in hours) it takes to complete this step.
        /// </summary>
        public double ExpectedTime
        {
            get
            {
                return expectedTime;
            }

            set
            {
                if (expectedTime != value)
                {
                    expectedTime = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The type of instruction
        /// </summary>
        public override InstructionType type => InstructionType.TESTSTEP;

        /// <summary>
        /// Reset the expected cost and time of this step
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            // Goes through the setters, so a reset from nonzero values also sets UpdateRequired.
            ExpectedCost = 0;
            ExpectedTime = 0;
        }

        /// <summary>
        /// Read from the given deserializer
        /// </summary>
        /// <param name="reader">ProjectReader object for deserializing</param>
        public override void Read(ProjectReader reader)
        {
            base.Read(reader);

            // The version is read and ignored, yet it must be consumed so the two doubles line up.
            reader.ReadShort();
            // Assigns the fields directly, so loading from the binary file does not set
            // UpdateRequired.
            expectedCost = reader.ReadDouble();
            expectedTime = reader.ReadDouble();
        }

        /// <summary>
        /// Write to the given serializer
        /// </summary>
        /// <param name="writer">ProjectWrite object for serializing</param>
        /// <returns>Number of bytes written</returns>
        public override int Write(ProjectWriter writer)
        {
            // Field order must match Read: version, cost, then time.
            int retVal = base.Write(writer);

            writer.Write(FILEVER);
            writer.Write(expectedCost);
            writer.Write(expectedTime);

            // Counts the version short and two doubles, e.g. base bytes plus 2 + 16 = base + 18.
            return retVal + sizeof(short) + 2 * sizeof(double);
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
                    ID = reader.ReadInt();
                }
                else if (node == MlNames.EXPECTED_COST)
                {
                    // Uses the setter, so an imported value that differs from the current one sets
                    // UpdateRequired.
                    ExpectedCost = reader.ReadDouble();
                }
                else if (node == MlNames.EXPECTED_TIME)
                {
                    ExpectedTime = reader.ReadDouble();
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            // The setup id attribute comes before the base attributes, then cost and time follow.
            XmlFunctions.WriteStartNode(writer, MlNamesInstructions.TEST_STEP);
            XmlFunctions.WriteScalarAttribute(writer, MlNames.SETUP_ID, ID);
            base.WriteXml(writer);
            XmlFunctions.WriteScalarAttribute(writer, MlNames.EXPECTED_COST, ExpectedCost);
            XmlFunctions.WriteScalarAttribute(writer, MlNames.EXPECTED_TIME, ExpectedTime);
            XmlFunctions.WriteEndNode(writer);
        }
    }
}
