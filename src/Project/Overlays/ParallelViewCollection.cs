/*
 * Keeps a set of ParallelView items ordered by ascending HierID so that lookups, inserts and
 * removals can find a position by binary search over that key. Changes made through
 * InsertOrReplace, Remove, RemoveByHierID and AddRange set UpdateRequired, which raises
 * StateChanged, and UpdateAllViews later clears the flag on the collection and its views. Add,
 * Clear and ReadClassXml change the list without sorting it or raising the event, so sorted order
 * after them depends on a later SortByHierID. The collection also writes itself in a binary
 * project format and as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Overlays
{
    internal class ParallelViewCollection : IEnumerable, IDSISerializer
    {
        /// <summary>
        /// Backing delegate for StateChanged; the add and remove accessors below replace it
        /// atomically.
        /// </summary>
        private EventHandler UpdateStateChanged;

        public event EventHandler StateChanged
        {
            add
            {
                EventHandler currentHandler = UpdateStateChanged;
                EventHandler oldHandler = null;
                // Rebuilds the combined delegate and swaps it in only if no other thread changed
                // the field meanwhile; on a lost race it retries with the value CompareExchange
                // returned.
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)System.Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
            remove
            {
                EventHandler currentHandler = UpdateStateChanged;
                EventHandler oldHandler = null;
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)System.Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }
        private void OnUpdateStateChanged(System.EventArgs e)
        {
            // Does nothing when no handler is attached.
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }

        /// <summary>
        /// Version number written ahead of the item count; Read skips it without checking it.
        /// </summary>
        private static readonly short FILEVER = 1;

        private bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Raises StateChanged on every assignment, even when the value is unchanged.
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clears the flag through the field, so StateChanged is not raised, then tells each view
        /// to clear its own flag.
        /// </summary>
        public void UpdateAllViews()
        {
            updateRequired = false;
            for (int i = _list.Count - 1; i >= 0; i--)
            {
                _list[i].ResetUpdateRequired();
            }
        }


        List<ParallelView> _list;
        public List<ParallelView> List
        {
            get { return _list; }
        }
        public ParallelViewCollection(List<ParallelView> views)
        {
            _list = new List<ParallelView>();
            // Copies the source items in reverse order and then sorts, so the final order depends
            // only on HierID; the source list itself is not kept.
            for (int i = views.Count - 1; i >= 0; i--)
            {
                Add(views[i]);
            }
            SortByHierID();
        }
        public ParallelViewCollection()
        {
            _list = new List<ParallelView>();
        }
        public ParallelViewCollection(int capacity)
        {
            _list = new List<ParallelView>(capacity);
        }
        public ParallelView this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        /// <summary>
        /// Lower-bound search: low ends at the first index whose HierID is not less than id. For
        /// HierIDs [3, 7, 9] and id 7, mid 1 gives high 1, mid 0 gives low 1, and item 1 matches;
        /// for id 8, low ends at 2 and 9 does not match, so the result is false. This is correct
        /// only while the list is sorted.
        /// </summary>
        public bool ContainsHierID(int id)
        {
            int low = 0;
            int high = _list.Count;
            int mid;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (_list[mid].HierID < id)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            if (low < _list.Count)
            {
                if (_list[low].HierID == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by HierID, not by reference, so any view with the same HierID counts as
        /// contained.
        /// </summary>
        public bool Contains(ParallelView overlay)
        {
            return ContainsHierID(overlay.HierID);
        }

        /// <summary>
        /// Same lower-bound search as ContainsHierID; returns the matching view, or null when none
        /// has this HierID.
        /// </summary>
        public ParallelView FindByHierID(int id)
        {
            int low = 0;
            int high = _list.Count;
            int mid;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (_list[mid].HierID < id)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            if (low < _list.Count)
            {
                if (_list[low].HierID == id)
                {
                    return _list[low];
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
        /// <summary>
        /// Finds where the HierID belongs in sorted order; if an item with that HierID is already
        /// present, it is left in place, the list is unchanged and false is returned. Otherwise the
        /// view is inserted at that position, or appended when it sorts last.
        /// </summary>
        public bool InsertOrReplace(ParallelView overlay)
        {
            int id = overlay.HierID;
            int low = 0;
            int high = _list.Count;
            int mid;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (_list[mid].HierID < id)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            if (low < _list.Count)
            {
                if (_list[low].HierID == id)
                {
                    return false;
                }
                else
                {
                    _list.Insert(low, overlay);
                }
            }
            else
            {
                _list.Add(overlay);
            }
            // Set only on a successful insert, so a duplicate id raises no StateChanged.
            UpdateRequired = true;
            return true;
        }
        /// <summary>
        /// Appends everything and then re-sorts the whole list, which restores order after Add or
        /// unsorted input.
        /// </summary>
        public void AddRange(IEnumerable<ParallelView> collection)
        {
            _list.AddRange(collection);
            SortByHierID();
            UpdateRequired = true;
        }
        /// <summary>
        /// Appends without sorting or flagging an update; lookups assume order, so callers must
        /// call SortByHierID afterwards, as the list constructor does.
        /// </summary>
        public void Add(ParallelView overlay)
        {
            _list.Add(overlay);
        }
        internal static int CompareIIDByID(ParallelView obj1, ParallelView obj2)
        {
            return obj1.HierID.CompareTo(obj2.HierID);
        }
        public void SortByHierID()
        {
            _list.Sort(CompareIIDByID);
        }
        /// <summary>
        /// Removes the item whose HierID equals the given view's HierID, which may be a different
        /// instance; returns false and raises nothing when no match exists.
        /// </summary>
        public bool Remove(ParallelView overlay)
        {
            int id = overlay.HierID;

            int low = 0;
            int high = _list.Count;
            int mid;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (_list[mid].HierID < id)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            if (low < _list.Count)
            {
                if (_list[low].HierID == id)
                {
                    _list.RemoveAt(low);
                    UpdateRequired = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same as Remove but keyed directly by id.
        /// </summary>
        public bool RemoveByHierID(int id)
        {

            int low = 0;
            int high = _list.Count;
            int mid;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (_list[mid].HierID < id)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            if (low < _list.Count)
            {
                if (_list[low].HierID == id)
                {
                    _list.RemoveAt(low);
                    UpdateRequired = true;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Empties the list without setting UpdateRequired.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }
        public static explicit operator ParallelViewCollection(List<ParallelView> list)
        {
            return new ParallelViewCollection(list);
        }
        /// <summary>
        /// Returns the internal list itself, so changes made through it change this collection and
        /// can break its sorted order.
        /// </summary>
        public static explicit operator List<ParallelView>(ParallelViewCollection list)
        {
            return list.List;
        }
        /// <summary>
        /// Reads the version short and discards it, then reads a count and that many items,
        /// appending them in stream order without sorting.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            int ic = reader.ReadInt32();
            for (; ic > 0; ic -= 1)
            {
                _list.Add(reader.ReadObject<ParallelView>());
            }
        }
        /// <summary>
        /// The return value is the byte count written: 2 for the version short, 4 for the count,
        /// plus what each WriteObject reports. With two items of 10 bytes each, that is 2 + 4 + 20
        /// = 26.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int result = 0;
            int ic = _list.Count;
            writer.Write(FILEVER);
            writer.Write(ic);
            for (int i = 0; i < ic; i += 1)
            {
                result += writer.WriteObject(_list[i]);
            }
            return sizeof(short) + sizeof(int) + result;
        }
        /// <summary>
        /// Reads a single item per call and appends it, so it is meant to be called once for each
        /// XML child node; order is not restored here.
        /// </summary>
        public void ReadClassXml(MlReader r, string nodeName)
        {
            _list.Add(r.ReadClassData<ParallelView>(nodeName));
        }

        /// <summary>
        /// Writes only the items, with no version or count, so the XML form relies on the reader
        /// calling ReadClassXml once for each item node.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            int ic = _list.Count;
            for (int i = 0; i < ic; i += 1)
                _list[i].WriteXml(writer);

        }
        public System.Collections.IEnumerator Enumerate()
        {
            return _list.GetEnumerator();
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }
}
