using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Project.Design
{
    public class ClassificationItemDisplayCollection : System.Collections.Generic.IEnumerable<ClassificationItem>
    {
        private EventHandler CollectionChanged;
        private List<ClassificationItem> _list;

        #region gud... event stuff
        /// <summary>
        /// Occurs when the contents or the order of the collection change
        /// </summary>
        public event EventHandler CollectionChangedEvent
        {
            add { CollectionChanged += value; }
            remove { CollectionChanged -= value; }
        }
        /// <summary>
        /// Fires the <see cref="CollectionChangedEvent"/> event
        /// </summary>
        /// <param name="e">Information about what changed</param>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        #endregion

        public int Count
        {
            get { return this._list.Count; }
        }

        public ClassificationItemDisplayCollection()
        {
            this._list = new List<ClassificationItem>();
        }

        /// <summary>
        /// Gets item in collection at specified index
        /// </summary>
        public ClassificationItem this[int index]
        {
            get
            {
                // Out-of-range positions give null rather than throwing.
                if (index >= _list.Count || index < 0)
                {
                    return null;
                }
                else
                {
                    return _list[index];
                }
            }
        }

        /// <summary>
        /// Removes all items from the collection
        /// </summary>
        public void Clear()
        {
            // Clear fires no change event.
            _list.Clear();
        }

        /// <summary>
        /// Adds specified item to the collection, keeping it ordered by Index
        /// </summary>
        public void Add(ClassificationItem a)
        {
            if (a == null)
                return;

            //using binary search find the correct index for the new item
            int idxMin = 0;
            int idxMax = _list.Count;
            int idxMid;
            int indexOfA = a.Index;
            while (idxMin < idxMax)
            {
                idxMid = idxMin + (idxMax - idxMin) / 2;

                // The search assumes the list is sorted by Index; it finds the first position
                // whose Index is not below the new one. Example: Indexes 0,1,3 and a new item with
                // Index 2 give position 2.
                if (_list[idxMid].Index < indexOfA)
                {
                    idxMin = idxMid + 1;
                }
                else
                {
                    idxMax = idxMid;
                }
            }
            //see if the found index hold that value
            if (idxMin < _list.Count && _list[idxMin].Index == indexOfA)
            {
                //check for identity, so the user can change classifications at will!
                if (_list[idxMin] == a)
                    return;

                // Only reached when idxMin < Count, so the Add branch never runs here; the new
                // item lands before the old holder of that Index and RenumberIndexes then shifts
                // it and every later item up by one.
                if (idxMin == _list.Count)
                    _list.Add(a);
                else
                    _list.Insert(idxMin, a);
                // Renumbering keeps Index equal to list position, which MoveUp, MoveDown and the
                // binary searches rely on.
                this.RenumberIndexes();
            }
            else
            {
                if (idxMin == _list.Count)
                    _list.Add(a);
                else
                    _list.Insert(idxMin, a);
            }
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes specified Item from the collection
        /// </summary>
        public bool Remove(ClassificationItem a)
        {
            if (a == null)
                return false;

            //using binary search find the index of the item
            int idxMin = 0;
            int idxMax = _list.Count;
            int idxMid;
            int indexOfA = a.Index;
            while (idxMin < idxMax)
            {
                idxMid = idxMin + (idxMax - idxMin) / 2;

                if (_list[idxMid].Index < indexOfA)
                {
                    idxMin = idxMid + 1;
                }
                else
                {
                    idxMax = idxMid;
                }
            }
            //see if the found index hold that value
            if (idxMin < _list.Count && _list[idxMin].Index == indexOfA && _list[idxMin] == a)
            {
                _list.RemoveAt(idxMin);

                // Closes the gap left by the removed item. Example: removing Index 1 from 0,1,2
                // renumbers the old 2 to 1.
                for (idxMin = 0; idxMin < _list.Count; idxMin++)
                    _list[idxMin].Index = idxMin;

                OnCollectionChanged(EventArgs.Empty);

                return true;
            }
            else
            {
                return false;
            }
        }

        public ClassificationItem MoveUp(ClassificationItem a)
        {
            // Index 0 is the top; null means nothing moved.
            if (a == null || a.Index == 0)
                return null;

            ClassificationItem c = FindByIndex(a.Index - 1);
            if (c == null)
                return null;
            // The two items swap Index values, then the list is resorted so position matches Index
            // again.
            c.Index++;
            a.Index--;

            this.SortByIndex();
            OnCollectionChanged(EventArgs.Empty);

            return c;
        }

        public ClassificationItem MoveDown(ClassificationItem a)
        {
            // The last position cannot move down; this relies on Index equalling list position.
            if (a == null || a.Index == this._list.Count - 1)
                return null;

            ClassificationItem c = FindByIndex(a.Index + 1);
            if (c == null)
                return null;
            c.Index--;
            a.Index++;

            this.SortByIndex();
            OnCollectionChanged(EventArgs.Empty);

            return c;
        }

        /// <summary>
        /// Fires no event; callers that change order through it must notify listeners themselves.
        /// </summary>
        public void SortByIndex()
        {
            _list.Sort(CompareByIndex);
        }

        /// <summary>
        /// Compares c1 and c2 by Index
        /// </summary>
        private int CompareByIndex(ClassificationItem c1, ClassificationItem c2)
        {
            // Null entries sort after all others in both comparers.
            if (c1 == null)
                return c2 == null ? 0 : 1;
            if (c2 == null)
                return -1;

            int i = c1.Index;

            return i.CompareTo(c2.Index);
        }

        public void SortByName()
        {
            _list.Sort(CompareByName);
            // After a name sort, Index is rewritten so later Index lookups and moves follow the
            // new order.
            RenumberIndexes();
            OnCollectionChanged(EventArgs.Empty);
        }

        public void RenumberIndexes()
        {
            int c = _list.Count;
            for (int i = 0; i < c; i++)
            {
                _list[i].Index = i;
            }
        }

        private int CompareByName(ClassificationItem c1, ClassificationItem c2)
        {
            if (c1 == null)
                return c2 == null ? 0 : 1;
            if (c2 == null)
                return -1;

            // Culture-sensitive and case-sensitive comparison of Name; null names sort first.
            return String.Compare(c1.Name, c2.Name);
        }

        /// <summary>
        /// Binary searches the list for the item with the specified Index
        /// </summary>
        /// <param name="i">The Index to search for</param>
        /// <returns>The item, or null if not found</returns>
        public ClassificationItem FindByIndex(int i)
        {
            List<ClassificationItem> l = this._list;
            int s = _list.Count;
            int min = 0;
            int max = s;
            int m;
            while (min < max)
            {
                m = min + (max - min) / 2;
                if (l[m].Index < i)
                {
                    min = m + 1;
                }
                else
                {
                    max = m;
                }
            }
            // Returns null when the Index is past the end or absent, including on an empty list.
            if (min >= s || _list[min].Index != i)
            {
                return null;
            }
            else
            {
                return l[min];
            }
        }

        /// <summary>
        /// Linearly searches for the specified Item, by its Name
        /// </summary>
        /// <param name="s">The Name to search for, it must match exactly</param>
        /// <returns>The item, or null if not found</returns>
        public ClassificationItem FindByName(string s)
        {
            int c = Count;
            for (int i = 0; i < c; i++)
            {
                // Exact ordinal match; the first item with that Name wins if names repeat.
                if (_list[i].Name == s)
                {
                    return (_list[i]);
                }
            }
            return null;
        }

        public IEnumerator<ClassificationItem> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
