/*
 * Keeps fault groups in a list that the binary-search lookups, AddUnique and Remove expect to be
 * in ascending ID order. AddUnique inserts at the searched position and AddRange re-sorts after
 * appending, so both keep that order. Add only appends, so it needs a later Sort unless the new ID
 * is the largest. FindByName scans the list linearly, and the indexer and enumerators expose
 * entries in stored order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EVRALIX;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.Collections.SelectedObjects
{
    public class SelectedFaultGroupCollection : IEnumerable<FaultGroup>
    {
        private List<FaultGroup> _list;

        public SelectedFaultGroupCollection()
        {
            _list = new List<FaultGroup>();
        }
        
        public FaultGroup this[Int32 index]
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
				// Halving the gap instead of averaging iStart and iEnd keeps their sum from
				// overflowing. The loop ends at the first index whose ID is not below iID.
				iMiddle = iStart + ((iEnd - iStart) / 2);
				if (_list[iMiddle].ID < iID)
					iStart = iMiddle + 1;
				else
					iEnd = iMiddle;
			}
			// With IDs 3, 7, 9 and iID 8, the search ends at iStart 2, whose ID is 9, so this
			// returns false. With iID 7 it ends at index 1, which matches.
			if ((iStart < _list.Count) && (_list[iStart].ID == iID))
				return true;

			return false;
		}
		
		public Boolean Contains(FaultGroup oFaultGroup)
        {
            return ContainsId(oFaultGroup.ID);
        }

        public FaultGroup FindByID(Int32 iID)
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

        public FaultGroup FindByName(String sName)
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
            set { _list.Capacity = value; }
        }

		public virtual Boolean AddUnique(FaultGroup oFaultGroup)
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

			if ((iStart < _list.Count) && (_list[iStart].ID == iID))
				return false;

			 // iStart equals Count when iID exceeds every stored ID, as 10 does after 3, 7, 9, so
			 // the entry is appended. Otherwise it goes before the first larger ID.
			 if (iStart >= _list.Count)
                _list.Add(oFaultGroup);
            else
                _list.Insert(iStart, oFaultGroup);
			
			return true;
		}

        public virtual void AddRange(IEnumerable<FaultGroup> oFaultGroups)
        {
            _list.AddRange(oFaultGroups);
            // Sorting restores ID order after the append; entries with duplicate IDs are kept.
            Sort();
        }

        public virtual void Add(FaultGroup oFaultGroup)
        {
            // Appends without sorting, so searches may miss this entry until Sort runs, unless its
            // ID is the largest.
            _list.Add(oFaultGroup);
        }

        public void Sort()
        {
            _list.Sort(delegate (FaultGroup o1, FaultGroup o2) { return o1.ID.CompareTo(o2.ID); });
        }

        public virtual Boolean Remove(FaultGroup oFaultGroup)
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

            // The found entry is compared with == rather than by ID. When IDs repeat, only the
            // first entry with that ID is checked.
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

        public IEnumerator<FaultGroup> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        internal static int CompareIIDByID(FaultGroup obj1, FaultGroup obj2)
        {
            return obj1.ID.CompareTo(obj2.ID);
        }
    }
}
