/*
 * Stores Function objects in a list kept in ascending ID order with no two sharing an ID, and
 * enumerates them in that order. Each lookup and insert runs the same lower-bound binary search on
 * ID. AddIfAbsent inserts at the index it finds, which is what keeps the list sorted. Changed
 * handlers run after an insert but not when the ID is already present.
 */
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Design
{
    internal class SortedFunctionCollection : IEnumerable<Function>
    {
        private EventHandler CollectionChanged; //Event Handler object.
        private List<Function> _list;

        public int Count => _list.Count;

        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }

        }

        public SortedFunctionCollection()
        {
            _list = new List<Function>();
        }

        /// <summary>
        /// maxCapacity only presizes the backing list; the list still grows past it when more
        /// functions are added.
        /// </summary>
        public SortedFunctionCollection(int maxCapacity)
        {
            _list = new List<Function>(maxCapacity);
        }


        //return true if the function element is in this collection.
        public bool Contains(int fID)
        {
            int length = _list.Count;
            int low = 0;
            int high = length;

            // Narrows [low, high) until low is the first index whose ID is not below fID, or Count
            // when all IDs are smaller.
            while (low != high)
            {
                int mid = low + (high - low) / 2;
                if (_list[mid].ID < fID)
                    low = mid + 1;
                else
                    high = mid;
            }

            return (low < length && _list[low].ID == fID);
        }

        //Add a function element to this collection.

        public bool AddIfAbsent(Function f)
        {
            int fID = f.ID;
            int length = _list.Count;
            int low = 0;
            int high = length;

            while (low != high)
            {
                int mid = low + (high - low) / 2;
                if (_list[mid].ID < fID)
                    low = mid + 1;
                else
                    high = mid;
            }

            // Example with IDs 2, 5, 8: fID 5 stops at index 1 and returns false; fID 9 ends with
            // low equal to Count 3 and is appended; fID 6 ends at index 2 and is inserted before
            // 8.
            if (low < length && _list[low].ID == fID)
                return false;
            else if (low == length)       //faster if adding at the end
                _list.Add(f);
            else
                _list.Insert(low, f);

            OnCollectionChanged(EventArgs.Empty);

            return true;
        }

        public Function FindById(int fID)
        {
            int length = _list.Count;
            int low = 0;
            int high = length;

            while (low != high)
            {
                int mid = low + (high - low) / 2;
                if (_list[mid].ID < fID)
                    low = mid + 1;
                else
                    high = mid;
            }

            if (low < length && _list[low].ID == fID)
            {
                // make sure it returns the first match
                return _list[low];
            }

            return null;
        }

        //Remove all elements from this collection.
        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// Yields functions in ascending ID order; inserting a new function during a foreach makes
        /// the List enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<Function> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        public event EventHandler Changed
        {
            add { CollectionChanged = (EventHandler)Delegate.Combine(CollectionChanged, value); }
            remove { CollectionChanged = (EventHandler)Delegate.Remove(CollectionChanged, value); }
        }

        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

    }
}
