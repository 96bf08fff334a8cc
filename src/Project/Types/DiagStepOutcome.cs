using System;
using System.Linq;

using EVRALIX.Serialization;
using EVRALIX.Xml;

using EVRALIX.Project.IDs;

namespace EVRALIX.Project.Types
{
    /// <summary>
    /// Contains information about a possible outcome of a diagnostic step (including punches).
    /// </summary>
    internal class DiagStepOutcome : IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Creates a new instance of the diagnostic step outcome type.
        /// </summary>
        public DiagStepOutcome()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Initializes default values in the new outcome.
        /// </summary>
        public void InitializeDefaults()
        {
            ID = 0;
            Name = "";
            Value = null;
            Description = "";
            Interpretation_ID = 0;
        }



        #region IDSISerializer Members
        /// <summary>
        /// Version of the class layout we are saving in the file
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Reads this object from the provided file.
        /// </summary> 
        public void Read(ProjectReader reader)
        {
            // The version is read but not checked, so every saved layout must match the current
            // field order exactly.
            SBlockReader.ReadVersion(reader);
            ID = SBlockReader.ReadInt(reader);
            Name = SBlockReader.ReadString(reader);
            // A false flag means no value was saved, so no type byte or value object follows in
            // the file.
            if (!SBlockReader.ReadBool(reader))
            {
                Value = null;
            }
            else
            {
                // The byte holds the value's ValueType as written by Write; 0 selects
                // PrimitiveValue and any other byte selects CustomValue.
                byte valuetype = SBlockReader.ReadByte(reader);
                if (valuetype == 0)
                    Value = reader.ReadObject<PrimitiveValue>();
                else
                    Value = reader.ReadObject<CustomValue>();
            }
            Description = SBlockReader.ReadString(reader);
            Interpretation_ID = SBlockReader.ReadInt(reader);
        }

        /// <summary>
        /// Writes this object to the provided file.
        /// </summary> 
        public int Write(ProjectWriter writer)
        {
            int total = 0;
            SBlockWriter.WriteVersion(writer, FILEVER);
            SBlockWriter.WriteInt(writer, ID);
            total += SBlockWriter.WriteString(writer, Name);
            // The bool flag lets Read tell a missing value apart from a present one; Read expects
            // this exact order of flag, type byte, then object.
            if (this.Value == null)
            {
                SBlockWriter.WriteBool(writer, false);
            }
            else
            {
                SBlockWriter.WriteBool(writer, true);
                // This type byte must be written before the object so Read knows which class to
                // construct.
                SBlockWriter.WriteByte(writer, (byte)this.Value.ValueType);
                total += 1;
                if (Value.ValueType == ValueType.Primitive)
                    total += PBlockWriter.WriteObject(writer, (PrimitiveValue)Value);
                else
                    total += PBlockWriter.WriteObject(writer, (CustomValue)Value);
            }
            total += SBlockWriter.WriteString(writer, Description);
            SBlockWriter.WriteInt(writer, Interpretation_ID);
            // The returned size adds 11 fixed bytes to the counted string and value bytes;
            // changing the layout means updating this constant.
            return 11 + total;
        }
        #endregion


        #region Properties

        /// <summary>
        /// The unique identifier for this diag step outcome
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// The unique name for this diag step outcome
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The possible value of the diag step outcome.
        /// </summary>
        public Value Value { get; set; }

        /// <summary>
        /// A description of the diag step outcome.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The ID of the interpretation for this step.
        /// </summary>
        public int Interpretation_ID { get; set; }

        internal readonly string Error_ValueError = "Diagnostic Step [ID {0}] - Value data is invalid.";   // NOT LOCALIZABLE, Error message

        #endregion

        /// <summary>
        /// Returns a string that represents the entry's value.
        /// </summary>
        /// <returns>A string that represents the entry's value as string</returns>
        public override string ToString()
        {
            // Returns an empty string when Value is null, which InitializeDefaults and a false
            // flag in the file both leave it as.
            return this.Value == null ? "" : this.Value.ToString();
        }


        #region IXmlReader Members

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // The XML ID is a text key, turned into this outcome's integer ID through the shared
            // outcome ID list.
            if (NodeName == XmlObjectNames.ID)
                ID = DiagProcIDs.ProcIDs.SortedOutcomeIDs.ReceiveOutcomeID(reader.ReadString(NodeName), null);
            else if (NodeName == XmlObjectNames.Name)
                Name = reader.ReadString(NodeName);
            else if (NodeName == XmlObjectNames.Value)
                reader.ReadClass(NodeName, new MlReader.Import(ImportValue), Error_ValueError);
            else if (NodeName == XmlObjectNames.Description)
                Description = reader.ReadString(NodeName);
            else if (NodeName == XmlObjectNames.InterpretationID)
                Interpretation_ID = ProjectLoader.loader.FindInterpretationIntID(reader.ReadString(NodeName));
            else
                return false;
            return true;
        }

        /// <summary>
        /// Called for each child of the Value node; the element name picks the value class, and an
        /// unknown name returns false.
        /// </summary>
        bool ImportValue(MlReader reader, string NodeName)
        {
            if (NodeName == XmlObjectNames.Value)
                Value = reader.ReadClassData<PrimitiveValue>(NodeName);
            else if (NodeName == XmlObjectNames.CustomValue)
                Value = reader.ReadClassData<CustomValue>(NodeName);
            else
                return false;
            return true;
        }

        #endregion
    }
}
