/*
 * Keeps a list of OverlayReference items ordered by ascending FilenameHash so they can be found,
 * added and removed with binary search. Different items can share a hash, so each search first
 * finds the lowest position for the hash and then scans the neighbouring entries with the same
 * hash, comparing them with ==. InsertSorted and RemoveSorted keep the order. AddItem only
 * appends, and AddRangeAndSort appends and then re-sorts, so after AddItem the caller must call
 * SortByFilenameHash before searching.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project.Overlays;
using System.Collections;

namespace EVRALIX.Collections.SelectedObjects
{
    public class SelectedOverlayReferenceCollection : IEnumerable<OverlayReference>
    {
        #region Private Members

        /// <summary>
        /// Backing list. Contains, InsertSorted and RemoveSorted all assume it is ordered by
        /// FilenameHash.
        /// </summary>
        private List<OverlayReference> _list;

    #endregion

        #region Constructors
        public SelectedOverlayReferenceCollection()
        {
            _list = new List<OverlayReference>();
        }
        #endregion Constructors

        #region Public Properties
        public OverlayReference this[int index]
        {
            get
            {
                return this._list[index];
            }
        }
        #endregion Properties

        #region Search Functions
        // BinarySearch
        public bool Contains(OverlayReference overlayReference)
        {
            // With high starting at Count - 1, low ends on the first entry whose hash is not below
            // filenameHash, or on the last entry when every hash is smaller. On an empty list the
            // loop is skipped and low stays 0.
            int filenameHash = overlayReference.FilenameHash;
            int low = 0;
            int high = _list.Count - 1;
            int mid;

            while (low < high)
            {
                mid = (low + high) / 2;

                if (_list[mid].FilenameHash < filenameHash)
                    low = mid + 1;
                else
                    high = mid;
            }

            // The low < Count check covers the empty list, where low is 0 but no element exists.
            if (low < _list.Count && _list[low] == overlayReference)
                return true;

            // We must check left and right each as the list CAN contain duplicate FilenameHash but different Filenames - collision
            int left = low - 1;
            // In sorted order, entries with the same hash sit next to each other. Scanning outward
            // from low until the hash changes reaches every candidate for ==.
            int right = low + 1;
            while (left >= 0 && _list[left].FilenameHash == filenameHash)
            {
                if (_list[left] == overlayReference)
                    return true;
                else
                    left--;
            }
            // The right < Count guard stops the indexer from throwing past the end of the list.
            while (right >= 0 && right < _list.Count && _list[right].FilenameHash == filenameHash)
            {
                if (_list[right] == overlayReference)
                    return true;
                else
                    right++;
            }

            // Reached when no entry with this hash compares equal to overlayReference.
            return false;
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

        public virtual bool InsertSorted(OverlayReference item)
        {
            // A value of -1 means the item is appended. It stays -1 when the list is empty or
            // every stored hash is smaller than the new one.
            int index = -1;
            {
                int filenameHash = item.FilenameHash;

                int high = _list.Count;
                int low = 0;
                int mid;
                while (low < high)
                {
                    // Writing the midpoint as low + (high - low) / 2 keeps the sum from
                    // overflowing. Because high starts at Count, low can end at Count. Example:
                    // hashes [3, 7, 7, 9] and a new hash 7 give mids 2, 1 and 0, so low ends at 1.
                    mid = low + ((high - low) / 2);

                    if (_list[mid].FilenameHash < filenameHash)
                        low = mid + 1;
                    else
                        high = mid;
                }
                // low is the zero based index out of bounds or containing element

                if (low < _list.Count)
                {
                    if (_list[low] == item)
                        return false; // item already exists
                    else
                    {
                        // We must check left and right each as the list CAN contain duplicate FilenameHash but different Filenames - collision
                        int left = low - 1;
                        int right = low + 1;
                        // If any neighbour with the same hash matches by ==, the item is rejected,
                        // so no item is stored twice. A colliding but unequal item is placed at
                        // low, in front of the other entries with that hash.
                        while (left >= 0 && _list[left].FilenameHash == filenameHash)
                        {
                            if (_list[left] == item)
                                return false; // item already exists
                            else
                                left--;
                        }
                        while (right >= 0 && right < _list.Count && _list[right].FilenameHash == filenameHash)
                        {
                            if (_list[right] == item)
                                return false; // item already exists
                            else
                                right++;
                        }
                    }

                    index = low;
                }
            }

            // Inserting at the lowest position for the hash keeps the ascending order without a
            // full sort.
            if (index == -1)
                _list.Add(item);
            else
                _list.Insert(index, item);

            return true;
        }

        public virtual void AddRangeAndSort(IEnumerable<OverlayReference> enumerable)
        {
            // AddRange may bring in unordered items or ones already present. The sort restores the
            // order the searches need, but it does not remove duplicates.
            _list.AddRange(enumerable);
            SortByFilenameHash();
        }

        public virtual void AddItem(OverlayReference item)
        {
            // Appends without keeping the order, so SortByFilenameHash must run before the
            // binary-search methods are used.
            _list.Add(item);
        }

        public void SortByFilenameHash()
        {
            // List.Sort is not stable, so entries with equal hashes may swap places. The searches
            // cope with this by scanning every neighbour that shares the hash.
            _list.Sort(CompareByFilenameHash);
        }

        public virtual bool RemoveSorted(OverlayReference item)
        {
            int filenameHash = item.FilenameHash;

            // Uses the same lowest-position search as InsertSorted, then the same neighbour scan.
            // It removes only the first entry that matches by == and returns straight away.
            int high = _list.Count;
            int low = 0;
            int mid;
            while (low < high)
            {
                mid = low + ((high - low) / 2);

                if (_list[mid].FilenameHash < filenameHash)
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

            // We must check left and right each as the list CAN contain duplicate FilenameHash but different Filenames - collision
            int left = low - 1;
            int right = low + 1;
            while (left >= 0 && _list[left].FilenameHash == filenameHash)
            {
                if (_list[left] == item)
                {
                    // item exists - remove it
                    _list.RemoveAt(left);
                    return true;
                }
                else
                    left--;
            }
            while (right >= 0 && right < _list.Count && _list[right].FilenameHash == filenameHash)
            {
                if (_list[right] == item)
                {
                    // item exists - remove it
                    _list.RemoveAt(right);
                    return true;
                }
                else
                    right++;
            }

            // False means nothing matched and the list is unchanged.
            return false;
        }

        public virtual void ClearItems()
        {
            _list.Clear();
        }

        public IEnumerator<OverlayReference> GetEnumerator()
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
        /// Compares with int.CompareTo rather than subtracting the hashes, so large hashes of
        /// opposite sign cannot overflow.
        /// </summary>
        internal static int CompareByFilenameHash(OverlayReference obj1, OverlayReference obj2)
        {
            int i = obj1.FilenameHash;
            return i.CompareTo(obj2.FilenameHash);
        }
        #endregion Serialization
    }
}
