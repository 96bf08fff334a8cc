/*
 * Keeps LongIDObjectReference entries in a list sorted by their 64-bit ID, with no two entries
 * sharing an ID. Every insert and lookup uses the same lower-bound binary search over that list.
 * Keys built from two ints are packed the same way as in the LongIDObjectReference constructor.
 * Enumeration returns entries in ascending ID order.
 */
using System.Collections.Generic;

namespace EVRALIX.Project.IDs
{
    internal class LongSortedIDObjectReference<T1, T2> : IEnumerable<LongIDObjectReference<T1, T2>>
        where T1 : class, IID, EVRALIX.Serialization.IDSISerializer, new()
        where T2 : class, new()
    {
        /// <summary>
        /// Stays sorted ascending by ID without duplicates because AddSorted is the only method
        /// that adds entries.
        /// </summary>
        private List<LongIDObjectReference<T1, T2>> _list;

        public LongSortedIDObjectReference()
        {
            _list = new List<LongIDObjectReference<T1, T2>>();
        }

        public bool AddSortedByParts(int primaryId, int secondaryId, T1 reference1, T2 reference2)
        {
            ulong key = ((ulong)primaryId << 32) | (ulong)secondaryId;
            return AddSorted(key, reference1, reference2);
        }

        /// <summary>
        /// Same as AddSortedByParts: returns false when the packed key is already present.
        /// </summary>
        public bool Add(int primaryId, int secondaryId, T1 reference1, T2 reference2) => AddSortedByParts(primaryId, secondaryId, reference1, reference2);

        /// <summary>
        /// Finds the first index whose ID is not below key, then inserts there. Example: IDs [5,
        /// 9], key 7: m=1, 9&lt;7 fails so r=1; m=0, 5&lt;7 so l=1; the list becomes [5, 7, 9].
        /// </summary>
        public bool AddSorted(ulong key, T1 reference1, T2 reference2)
        {
            int l = 0;
            int r = _list.Count;

            while (l < r)
            {
                // Written as l + (r - l) / 2 so the int sum l + r cannot overflow on large lists.
                int m = l + ((r - l) / 2);
                if (_list[m].ID < key)
                {
                    l = m + 1;
                }
                else
                {
                    r = m;
                }
            }

            // A key that is already present is rejected: the list stays unchanged and the passed
            // references are not stored.
            if (l < _list.Count && _list[l].ID == key)
            {
                return false;
            }

            if (l >= _list.Count)
            {
                _list.Add(new LongIDObjectReference<T1, T2>(key, reference1, reference2));
            }
            else
            {
                _list.Insert(l, new LongIDObjectReference<T1, T2>(key, reference1, reference2));
            }

            return true;
        }

        /// <summary>
        /// Uses the same search as AddSorted and returns null when no entry has the packed key.
        /// </summary>
        public LongIDObjectReference<T1, T2> FindByParts(int primaryId, int secondaryId)
        {
            ulong key = ((ulong)primaryId << 32) | (ulong)secondaryId;
            int l = 0;
            int r = _list.Count;

            while (l < r)
            {
                int m = l + ((r - l) / 2);
                if (_list[m].ID < key)
                {
                    l = m + 1;
                }
                else
                {
                    r = m;
                }
            }

            if (l < _list.Count && _list[l].ID == key)
            {
                return _list[l];
            }

            return null;
        }

        /// <summary>
        /// The List enumerator throws if entries are added while it is in use.
        /// </summary>
        public IEnumerator<LongIDObjectReference<T1, T2>> Enumerate()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator<LongIDObjectReference<T1, T2>> IEnumerable<LongIDObjectReference<T1, T2>>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
