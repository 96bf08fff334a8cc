/*
 * Holds an enclosure instruction's expected cost and expected time, and moves them between memory,
 * a binary project stream and XML. Each format lets the base class handle its shared data first
 * and then appends or consumes these two values. Read and Write must stay in the same order: base
 * data, a version number, cost, then time.
 */
namespace EVRALIX.Project.Instructions
{
    using EVRALIX;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;
    using System.Xml;

    internal class EnclosureInstructions : AbstractInstructions, IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Version number written ahead of this class's fields in the binary stream; it comes from
        /// the resource table, like the reset defaults.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        private double expectedCost;
        private double expectedTime;

        public override void Reset()
        {
            base.Reset();
            // Both values reset to the same resource-table default.
            expectedCost = ResourceArrays.GetDoubleElement(6);
            expectedTime = ResourceArrays.GetDoubleElement(6);
        }

        public override void Read(ProjectReader reader)
        {
            base.Read(reader);
            // Reads and drops the version number that Write puts here, so the two doubles that
            // follow are read from the right position.
            reader.ReadInt16();
            // Assigns the fields directly rather than through the properties, so loading does not
            // set UpdateRequired.
            expectedCost = reader.ReadDouble();
            expectedTime = reader.ReadDouble();
        }

        public override int Write(ProjectWriter writer)
        {
            int byteCount = base.Write(writer);
            writer.Write(FILEVER);
            writer.Write(expectedCost);
            writer.Write(expectedTime);
            // Reports the base count plus a fixed count from the resource table for the version
            // and the two doubles.
            return ResourceArrays.GetInt32Element(85) + byteCount;
        }

        public override bool Import(MlReader reader, string location)
        {
            // Locations the base class recognises take precedence; this class only checks the
            // remaining ones.
            if (base.Import(reader, location))
            {
                return true;
            }
            if (location == StringResolver.GetString(34668))
            {
                ID = XmlId.ReadID(reader, location);
                return true;
            }
            if (location == StringResolver.GetString(33707))
            {
                // Goes through the property, so an imported value that differs from the current
                // one sets UpdateRequired.
                ExpectedCost = reader.ReadDouble();
                return true;
            }
            if (location == StringResolver.GetString(33677))
            {
                ExpectedTime = reader.ReadDouble();
                return true;
            }
            return false;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ft");
            writer.WriteAttributeString("id", XmlConvert.ToString(id));
            base.WriteXml(writer);
            writer.WriteAttributeString("ec", XmlConvert.ToString(expectedCost));
            writer.WriteAttributeString("ex", XmlConvert.ToString(expectedTime));
            writer.WriteEndElement();
        }

        public override InstructionType type
        {
            get
            {
                return InstructionType.Enclosure;
            }
        }

        public double ExpectedCost
        {
            get
            {
                return this.expectedCost;
            }
            set
            {
                // Marks the instruction for update only when the value actually changes; assigning
                // the same value leaves UpdateRequired untouched.
                if (this.expectedCost != value)
                {
                    this.expectedCost = value;
                    base.UpdateRequired = true;
                }
            }
        }

        public double ExpectedTime
        {
            get
            {
                return this.expectedTime;
            }
            set
            {
                if (this.expectedTime != value)
                {
                    this.expectedTime = value;
                    base.UpdateRequired = true;
                }
            }
        }
    }
}
