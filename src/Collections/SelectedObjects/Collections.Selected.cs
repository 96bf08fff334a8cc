/*
 * Keeps ViewCategory objects in a list ordered by ascending ID so that lookup, insertion and
 * removal can use a lower-bound binary search. InsertSorted and Remove keep that order, and
 * AddRangeSorted restores it with a full sort. AddCategory appends without sorting, so SortById
 * must run before ContainsId, FindById, InsertSorted or Remove can give correct results.
 * FindByName scans every item, so it works in any order. The indexer and enumerator expose the
 * list in its current order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.Views;
using EVRALIX.DataConverters;

namespace EVRALIX.Collections.SelectedObjects
{
    public class SelectedViewCategoryCollection : IEnumerable<ViewCategory>
    {
        #region Variables
        private List<ViewCategory> _list;
        #endregion

        public SelectedViewCategoryCollection()
        {
            _list = new List<ViewCategory>();
        }

        public ViewCategory this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        #region Methods
        /// <summary>
        /// Uses a binary search; the list is expected to be sorted by ID.
        /// </summary>
        /// <param name="Key">ID to find.</param>
        public bool ContainsId(int Key)
        {
            // Lower-bound search: the loop ends with low at the first index whose ID is not less
            // than Key. For example, with IDs [2,5,5,9] and Key 5, high moves 4→2→1 and low moves
            // 0→1, so index 1 is checked.
            var low = 0;
            var high = _list.Count;
            while (low < high)
            {
                // Taking half the distance from low avoids the overflow that low + high could
                // reach on very large lists.
                var middle = low + ((high - low) / 2);

                if (_list[middle].ID < Key)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            // low equals Count when the list is empty or every ID is below Key, so this guard
            // keeps the index in range.
            if (low < _list.Count)
            {
                if (_list[low].ID  == Key)
                {
                    return true;
                }
            }

            return false;
        }

        /// <param name="Key">Item to find.</param>
        public bool Contains(ViewCategory Key)
        {
            // Matches on ID alone, so a different object with the same ID counts as contained. A
            // null Key throws when its ID is read.
            return ContainsId(Key.ID);
        }

        /// <summary>
        /// Uses the same lower-bound search as ContainsId. If IDs repeat, it returns the first item
        /// with that ID, or null if there is none.
        /// </summary>
        public ViewCategory FindById(int Key)
        {
            var low = 0;
            var high = _list.Count;
            while (low < high)
            {
                var middle = low + ((high - low) / 2);

                if (_list[middle].ID < Key)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            if (low < _list.Count)
            {
                if (_list[low].ID == Key)
                {
                    return _list[low];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first item whose Name is equal, or null if none matches. Because it is a
        /// linear scan, it does not depend on the sort order.
        /// </summary>
        public ViewCategory FindByName(string Name)
        {
            for (int i = 0, count = _list.Count; i < count; i++) // This is done instead of a for each because .Count is called more than once, only want the first time it is checked.
            {
                if (_list[i].Name == Name)
                {
                    return _list[i];
                }
            }

            return null;
        }
        #endregion

        #region Accessors
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Setting this below Count makes List&lt;T&gt; throw ArgumentOutOfRangeException.
        /// </summary>
        public int Capacity
        {
            get
            {
                return _list.Capacity;
            }
            set
            {
                _list.Capacity = value;
            }
        }
        #endregion

        #region List
        public virtual bool InsertSorted(ViewCategory item)
        {
            var key = item.ID;
            var low = 0;
            var high = _list.Count;
            var count = high;
            while (low < high)
            {
                var middle = low + ((high - low) / 2);

                if (_list[middle].ID < key)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            // Returns false without inserting when item already sits at the lower-bound slot for
            // its ID.
            if (low < count)
            {
                if (_list[low] == item)
                {
                    return false;
                }
            }

            // low reaches count only when every existing ID is smaller, so the item is appended.
            // Otherwise it goes ahead of the first ID that is not smaller. For example, inserting
            // ID 5 into [3,7] gives low 1, which yields [3,5,7].
            if (low >= count)
            {
                _list.Add(item);
            }
            else
            {
                _list.Insert(low, item);
            }

            return true;
        }

        public virtual void AddRangeSorted(IEnumerable<ViewCategory> list)
        {
            // The whole list is re-sorted after appending. List.Sort is not stable, so items with
            // equal IDs may change their relative order.
            _list.AddRange(list);
            SortById();
        }

        public virtual void AddCategory(ViewCategory item)
        {
            // Appends at the end without keeping ID order.
            _list.Add(item);
        }

        public void SortById()
        {
            _list.Sort((o1,o2) => o1.ID.CompareTo(o2.ID));
        }

        public virtual bool Remove(ViewCategory item)
        {
            var low = 0;
            var high = _list.Count;
            while (low < high)
            {
                int middle;
                middle = low + ((high - low) / 2);

                if (_list[middle].ID < item.ID)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            
            // Removes only the item found at the lower-bound slot for its ID. In every other case
            // it returns false and the list is left unchanged.
            if (low < _list.Count)
            {
                if (_list[low] == item)
                {
                    _list.RemoveAt(low);
                    return true;
                }
            }

            return false;

        }

        public virtual void Clear()
        {
            _list.Clear();
        }
        #endregion

        #region ICollection
        public IEnumerator<ViewCategory> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
        /// <summary>
        /// Orders two categories by ascending ID, the same order SortById uses. The result is
        /// negative, zero or positive.
        /// </summary>
        internal static System.Int32 CompareIIDByID(EVRALIX.Project.Views.ViewCategory obj1, EVRALIX.Project.Views.ViewCategory obj2)
        {
            int a = obj1.ID;
            return a.CompareTo(obj2.ID);
        }
    }
}
