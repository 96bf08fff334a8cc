/*
 * Holds ViewDetails objects in a list kept in ascending ID order, so that lookup, sorted insertion
 * and removal each find their slot with a lower-bound binary search. FindByName ignores the order
 * and checks entries one by one. AddRange re-sorts after appending and InsertSorted inserts in
 * place. Add only appends, so Sort must follow before searching by ID again.
 */
using System.Collections;
using System.Collections.Generic;

using EVRALIX.Project.Views;

namespace EVRALIX.Collections.SelectedObjects
{
    public class SelectedViewDetailsCollection : IEnumerable<ViewDetails>
    {
        /// <summary>
        /// Every ID search depends on this list being in ascending ID order.
        /// </summary>
        private List<ViewDetails> _list;

        public SelectedViewDetailsCollection()
        {
            _list = new List<ViewDetails>();
        }

        public ViewDetails this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// Standard lower-bound search. If the list is empty, hi starts at 0, the loop is skipped,
        /// and the bounds test returns false.
        /// </summary>
        public bool ContainsId(int iid)
        {
            int lo = 0;
            int hi = _list.Count;
            while (lo < hi) // faster than <=, esp. when no match
            {
                // Equivalent to lo + (hi - lo) / 2, since the minus is applied before the shift.
                // The result stays inside [lo, hi).
                int mid = lo + (hi - lo >> 1); // divide by 2, never gets bigger than the list
                if (_list[mid].ID >= iid)
                {
                    hi = mid;
                }
                else
                {
                    lo = mid + 1;
                }
            }

            if (lo < _list.Count && _list[lo].ID == iid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks only at the ID, not the object itself. Passing null throws when ID is read.
        /// </summary>
        public bool Contains(ViewDetails iid)
        {
            return ContainsId(iid.ID);
        }

        /// <summary>
        /// Same search as ContainsId. With IDs [3,8] and iid 4: mid 1 sets hi to 1, mid 0 sets lo
        /// to 1, and entry 8 does not match, so the method returns null.
        /// </summary>
        public ViewDetails FindById(int iid)
        {
            int lo = 0;
            int hi = _list.Count;
            while (lo < hi) // faster than <=, esp. when no match
            {
                int mid = lo + (hi - lo >> 1); // divide by 2, never gets bigger than the list
                if (_list[mid].ID >= iid)
                {
                    hi = mid;
                }
                else
                {
                    lo = mid + 1;
                }
            }

            if (lo < _list.Count && _list[lo].ID == iid)
            {
                return _list[lo];
            }

            return null;
        }

        /// <summary>
        /// Returns the first entry whose Name is equal to name, or null. This scan does not rely on
        /// sort order.
        /// </summary>
        public ViewDetails FindByName(string name)
        {
            int c = _list.Count;
            for (int i = 0; i < c; ++i)
            {
                if (_list[i].Name == name)
                {
                    return _list[i];
                }
            }

            return null;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        }

        public virtual bool InsertSorted(ViewDetails value)
        {
            int iid = value.ID;
            int lo = 0;
            int hi = _list.Count;
            while (lo < hi) // faster than <=, esp. when no match
            {
                int mid = lo + (hi - lo >> 1); // divide by 2, never gets bigger than the list
                if (_list[mid].ID >= iid)
                {
                    hi = mid;
                }
                else
                {
                    lo = mid + 1;
                }
            }

            // The existing entry at lo is compared with == to the new value. Any other entry with
            // the same ID is not checked, so the new value goes in before it.
            if (lo < _list.Count && _list[lo] == value)
            {
                return false;
            }

            if (lo >= _list.Count)
            {
                _list.Add(value);
            }
            else
            {
                // Inserting at lo shifts later entries one place right, which keeps IDs ascending.
                _list.Insert(lo, value);
            }

            return true;
        }

        public virtual void AddRange(IEnumerable<ViewDetails> rng)
        {
            _list.AddRange(rng);
            // Sorting after appending puts the new items into ID order. Items with equal IDs may
            // not keep their relative order.
            Sort();
        }

        public virtual void Add(ViewDetails value)
        {
            _list.Add(value);
        }

        public void Sort()
        {
            _list.Sort((o1, o2) => o1.ID.CompareTo(o2.ID));
        }

        public virtual bool Remove(ViewDetails value)
        {
            int iid = value.ID;
            int lo = 0;
            int hi = _list.Count;
            while (lo < hi) // faster than <=, esp. when no match
            {
                int mid = lo + (hi - lo >> 1); // divide by 2, never gets bigger than the list
                if (_list[mid].ID >= iid)
                {
                    hi = mid;
                }
                else
                {
                    lo = mid + 1;
                }
            }

            // Removal succeeds only for the lower-bound entry with this ID. A matching object that
            // sits after another entry with the same ID is left in place, and the method returns
            // false.
            if (lo < _list.Count && _list[lo] == value)
            {
                _list.RemoveAt(lo);
                return true;
            }

            return false;
        }

        public virtual void Clear()
        {
            _list.Clear();
        }

        public IEnumerator<ViewDetails> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Compares two entries by ID, giving ascending order, the same as the lambda used by Sort.
        /// </summary>
        internal static int CompareIIDByID(ViewDetails obj1, ViewDetails obj2)
        {
            int i = obj1.ID;
            return i.CompareTo(obj2.ID);
        }
    }
}
