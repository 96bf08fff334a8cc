/*
 * Keeps a list of TestResultsReference items ordered by ascending ID, so lookups by ID use binary
 * search. InsertSorted and RemoveSorted keep that order. AddItem only appends, so SortById must
 * follow it before any ID search, while AddRangeAndSort sorts for itself. Lookup by name does not
 * use the order and scans every entry.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project.Tests.Results;
using System.Collections;

namespace EVRALIX.Collections.SelectedObjects
{
    public class SelectedTestResultsReferenceCollection : IEnumerable<TestResultsReference>
    {
        #region Private Members

        /// <summary>
        /// Backing list, kept in ascending ID order for ContainsId, FindById, InsertSorted and
        /// RemoveSorted.
        /// </summary>
        private List<TestResultsReference> _list;

    #endregion

        #region Constructors
        public SelectedTestResultsReferenceCollection()
        {
            _list = new List<TestResultsReference>();
        }
        #endregion Constructors

        #region Public Properties
        public TestResultsReference this[int index]
        {
            get
            {
                return this._list[index];
            }
        }
        #endregion Properties

        #region Search Functions
        // BinarySearch
        public bool ContainsId(int id)
        {
            // Example: IDs [2, 5, 8] with id 8 give mid 1; since 5 < 8, low becomes 2 and the loop
            // ends on the entry with ID 8. With id 10, low also ends at 2, and because 8 is not 10
            // the result is false.
            int low = 0;
            int high = _list.Count - 1;
            int mid;

            while (low < high)
            {
                mid = (low + high) / 2;

                if (_list[mid].ID < id)
                    low = mid + 1;
                else
                    high = mid;
            }

            // On an empty list high is -1 and the loop is skipped. The low < Count check then
            // returns false without touching the indexer.
            return (low < _list.Count && _list[low].ID == id);
        }
        public bool Contains(TestResultsReference trr)
        {
            // Matches on ID alone, so any stored entry with the same ID counts, even if it is a
            // different object.
            return ContainsId(trr.ID);
        }
        public TestResultsReference FindById(int id)
        {
            int low = 0;
            int high = _list.Count - 1;
            int mid;

            while (low < high)
            {
                mid = (low + high) / 2;

                if (_list[mid].ID < id)
                    low = mid + 1;
                else
                    high = mid;
            }

            // Returns null when no entry has the ID, so callers must check for null.
            return (low < _list.Count && _list[low].ID == id) ? _list[low] : null;
        }
        public TestResultsReference FindByName(string name)
        {
            int count = _list.Count;
            // A linear scan, because the list is ordered by ID and not by name. It returns the
            // first entry whose Name matches through EqualsIgnoreCase, or null if none does.
            for (int i = 0; i < count; i++)
            {
                if (_list[i].Name.EqualsIgnoreCase(name))
                    return _list[i];
            }
            return null;
        }
        #endregion

        #region Collection Members

        public int Count
        {
            get { return _list.Count; }
        }

        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        }

        public virtual bool InsertSorted(TestResultsReference item)
        {
            int index = -1;
            {
                int id = item.ID;

                int high = _list.Count;
                int low = 0;
                int mid;
                while (low < high)
                {
                    mid = low + ((high - low) / 2);

                    if (_list[mid].ID < id)
                        low = mid + 1;
                    else
                        high = mid;
                }
                // low is the zero based index out of bounds or containing element
                
                if (low < _list.Count)
                {
                    // Only the entry at the lowest position for the ID is compared by ==. An
                    // unequal item with the same ID is inserted in front of it.
                    if (_list[low] == item)
                        return false; // item already exists

                    index = low;
                }
            }

            // When low reached Count, every stored ID is smaller, so the item is appended at the
            // end.
            if (index == -1)
                _list.Add(item);
            else
                _list.Insert(index, item);

            return true;
        }

        public virtual void AddRangeAndSort(IEnumerable<TestResultsReference> enumerable)
        {
            _list.AddRange(enumerable);
            // The sort restores ID order after AddRange but leaves any duplicate IDs in place.
            SortById();
        }

        public virtual void AddItem(TestResultsReference item)
        {
            // Appends without keeping the order.
            _list.Add(item);
        }

        public void SortById()
        {
            // List.Sort is not stable, so entries with equal IDs may end up in any relative order.
            _list.Sort(CompareIIDByID);
        }

        public virtual bool RemoveSorted(TestResultsReference item)
        {
            int id = item.ID;

            // Uses the same lowest-position search as InsertSorted, and removes the item only if
            // the entry at that position matches by ==.
            int high = _list.Count;
            int low = 0;
            int mid;
            while (low < high)
            {
                mid = low + ((high - low) / 2);

                if (_list[mid].ID < id)
                    low = mid + 1;
                else
                    high = mid;
            }
            // low is the zero based index out of bounds or containing element

            if (low < _list.Count && _list[low] == item)
            {
                // item already exists - remove it
                _list.RemoveAt(low);
                return true;
            }

            return false;
        }

        public virtual void ClearItems()
        {
            _list.Clear();
        }

        public IEnumerator<TestResultsReference> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        #endregion
        #region Serialization

        private static readonly short FILEVER = 5;

        /// <summary>
        /// Orders by ID using int.CompareTo, which cannot overflow the way subtracting two IDs
        /// could.
        /// </summary>
        internal static int CompareIIDByID(TestResultsReference obj1, TestResultsReference obj2)
        {
            int i = obj1.ID;
            return i.CompareTo(obj2.ID);
        }
        #endregion Serialization
    }
}
