/*
 * Describes a diagnostic action that narrows the suspect set, set up by a modifier and a coverage
 * type that default to Remove and CompleteCoverage. The pair is saved to and loaded from the
 * binary project format through Write and Read, imported from XML one element at a time, and shown
 * as text by ToString.
 */
using System;
using EVRALIX.Enums;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.DiagnosticActions
{

    class ReduceSuspectSet : DiagnosticAction, IDSISerializer, IXmlReader
    {

        public override DiagnosticActionType type { get { return DiagnosticActionType.ReduceSuspectSet; } }

        public ModifierType Modifier { get; set; }

        public CoverageType CoverageType { get; set; }

        public ReduceSuspectSet()
            : base()
        {
            InitializeFields();
        }

        /// <summary>
        /// Called by the constructor; it also resets both settings to their defaults when called
        /// again.
        /// </summary>
        public void InitializeFields()
        {
            this.Modifier = ModifierType.Remove;
            this.CoverageType = CoverageType.CompleteCoverage;
        }

        private static readonly Int16 FILEVER = 4;

        #region IDSISerializer Members

        public void Read(ProjectReader reader)
        {
            // The returned version is not used; the two bytes that follow must be read in the same
            // order that Write writes them.
            reader.GetMemberVersion();

            Modifier = (ModifierType)reader.ReadByte();
            this.CoverageType = (CoverageType)reader.ReadByte();
        }

        public int Write(ProjectWriter writer)
        {
            // The version number comes before the two settings, and each setting is narrowed to
            // one byte.
            writer.Write(FILEVER);

            writer.Write((byte)Modifier);
            writer.Write((byte)CoverageType);

            return 0;
        }
        #endregion

        public override string ToString()
        {
            return CoverageType.GetDescription() + " " + Modifier.GetModifierStringValue();
        }

        #region IXmlReader Members

        /// <summary>
        /// Only the Modifier and CoverageType elements are recognized and their text parsed; any
        /// other node name returns false and leaves the object unchanged.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Modifier")
            {
                this.Modifier = ModifierTypeClass.ParseModifierType(reader.ReadElementString(NodeName));
            }
            else
            {
                if (NodeName == "CoverageType")
                    this.CoverageType = CoverageTypeClass.ParseCoverageType(reader.ReadElementString(NodeName));
                else
                {
                    // not handled
                    return false;
                }
            }

            return true;
        }

        #endregion

    }

}
