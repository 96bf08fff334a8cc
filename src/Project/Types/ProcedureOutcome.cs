/*
 * Procedure outcome that extends Outcome with its own version stamp in the binary stream and a
 * name-based import that looks the ID up in a sorted outcome table.
 */
using System;
using System.Text;


using EVRALIX.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Types;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
    public class ProcedureOutcome : Outcome, IDSISerializer, IXmlReader
    {
        public ProcedureOutcome()
        {
        }

        private static readonly Int16 FILEVER = 5;
        public override void ResetFields()
        {
            base.ResetFields();
        }

        /// <summary>
        /// Base data comes first, then this class's Int16 version, matching the order in Write; the
        /// version value is discarded.
        /// </summary>
        public override void Read(ProjectReader aManager)
        {
            base.Read(aManager);
            aManager.ReadInt16();
        }

        public override int Write(ProjectWriter aManager)
        {
            int siz = base.Write(aManager);

            aManager.Write(FILEVER);

            // Base size plus the two version bytes.
            return siz + 2;
        }

        public override string ToString()
        {
            // Empty string when Value is null.
            return Value == null ? "" : Value.ToString();
        }

        public override Boolean Import(MlReader aReader, String aNodeName)
        {
            // Checked before base.Import, so this node sets both Name and ID here and the base
            // never sees it.
            if (aNodeName == StringResolver.GetString(82626))
            {
                Name = aReader.ReadString(aNodeName);
                ID = DiagProcIDs.ProcIDs.SortedOutcomeIDs[Name];
                return true;
            }
            else if (base.Import(aReader, aNodeName))
            {
                return true;
            }
            return false;
        }
    }
}
