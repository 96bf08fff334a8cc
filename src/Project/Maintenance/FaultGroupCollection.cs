/*
 * Keeps a list of FaultGroup objects with lookup by ID, a change flag, and both XML and embedded
 * binary serialization. InsertSorted and FindByStepID binary-search the list and rely on it being
 * in ascending ID order. AddFaultGroup, Import, AddRange and ReadEmbeddedFormat append without
 * sorting, so SortByID may be needed before lookups. Groups loaded through Import forward their
 * update notifications into UpdateRequired, which raises StateChanged. Close removes every
 * StateChanged subscriber, disposes the groups and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using EVRALIX.Serialization;
using EVRALIX.Xml;

using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Project.Views;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Maintenance
{
    public class FaultGroupCollection : IXmlReader, IEnumerable<FaultGroup>, IDSIEmbeddedSerializer
    {
        public event EventHandler StateChanged;
        private List<FaultGroup> list;
        /// <summary>
        /// Setting this through UpdateRequired raises StateChanged; RefreshAll clears the field
        /// directly, so clearing it fires no event.
        /// </summary>
        private Boolean updateRequired;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        public Boolean UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // The event is raised on every set, even when the value does not change.
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void RefreshAll()
        {
            updateRequired = false;                                     // No need to check faultGroup updateRequired state.
            // Each group's own update state is reset as well.
            for (Int32 idx = list.Count - 1; idx >= 0; idx--)
                list[idx].ResetUpdateState();
        }

        public FaultGroup FirstFaultGroup
        {
            // Returns null when the collection is empty rather than throwing.
            get { return list.Count > 0 ? list[0] : null; }
        }

        public FaultGroupCollection()
        {
            list = new List<FaultGroup>();
        }

        /// <summary>
        /// Goes through InsertSorted, so a group whose ID is already present is dropped without any
        /// signal.
        /// </summary>
        public void Add(FaultGroup fga) => InsertSorted(fga);
        public FaultGroup Find(Int32 id) => FindByStepID(id);
        public void Release() => Close();

        public void Close()
        {
            DetachHandlers(true);
            GC.SuppressFinalize(this);
        }

        public void DetachHandlers(Boolean state)
        {
            // With false nothing is detached, disposed or cleared.
            if (!state)
                return;

            if(StateChanged != null)
            {
                // GetInvocationList returns an array, so the loop is not affected as handlers are
                // removed from the event.
                foreach(Delegate e in StateChanged.GetInvocationList())
                {
                    EventHandler eh = (EventHandler)e;
                    StateChanged -= eh;
                }
            }

            // The collection disposes the groups it holds, so callers must not use them after
            // Close.
            foreach (FaultGroup faultGroup in list)
                faultGroup.Dispose();
            list.Clear();
        }

        public FaultGroup this[Int32 index]
        {
            get { return list[index]; }
            // Replacing an entry can break the ID order that FindByStepID and InsertSorted depend
            // on.
            set { list[index] = value; }
        }

        public FaultGroup AddFaultGroup(FaultGroupLocation faultGroupLocation, WorkbenchDiagnostic wbDiagnostic)
        {
            // NextStepID is one above the current maximum, so appending keeps an ascending list in
            // order; for IDs 0, 2, 5 the new group gets 6.
            FaultGroup fg = new FaultGroup(NextStepID, faultGroupLocation, wbDiagnostic);
            list.Add(fg);
            return fg;
        }

        public FaultGroup AddFaultGroup(FaultGroupLocation faultGroupLocation, ProjectData projData, DiagnosticStep ds, DiagnosticDefaults defaults) => AddFaultGroupWithDefaults(faultGroupLocation, projData, ds, defaults);

        public FaultGroup AddFaultGroupWithDefaults(FaultGroupLocation faultGroupLocation, ProjectData projData, DiagnosticStep ds, DiagnosticDefaults defaults)
        {
            FaultGroup fg = new FaultGroup(NextStepID, faultGroupLocation, projData, ds, defaults);
            list.Add(fg);
            return fg;
        }

        /// <summary>
        /// Lower-bound binary search for the first ID not less than fga.ID. For IDs 1, 3, 7 and new
        /// ID 4, middle 1 moves left to 2, then middle 2 moves right to 2, so 4 is inserted at
        /// index 2.
        /// </summary>
        public void InsertSorted(FaultGroup fga)
        {
            if (list.Count == 0)
            {
                list.Add(fga);
                return;
            }

            int left = 0;
            int right = list.Count;

            while (left < right)
            {
                int middle = left + (right - left) / 2;
                if (list[middle].ID < fga.ID)
                    left = middle + 1;
                else
                    right = middle;
            }

            if (left < list.Count && list[left].ID == fga.ID)
                return;

            list.Insert(left, fga);
        }

        public FaultGroup FindByStepID(Int32 stepID) // Binary Search of list.
        {
            Int32 A = 0;
            Int32 count = list.Count;
            Int32 B = count;
            while (A < B)
            {
                Int32 C = A + (B - A) / 2;
                if (list[C].ID < stepID)
                    A = C + 1;
                else
                    B = C;
            }
            // A is now the first index whose ID is not below stepID; the result is null if that
            // index is past the end or holds a different ID.
            if (A < count && list[A].ID == stepID)
                return list[A];
            return null;
        }

        /// <summary>
        /// Only "Step" elements are consumed; false lets the caller handle any other element name.
        /// </summary>
        public Boolean Import(MlReader r, string name)
        {
            if (name.Equals("Step"))
            {
                FaultGroup step = r.ReadClassData<FaultGroup>(name);
                list.Add(step);
                // Only groups read here are subscribed; groups added by other methods do not set
                // UpdateRequired.
                step.UpdateStateChanged += new EventHandler(faultGroup_UpdateStateChanged);
                return true;
            }
            return false;
        }

        private void faultGroup_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        public void WriteXml(XmlWriter w)
        {
            w.WriteStartElement("FaultGroupCollection");
            foreach (FaultGroup fg in list)
                fg.WriteXml(w);
            w.WriteEndElement();
        }

        #region IEnumerable<FaultGroup> Members

        public IEnumerator<FaultGroup> GetFaultGroupEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable<FaultGroup> Members

        IEnumerator<FaultGroup> IEnumerable<FaultGroup>.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        public Int32 Count
        {
            get { return list.Count; }
        }

        public void RemoveAt(Int32 index)
        {
            list.RemoveAt(index);
        }

        public Boolean Remove(FaultGroup fga)
        {
            return list.Remove(fga);
        }

        public void Clear()
        {
            list.Clear();
        }

        public void ForEachGroup(Action<FaultGroup> action)
        {
            list.ForEach(action);
        }

        public Int32 NextStepID
        {
            // Gaps left by removals are never reused; for IDs 0 and 4 the next ID is 5.
            get { return (list.Count == 0) ? 0 : list.Max(faultGroup => faultGroup.ID) + 1; }
        }

        public void SortByID()
        {
            // Restores the ascending order that the binary searches require after unsorted
            // appends.
            list.Sort(CompareByID);
        }

        private Int32 CompareByID(FaultGroup fg1, FaultGroup fg2)
        {
            int id = fg1.ID;
            return id.CompareTo(fg2.ID);
        }

        public void AddRange(IEnumerable<FaultGroup> collection)
        {
            list.AddRange(collection);
        }

        #region IDSIEmbeddedSerializer Members

        /// <summary>
        /// Version value passed to BeginWriting in WriteEmbeddedFormat, read once when the type is
        /// initialized.
        /// </summary>
        private static readonly Int16 EmbeddedFILEVER = (Int16)ResourceArrays.GetInt32Element(5);

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.BeginReading();

            // The stored count comes first, followed by that many embedded objects.
            Int32 count = reader.ReadInt();
            FaultGroup fg;
            for (Int32 idx = 0; idx < count; idx++)
            {
                fg = reader.ReadEmbeddedObject<FaultGroup>();
                // Objects read back as null are skipped, so Count can end up lower than the stored
                // count.
                if (fg != null)
                    list.Add(fg);
            }
        }

        public Int32 WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.BeginWriting(EmbeddedFILEVER);
            Int32 msgLength = 0;

            Int32 count = Count;
            writer.Write(count);
            for (Int32 idx = 0; idx < count; idx++)
                msgLength += writer.WriteEmbeddedObject(list[idx]);

            // Adds 2 * sizeof(UInt16), which is 4, to the summed lengths returned per object;
            // three objects of 10 each give 34.
            return 2 * sizeof(System.UInt16) + msgLength;
        }

        #endregion
    }
}
