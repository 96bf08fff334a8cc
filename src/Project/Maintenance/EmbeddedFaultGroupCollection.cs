/*
 * Keeps fault groups from maintenance-procedure diagnostic steps in a list sorted by execution ID,
 * with at most one group per ID. UpsertFaultGroup and ContainsExecutionId use the same lower-bound
 * binary search, and inserts go at the found position so the order holds. The collection is stored
 * as a version number, a record count and the records in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EVRALIX.Serialization;
using EVRALIX.Reports;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Maintenance
{
    internal class EmbeddedFaultGroupCollection : IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Ascending by ID with no duplicate IDs; both binary searches depend on this.
        /// </summary>
        private List<EmbeddedFaultGroup> _list;

        #region Constructor

        public EmbeddedFaultGroupCollection()
        {
            _list = new List<EmbeddedFaultGroup>();
        }

        #endregion

        #region UpsertFaultGroup


        public void UpsertFaultGroup(DiagnosticStep step, Workbench.WorkbenchDiagnostic wb)
        {
            // The type pattern is false when step or its Execution is null, so this also guards
            // the dereferences below.
            if (!(step?.Execution is MaintenanceProcedureExecution))
                return;
            if (step.Execution.type == ExecutionType.RECOMMENDED_ACTION)
                return;
            if (wb == null)
                return;
            // If there isn't a fault group, bail now
            if (step.FaultGroup == null)
                return;

            // This list is sorted by node ID
            // Find where this should be inserted by a binary search
            int ID = step.Execution.ID;
            int iHigh = _list.Count;

            int iLow = 0;
            while (iLow < iHigh)
            {
                // Lower-bound search for the first entry whose ID is not less than ID. With IDs
                // [3, 7, 9], ID 7 ends at 1 (already present), ID 8 ends at 2 (inserted before 9),
                // and ID 12 ends at 3 (appended).
                int iMid = (iHigh + iLow) / 2;
                if (_list[iMid].ID < ID)
                    iLow = iMid + 1;
                else
                    iHigh = iMid;
            }
            // If this ID is already allocated, then do nothing, return
            if (iLow < _list.Count && _list[iLow].ID == ID)
                return;

            // Create new EmbeddedFaultGroup
            EmbeddedFaultGroup efg = EmbeddedFaultGroup.CreateFromDiagnostic(step, wb);
            // A null result leaves the list unchanged.
            if (efg == null)
                return;

            // Insert into list at iLow
            if (iLow == _list.Count)
                _list.Add(efg);
            else
                _list.Insert(iLow, efg);
        }

        #endregion

        #region ContainsExecutionId


        public bool ContainsExecutionId(int ID)
        {
            // binary search of the list
            int iLow = 0;
            int iHigh = _list.Count;
            while (iLow < iHigh)
            {
                int iMid = (iHigh + iLow) / 2;
                // This is the same lower-bound search as in UpsertFaultGroup, and the check below
                // confirms the ID is an exact match.
                if (_list[iMid].ID >= ID)
                    iHigh = iMid;
                else
                    iLow = iMid + 1;
            }
            if (iLow < _list.Count && _list[iLow].ID == ID)
                return true;
            return false;
        }

        #endregion

        #region IDSIEmbeddedSerializer implementation

        private static short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void ReadEmbeddedFormat(ProjectReader file)
        {
            file.ReadVersionNumber();

            // count of records
            int i, Count = file.ReadInt32();
            // Appends without clearing the list. The sort order survives because
            // WriteEmbeddedFormat writes records in list order.
            for (i = 0; i < Count; i++)
                _list.Add(file.ReadEmbeddedObject<EmbeddedFaultGroup>());
        }

        public int WriteEmbeddedFormat(ProjectWriter file)
        {
            file.WriteVersionNumber(EmbeddedFILEVER);
            int Count = _list.Count, i, len = 0;
            // Write the count
            file.WriteInt32(Count);

            for (i = 0; i < Count; i++)
            {
                EmbeddedFaultGroup efg = _list[i];

                len += file.WriteEmbeddedObject(efg);
            }
            // For example, two objects of 10 bytes each give 6 + 20 = 26.
            return 6 + len;         // length: sizeof(Int16) + sizeof(Int32), plus the length of the objects 
        }

        #endregion



    }
}
