/*
 * Keeps report configurations in a list ordered by ascending ID, so that ContainsId, FindById,
 * InsertSorted and Remove can all find entries with the same lower-bound binary search, while
 * FindByName scans the whole list. The order holds only while entries arrive through InsertSorted
 * or AddRange, which re-sorts after appending. Add appends at the end, so after Add the caller
 * must call Sort before relying on any lookup by ID. The indexer and enumeration expose the list
 * in its current order.
 */
using System.Collections;
using System.Collections.Generic;

using EVRALIX.Project.Text;
using EVRALIX.Workbench.Reports;

namespace EVRALIX.Collections.SelectedObjects
{
    public class SelectedReportConfigurationLayoutCollection : IEnumerable<IReportConfiguration>
    {
        /// <summary>
        /// Backing store. Lookups by ID assume it is sorted ascending by ID, and entries with
        /// duplicate IDs end up next to each other.
        /// </summary>
        private List<IReportConfiguration> _list;

        public SelectedReportConfigurationLayoutCollection()
        {
            _list = new List<IReportConfiguration>();
        }

        public IReportConfiguration this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// The loop leaves lo at the first entry whose ID is not less than iid, or at Count if
        /// there is none. For IDs [2,5,5,9] and iid 5: mid 2 sets hi to 2, mid 1 sets hi to 1, mid
        /// 0 sets lo to 1, so index 1 is checked.
        /// </summary>
        public bool ContainsId(int iid)
        {
            int lo = 0;
            int hi = _list.Count;
            while (lo < hi) // faster than <=, esp. when no match
            {
                // The subtraction binds before the shift, so this adds (hi - lo) / 2 to lo and
                // avoids computing lo + hi.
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

            // lo equals Count when every ID is smaller than iid, so the bounds test must run
            // before the index.
            if (lo < _list.Count && _list[lo].ID == iid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches by ID only, so a different object with the same ID also counts. A null argument
        /// throws on reading ID.
        /// </summary>
        public bool Contains(IReportConfiguration iid)
        {
            return ContainsId(iid.ID);
        }

        public IReportConfiguration FindById(int iid)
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
        /// Linear scan that works whatever the order. It returns the first entry whose Name equals
        /// name by ordinal string comparison, or null if none does.
        /// </summary>
        public IReportConfiguration FindByName(string name)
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

        /// <summary>
        /// Setting a value below Count makes List throw ArgumentOutOfRangeException.
        /// </summary>
        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        }

        public virtual bool InsertSorted(IReportConfiguration value)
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

            // Only the first entry with this ID is compared, by reference because the type is an
            // interface. A different object with an equal ID is inserted in front of the existing
            // ones.
            if (lo < _list.Count && _list[lo] == value)
            {
                return false;
            }

            // With lo at Count, appending keeps the ascending order because every existing ID is
            // smaller.
            if (lo >= _list.Count)
            {
                _list.Add(value);
            }
            else
            {
                _list.Insert(lo, value);
            }

            return true;
        }

        public virtual void AddRange(IEnumerable<IReportConfiguration> rng)
        {
            _list.AddRange(rng);
            // Re-sorting restores ID order after the append. List.Sort is not stable, so entries
            // that share an ID may swap places.
            Sort();
        }

        public virtual void Add(IReportConfiguration value)
        {
            _list.Add(value);
        }

        public void Sort()
        {
            _list.Sort((o1, o2) => o1.ID.CompareTo(o2.ID));
        }

        public virtual bool Remove(IReportConfiguration value)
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

            // Only the lower-bound entry is compared. If several entries share this ID, the value
            // is removed only when it is the first of them; otherwise the method returns false.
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

        public IEnumerator<IReportConfiguration> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Orders by ascending ID, the same order as the lambda in Sort, in a form that can be
        /// passed as a Comparison delegate.
        /// </summary>
        internal static int CompareIIDByID(IReportConfiguration obj1, IReportConfiguration obj2)
        {
            int i = obj1.ID;
            return i.CompareTo(obj2.ID);
        }
    }
}
