using System;
using System.Collections;
using System.Collections.Generic;

using EVRALIX.Collections;
using EVRALIX.Project.Design;

namespace EVRALIX.Collections.SelectedObjects
{
    /// <summary>
    /// Collection of selected failure modes kept sorted by ID.
    /// </summary>
    public class SelectedFailureModeCollection : IEnumerable<FailureMode>, IEnumerable
    {
        /// <summary>
        /// Entries must stay in ascending ID order, because every ID lookup, insert and remove
        /// below relies on a binary search over this list.
        /// </summary>
        private List<FailureMode> _list;
        
        public SelectedFailureModeCollection()
        {
            _list = new List<FailureMode>();
        }

        #region --- List Interface ---
        /// <summary>
        /// Gets the element at the specified index
        /// </summary>
        public FailureMode this[int index]
        {
            get { return this._list[index]; }
        }

        /// <summary>
        /// Searches F.M. with the specified ID using Binary Search algorithm
        /// </summary>
        public bool ContainsId(int id)
        {
            int firstIndex, lastIndex, index;
            firstIndex = 0;
            lastIndex = this._list.Count;

            // This finds the first position whose ID is not less than id. For IDs [3, 7, 9], id 7
            // ends at 1 and id 8 ends at 2; an empty list skips the loop.
            while (firstIndex < lastIndex)
            {
                // The midpoint is taken as an offset from firstIndex, so the sum of the two bounds
                // is never formed and cannot overflow.
                index = firstIndex + (lastIndex - firstIndex) / 2;
                if (this._list[index].ID < id)
                    firstIndex = index + 1;
                else
                    lastIndex = index;
            }
            // When every ID is smaller than id, the search lands one past the end, and that slot
            // must not be indexed.
            if (firstIndex >= this._list.Count) return false;
            if (this._list[firstIndex].ID == id) return true;
            return false;
        }
        /// <summary>
        /// Searches F.M. with the specified Object using Binary Search algorithm
        /// </summary>
        public bool ContainsObject(FailureMode obj)
        {
            return this.ContainsId(obj.ID);
        }

        /// <summary>
        /// Searches F.M. with the specified ID using Binary Search algorithm
        /// </summary>
        public FailureMode FindById(int id)
        {
            int firstIndex, lastIndex, index;
            firstIndex = 0;
            lastIndex = this._list.Count;

            // This is the same lower-bound search as ContainsId; when IDs repeat, it returns the
            // first entry with that ID.
            while (firstIndex < lastIndex)
            {
                index = firstIndex + (lastIndex - firstIndex) / 2;
                if (this._list[index].ID < id)
                    firstIndex = index + 1;
                else
                    lastIndex = index;
            }
            if (firstIndex >= this._list.Count) return null;
            if (this._list[firstIndex].ID == id) return this._list[firstIndex];
            return null;
        }

        /// <summary>
        /// Searches F.M. with the specified name using Sequential Search algorithm
        /// </summary>
        public FailureMode FindByName(string name)
        {
            // Name order is unrelated to ID order, so this scans every entry. The comparison is
            // ordinal and case-sensitive, and the first match in ID order wins.
            int i, count;
            count = this._list.Count;
            for (i = 0; i < count; i++)
            {
                if (string.Equals(_list[i].Name, name))
                    return _list[i];
            }
            return null;
        }

        /// <summary>
        /// Gets the number of elements actually contained in the list
        /// </summary>
        public int Count
        {
            get { return this._list.Count; }
        }
        /// <summary>
        /// Gets or sets the number of elements that the list can contain
        /// </summary>
        public int Capacity
        {
            get { return this._list.Capacity; }
            // List rejects a capacity below Count with ArgumentOutOfRangeException.
            set { this._list.Capacity = value; }
        }
        /// <summary>
        /// Adds an object to the list
        /// </summary>
        public virtual bool InsertSorted(FailureMode obj)
        {
             // ID must be unique 
            int firstIndex,lastIndex,index;
            firstIndex=0;
            lastIndex=this._list.Count ;

            // lastIndex ends at the slot where obj keeps the order. For IDs [2, 5, 8], an obj with
            // ID 6 goes in at 2.
            while ( firstIndex < lastIndex) {
                index = firstIndex + (lastIndex - firstIndex) / 2;
                if (this._list[index].ID < obj.ID )
                    firstIndex = index + 1;
                else
                    lastIndex = index;
            }
            // An ID larger than all others goes at the end, so there is no entry there to compare
            // against.
            if(lastIndex >= this._list.Count) {
                this._list.Add(obj);
                return true;
            }
            // This compares references, and it only checks the first entry with a matching ID.
            if(_list[lastIndex] == obj)
                return false;

            this._list.Insert(lastIndex, obj);
            return true;
        }

        public virtual void AddRangeAndSort(IEnumerable<FailureMode> arr)
        {
            // The order is broken until Sort runs, so both steps belong together.
            this._list.AddRange(arr);
            Sort();
        }
        /// <summary>
        /// Adds an object to the end the list without checking.
        /// </summary>
        public virtual void AppendItem(FailureMode obj)
        {
            // This skips ordering. Searches stay correct only if IDs arrive in ascending order or
            // Sort is called afterwards.
            this._list.Add(obj);
        }
        /// <summary>
        /// Sorts the elements of the list by ID.
        /// </summary>
        public void Sort()
        {
            // List.Sort is not stable, so entries that share an ID may come out in any order.
            this._list.Sort(delegate(FailureMode o1, FailureMode o2) { return CompareIIDByID(o1, o2); });
        }

        /// <summary>
        /// Removes the object from the list.
        /// </summary>
        public virtual bool RemoveSorted(FailureMode obj)
        {
             // ID must be unique 
            int firstIndex,lastIndex,index;
            firstIndex=0;
            lastIndex=this._list.Count ;

            while ( firstIndex < lastIndex) {
                index = firstIndex + (lastIndex - firstIndex) / 2;
                if (this._list[index].ID < obj.ID )
                    firstIndex = index + 1;
                else
                    lastIndex = index;
            }
            // An obj whose ID is above all others lands past the end, so the bounds check has to
            // come first.
            if(lastIndex < this._list.Count ) {
               // Only the same instance found at the first matching ID is removed. Otherwise the
               // list is left unchanged.
               if(this._list[lastIndex] == obj)
               {
                  this._list.RemoveAt(lastIndex);
                  return true;
               }
            }			
            return false;
        }
        /// <summary>
        /// Removes all the elements from the list.
        /// </summary>
        public virtual void Clear()
        {
            this._list.Clear();
        }
        /// <summary>
        /// Returns an enumerator that can iterate through the list.
        /// </summary>
        public IEnumerator<FailureMode> GetEnumerator()
        {
            return this._list.GetEnumerator() ;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
        #endregion
        /// <summary>
        /// This compares by ID only and reads both arguments without a null check, so null entries
        /// cannot be sorted.
        /// </summary>
        internal static int CompareIIDByID(FailureMode obj1, FailureMode obj2)
        {
            return obj1.ID.CompareTo(obj2.ID);
        }
    }
}
