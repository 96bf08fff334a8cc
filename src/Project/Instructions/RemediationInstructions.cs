/*
 * Holds one remediation instruction (item id, object id, remediation kind, expected time and
 * expected cost) on top of the AbstractInstructions base data. It moves that data three ways: to
 * and from the binary project stream through Read and Write, out to XML through WriteXml, and in
 * from XML through the explicit IXmlReader.Import. Read and Write must keep the same order: base
 * data first, then item id, object id, kind byte, time, cost and a trailing version short. The
 * public setters set UpdateRequired only when a value actually changes, while Reset and Read
 * assign the fields directly and leave the flag alone.
 */
using System.Xml;

using EVRALIX.Serialization;
using EVRALIX.Xml;

using RIXmlTags = XmlTags.RemediationInstructionXmlTags;

namespace EVRALIX.Project.Instructions
{
    /// <summary>
    /// An Instruction object that displays a problem remediation.
    /// </summary>
    internal class RemediationInstructions : AbstractInstructions, IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Written as the last short of each record; Read consumes it and discards it.
        /// </summary>
        private static readonly short FILEVER = 0x2;

        #region Instruction Members

        public override InstructionType type
        {
            get { return InstructionType.RemediationInstruction; }
        }

        public RemediationInstructions()
            : base()
        {
        }

        /// <summary>
        /// Restores the default values of this instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // The fields are assigned directly rather than through the properties, so resetting
            // does not set UpdateRequired.
            RemediationKind = default(RemediationType);
            Cost = 0.0;
            ObjectId = 0;
            Time = 0.0;
            ItemId = -1;
        }

        /// <summary>
        /// Reads the data of this instance from the data stream.
        /// </summary>
        /// <param name="a">The ProjectReader instance to read from.</param>
        public override void Read(ProjectReader a)
        {
            // The stream carries no tags, so these reads must follow exactly the order in which
            // Write emits the values.
            base.Read(a);
            ItemId = a.ReadInt32();
            ObjectId = a.ReadInt32();
            // The kind is stored as a single byte and cast back to the enum without a range check.
            RemediationKind = (RemediationType)a.ReadByte();
            Time = a.ReadDouble();
            Cost = a.ReadDouble();
            a.ReadShort(); // Read and ignore the file version.
        }

        /// <summary>
        /// Writes the data from this instance using the data stream.
        /// </summary>
        /// <param name="a">The ProjectWriter instance to write to.</param>
        /// <returns>The file size.</returns>
        public override int Write(ProjectWriter a)
        {
            int byteCount = base.Write(a);
            a.WriteInt32(ItemId);
            a.WriteInt32(ObjectId);

            a.WriteByte((byte)RemediationKind);
            a.WriteDouble(Time);
            a.WriteDouble(Cost);

            a.WriteShort(FILEVER);

            // Each value's size is added to what the base reported: 4 * 2 + 1 + 8 * 2 + 2 = 27
            // bytes more than base.Write returned.
            return byteCount + sizeof(int) * 2 + sizeof(byte) + sizeof(double) * 2 + sizeof(short);
        }

        #endregion

        #region Local Members

        /// <summary>
        /// These fields are public, and assigning them directly skips the change tracking done by
        /// the properties below.
        /// </summary>
        public int ItemId;
        public int ObjectId;
        public RemediationType RemediationKind;
        public double Cost;
        public double Time;

        public int Remediation_Item_ID
        {
            get { return ItemId; }
            set
            {
                // Assigning an equal value leaves UpdateRequired untouched; for the double
                // properties the comparison is exact, so any tiny difference counts as a change.
                if (ItemId != value)
                {
                    ItemId = value;
                    UpdateRequired = true;
                }
            }
        }

        public int Remediation_Object_ID
        {
            get { return ObjectId; }
            set
            {
                if (ObjectId != value)
                {
                    ObjectId = value;
                    UpdateRequired = true;
                }
            }
        }

        public RemediationType RemediationType
        {
            get { return RemediationKind; }
            set
            {
                if (RemediationKind != value)
                {
                    RemediationKind = value;
                    UpdateRequired = true;
                }
            }
        }

        public double ExpectedTime
        {
            get { return Time; }
            set
            {
                if (Time != value)
                {
                    Time = value;
                    UpdateRequired = true;
                }
            }
        }

        public double ExpectedCost
        {
            get { return Cost; }
            set
            {
                if (Cost != value)
                {
                    Cost = value;
                    UpdateRequired = true;
                }
            }
        }

        #endregion

        #region IXmlReader Members

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // The base class gets the first chance at each node, and a node it handles is not
            // examined here.
            if (!base.Import(reader, NodeName))
            {
                if (NodeName == RIXmlTags.ID)
                {
                    ID = reader.ReadInt32(NodeName);
                }
                else if (NodeName == RIXmlTags.RemediationItemID)
                {
                    // The values go through the properties, so importing a value that differs from
                    // the current one sets UpdateRequired.
                    Remediation_Item_ID = reader.ReadInt32(NodeName);
                }
                else if (NodeName == RIXmlTags.RemediationObjectID)
                {
                    Remediation_Object_ID = reader.ReadInt32(NodeName);
                }
                else if (NodeName == RIXmlTags.RemediationType)
                {
                    // The type is read back by its name, the same string that GetValue
                    // writes.
                    this.RemediationType = RemediationTypeClass.FromName(reader.ReadString(NodeName));
                }
                else if (NodeName == RIXmlTags.ExpectedCost)
                {
                    ExpectedCost = reader.ReadDouble(NodeName);
                }
                else if (NodeName == RIXmlTags.ExpectedTime)
                {
                    ExpectedTime = reader.ReadDouble(NodeName);
                }
                else
                {
                    // Reports that neither the base class nor this class recognised the node name.
                    return false;
                }
            }
            return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            // The base data and this instruction's own elements are nested inside one XrsHeader
            // element.
            writer.WriteStartElement(RIXmlTags.XrsHeader);
            base.WriteXml(writer);
            writer.WriteElementString(RIXmlTags.ID, id.ToString());
            writer.WriteElementString(RIXmlTags.RemediationItemID, ItemId.ToString());
            writer.WriteElementString(RIXmlTags.RemediationObjectID, ObjectId.ToString());
            // The kind is written as its StringValueAttribute text, the same name that Import
            // passes to RemediationTypeClass.FromName.
            writer.WriteElementString(RIXmlTags.RemediationType, RemediationKind.GetValue());
            // XmlConvert uses an invariant format, so the decimal separator does not depend on the
            // machine that writes the file.
            writer.WriteElementString(RIXmlTags.ExpectedTime, XmlConvert.ToString(Time));
            writer.WriteElementString(RIXmlTags.ExpectedCost, XmlConvert.ToString(Cost));
            writer.WriteEndElement();
        }

        #endregion

    }
}
