/*
 * Holds repair-item group lists keyed by ID and offers ID lookup, name lookup, ordered insertion
 * and removal over one private list. InsertSorted keeps the order by inserting where its binary
 * search lands, and AddRange restores the order with Sort. Add only appends, so a Sort is needed
 * afterward unless the new ID is the largest. Contains delegates to ContainsId, and FindByID runs
 * the same search but returns the entry or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EVRALIX;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.Collections.SelectedObjects
{
    /// <summary>
    /// Keeps repair-item groups in a list ordered by ascending ID; every ID lookup, InsertSorted and
    /// Remove binary searches it and depends on that order.
    /// </summary>
    public class SelectedRepairItemGroupCollection : IEnumerable<FaultGroupRepairItemHashList>
    {
        /// <summary>
        /// This is the only store; its position order is what the indexer and enumerators expose.
        /// </summary>
        private List<FaultGroupRepairItemHashList> _list;

        public SelectedRepairItemGroupCollection()
        {
            _list = new List<FaultGroupRepairItemHashList>();
        }

        public FaultGroupRepairItemHashList this[Int32 index]
        {
            get { return _list[index]; }
        }

        public Boolean ContainsId(Int32 iID)
        {
            Int32 iStart;
            Int32 iMiddle;
            Int32 iEnd;

            iStart = 0;
            iEnd = _list.Count;

            while (iStart < iEnd)
            {
                // Halving the gap avoids overflowing iStart + iEnd. The loop stops at the first
                // index whose ID is not less than iID.
                iMiddle = iStart + ((iEnd - iStart) / 2);
                if (_list[iMiddle].ID < iID)
                    iStart = iMiddle + 1;
                else
                    iEnd = iMiddle;
            }
            // With IDs 2, 5, 8 and iID 5, the range narrows to index 1, which matches. iID 6 ends
            // at index 2 with ID 8, so the result is false. An empty list leaves iStart at 0 and
            // returns false.
            if ((iStart < _list.Count) && (_list[iStart].ID == iID))
                return true;

            return false;
        }

        public Boolean Contains(FaultGroupRepairItemHashList oFaultGroup)
        {
            return ContainsId(oFaultGroup.ID);
        }

        public FaultGroupRepairItemHashList FindByID(Int32 iID)
        {
            Int32 iStart;
            Int32 iMiddle;
            Int32 iEnd;

            iStart = 0;
            iEnd = _list.Count;

            while (iStart < iEnd)
            {
                iMiddle = iStart + ((iEnd - iStart) / 2);
                if (_list[iMiddle].ID < iID)
                    iStart = iMiddle + 1;
                else
                    iEnd = iMiddle;
            }
            if ((iStart < _list.Count) && (_list[iStart].ID == iID))
                return _list[iStart];
            else
                return null;
        }

        public FaultGroupRepairItemHashList FindByName(String sName)
        {
            for (Int32 i = 0; i < _list.Count; i++)
                if (_list[i].Name.Equals(sName))
                    return _list[i];

            return null;
        }

        public Int32 Count
        {
            get { return _list.Count; }
        }

        public Int32 Capacity
        {
            get { return _list.Capacity; }
            // List<T> throws ArgumentOutOfRangeException if the new capacity is below Count.
            set { _list.Capacity = value; }
        }

        public virtual Boolean InsertSorted(FaultGroupRepairItemHashList oFaultGroup)
        {
            Int32 iStart;
            Int32 iMiddle;
            Int32 iEnd;
            Int32 iID;

            iID = oFaultGroup.ID;
            iStart = 0;
            iEnd = _list.Count;

            while (iStart < iEnd)
            {
                iMiddle = iStart + ((iEnd - iStart) / 2);
                if (_list[iMiddle].ID < iID)
                    iStart = iMiddle + 1;
                else
                    iEnd = iMiddle;
            }

            // An ID already present means no insert, so each ID appears once when entries come
            // only through InsertSorted.
            if ((iStart < _list.Count) && (_list[iStart].ID == iID))
                return false;

            // iStart equals Count when iID exceeds every stored ID, so the entry is appended. For
            // example, iID 6 with IDs 2, 5, 8 is inserted at index 2, before 8.
            if (iStart >= _list.Count)
                _list.Add(oFaultGroup);
            else
                _list.Insert(iStart, oFaultGroup);

            return true;
        }

        public virtual void AddRange(IEnumerable<FaultGroupRepairItemHashList> oFaultGroups)
        {
            _list.AddRange(oFaultGroups);
            // List.Sort is not stable, so entries sharing an ID may change their relative order;
            // duplicates are kept.
            Sort();
        }

        public virtual void Add(FaultGroupRepairItemHashList oFaultGroup)
        {
            _list.Add(oFaultGroup);
        }

        public void Sort()
        {
            // Int32.CompareTo orders the IDs ascending without subtracting them.
            _list.Sort(delegate (FaultGroupRepairItemHashList o1, FaultGroupRepairItemHashList o2) { return o1.ID.CompareTo(o2.ID); });
        }

        public virtual Boolean Remove(FaultGroupRepairItemHashList oFaultGroup)
        {
            Int32 iStart;
            Int32 iMiddle;
            Int32 iEnd;
            Int32 iID;

            iID = oFaultGroup.ID;
            iStart = 0;
            iEnd = _list.Count;

            while (iStart < iEnd)
            {
                iMiddle = iStart + ((iEnd - iStart) / 2);
                if (_list[iMiddle].ID < iID)
                    iStart = iMiddle + 1;
                else
                    iEnd = iMiddle;
            }

            // Only the first entry with the matching ID is examined. It must compare equal to
            // oFaultGroup under ==, so a shared ID alone is not enough to remove it.
            if ((iStart < _list.Count) && (_list[iStart] == oFaultGroup))
            {
                _list.RemoveAt(iStart);
                return true;
            }
            else
                return false;

        }

        public virtual void Clear()
        {
            _list.Clear();
        }

        public IEnumerator<FaultGroupRepairItemHashList> GetEnumerator()
        {
            // Changing the collection while enumerating makes the List enumerator throw
            // InvalidOperationException.
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        internal static int CompareIIDByID(FaultGroupRepairItemHashList obj1, FaultGroupRepairItemHashList obj2)
        {
            // Gives the same ascending-ID order as the delegate in Sort.
            return obj1.ID.CompareTo(obj2.ID);
        }
    }
}
