/*
 * Keeps IDObjectReference entries sorted by int ID, with at most one entry per ID. Add and Find
 * both run a lower-bound binary search over the list. Unlike LongSortedIDObjectReference, adding
 * to an existing ID does not reject the item. Instead, the item is appended to that entry's
 * References, so one ID can collect many items.
 */
using System.Collections.Generic;

namespace EVRALIX.Project.IDs
{
    internal class SortedIDObjectReference<T> : IEnumerable<IDObjectReference<T>>
        where T : class, IID, EVRALIX.Serialization.IDSISerializer, EVRALIX.Serialization.IDSIEmbeddedSerializer, new()
        
    {
        /// <summary>
        /// Kept ascending by ID because Add inserts only at the index the search finds.
        /// </summary>
        private List<IDObjectReference<T>> _list;

        public SortedIDObjectReference()
        {
            _list = new List<IDObjectReference<T>>();
        }

        public void Add(int id, T item)
        {
            // Binary Searching
            int l = 0;
            int r = _list.Count;
            
            // Ends with l at the first index whose ID is not below id, or at Count. Example: IDs
            // [2, 8], id 5 gives l = 1.
            while (l < r)
            {
                int m = l + ((r - l) / 2);
                if (_list[m].ID < id)
                {
                    l = m + 1;
                }
                else
                {
                    r = m;
                }
            }

            // A duplicate ID merges into the existing entry rather than creating a second entry
            // with that ID.
            if (l < _list.Count && _list[l].ID == id)
            {
                _list[l].References.Add(item);
                return;
            }

            // l equals Count when id is larger than every stored ID, so the new entry goes at the
            // end.
            if (l >= _list.Count)
            {
                _list.Add(new IDObjectReference<T>(id, item));
            }
            else
            {
                _list.Insert(l, new IDObjectReference<T>(id, item));
            }

        }

        /// <summary>
        /// Returns null when no entry has this ID.
        /// </summary>
        public IDObjectReference<T> Find(int id)
        {
            // Binary Searching
            int l = 0;
            int r = _list.Count;

            while (l < r)
            {
                int m = l + ((r - l) / 2);
                if (_list[m].ID < id)
                {
                    l = m + 1;
                }
                else
                {
                    r = m;
                }
            }

            if (l < _list.Count && _list[l].ID == id)
            {
                return _list[l];
            }
            return null;
        }

        public IEnumerator<IDObjectReference<T>> Enumerate()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator<IDObjectReference<T>> IEnumerable<IDObjectReference<T>>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
