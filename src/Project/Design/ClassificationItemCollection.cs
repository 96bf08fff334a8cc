/*
 * Keeps ClassificationItem objects in a list sorted by ascending ID, so AddItem, RemoveItem and
 * FindItemById all find positions with the same lower-bound binary search. The collection
 * subscribes to each stored item's StateChanged and turns any item change into its own
 * UpdateRequired flag. That flag raises the collection's StateChanged whenever its value flips.
 * Adding or removing with follow-ups, and every ClearItems, also raise ItemsChanged. Items are
 * read from XML one element at a time through Import and written back under one ClassItems element
 * by SaveXml.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

namespace EVRALIX.Project.Design
{
    public class ClassificationItemCollection : EVRALIX.Xml.IXmlReader, IEnumerable<ClassificationItem>, IDisposable
    {
        /// <summary>
        /// Sorted by ascending ID. Each item in it carries a subscription to
        /// Object_UpdateStateChanged that is removed before the item leaves the list.
        /// </summary>
        private List<ClassificationItem> _list;

        #region Events
        #region ItemsChanged

        public event EventHandler ItemsChanged;

        /// <summary>
        /// Raised by ClearItems, and by AddItem or RemoveItem when they are called with follow-ups.
        /// It carries no detail of what changed.
        /// </summary>
        protected virtual void OnCollectionChanged(EventArgs e) 
        {
            if (ItemsChanged != null) ItemsChanged(this, e);
        }
        #endregion

        #region StateChanged

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null) StateChanged(this, e);
        }
        #endregion
        #endregion

        #region Properties

        private bool updateRequired = false;
        /// <summary>
        /// Setting the value it already holds raises nothing. Only a real change raises
        /// StateChanged.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Member Functions
        /// <summary>
        /// Resets the field directly, bypassing the setter, so this reset does not raise
        /// StateChanged.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }

        /// <summary>
        /// Attached to every stored item, so a state change in any one item marks the whole
        /// collection as needing an update.
        /// </summary>
        void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }
        #endregion

        #region Main Code
        #region Properties

        public int Count { get { return _list.Count; } }
        #endregion

        #region Constructor
        public ClassificationItemCollection()
        {
            _list = new List<ClassificationItem>();
        }
        #endregion

        #region Index Property

        /// <summary>
        /// An index out of range returns null rather than throwing; for example, index 3 on a
        /// collection of three items gives null.
        /// </summary>
        public ClassificationItem this[int index]
        {
            get
            {
                if (index >= Count || index < 0)
                    return null;

                return _list[index];
            }
        }
        #endregion

        #region Dispose

        private bool disposedValue = false;        // To detect redundant calls

        /// <summary>
        /// Detaches every subscriber from both events before ClearItems runs, so the StateChanged
        /// and ItemsChanged raised while clearing reach no one. The stored items are disposed
        /// through ClearItems.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    #region Remove all Events from this Object
                    if (ItemsChanged != null)
                    {
                        Delegate[] targets = ItemsChanged.GetInvocationList();

                        for (int i = 0; i < targets.Length; i++)
                        {
                            EventHandler voidDelegate = (EventHandler)targets[i];
                            ItemsChanged -= voidDelegate;
                        }
                    }

                    if (StateChanged != null)
                    {
                        Delegate[] targets = StateChanged.GetInvocationList();

                        for (int i = 0; i < targets.Length; i++)
                        {
                            EventHandler voidDelegate = (EventHandler)targets[i];
                            StateChanged -= voidDelegate;
                        }
                    }

                    ClearItems();
                    #endregion
                }
            }
            this.disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region ClearItems
        /// <summary>
        /// Unsubscribes and disposes each item, then empties the list. It sets UpdateRequired and
        /// raises ItemsChanged even when the list was already empty.
        /// </summary>
        public void ClearItems()
        {
            int count = _list.Count;
            for (int i = 0; i < count; ++i)
            {
                ClassificationItem item = _list[i];

                if (item != null)
                {
                    item.StateChanged -= new EventHandler(Object_UpdateStateChanged);
                    item.Dispose();
                }
            }
            _list.Clear();

            UpdateRequired = true;

            OnCollectionChanged(EventArgs.Empty);
        }
        #endregion

        #region Collection Manipulation methods
        /// <summary>
        /// Finds the first position whose ID is not less than the new ID and inserts there, which
        /// keeps the list sorted. With IDs 64, 66, 70 and a new ID 67: mid 1 holds 66 &lt; 67, so
        /// begin becomes 2; mid 2 holds 70 &gt;= 67, so end becomes 2; the item goes in at index 2.
        /// An item whose ID is already present is ignored, and it is neither subscribed nor
        /// disposed.
        /// </summary>
        public void AddItem(ClassificationItem item, bool CallFollowUps)
        {
            if(item == null)
                return;

            int desiredID = item.ID;

            int sizeC = Count;
            int begin = 0;
            int end = sizeC;

            while (begin < end)
            {
                int mid = begin + (end - begin) / 2;
                if (_list[mid].ID < desiredID)
                {
                    begin = mid + 1;
                }
                else
                {
                    end = mid;
                }
            }

            if (begin < sizeC && _list[begin].ID == desiredID)
                // Object already present
                return;

            // Appends when the position is the end. Otherwise the insert shifts every later item
            // up by one.
            if (begin == Count)
                _list.Add(item);
            else
                _list.Insert(begin, item);

            item.StateChanged += new EventHandler(Object_UpdateStateChanged);

            if (CallFollowUps)
            {
                UpdateRequired = true;
                // Signal to all please update your recommendations
                OnCollectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Uses the same lower-bound search as AddItem and matches by ID only. A different object
        /// with the same ID therefore removes and disposes the stored one. Returns false for null
        /// or for an ID that is not present.
        /// </summary>
        public bool RemoveItem(ClassificationItem item, bool CallFollowUps)
        {
            if (item == null)
                return false;

            int id = item.ID;

            int count = _list.Count;
            int begin = 0;
            int end = count;

            while (begin < end)
            {
                int comp = begin + (end - begin) / 2;
                if (_list[comp].ID < id)
                {
                    begin = comp + 1;
                }
                else
                {
                    end = comp;
                }
            }

            if (begin >= count || _list[begin].ID != id)
                // Object not found
                return false;

            // Unsubscribing before disposal keeps the removed item from setting this collection's
            // flag afterwards.
            _list[begin].StateChanged -= new EventHandler(Object_UpdateStateChanged);
            _list[begin].Dispose();

            _list.RemoveAt(begin);

            if (CallFollowUps)
            {
                // Removal sets the update flag, like adding and clearing.
                UpdateRequired = true;
                // Signal to all please update your recommendations
                OnCollectionChanged(EventArgs.Empty);
            }

            return true;
        }
        #endregion

        #region Add/Remove Values to Collection

        /// <summary>
        /// Passes the next free ID, and the current count as the second constructor argument. The
        /// item then goes through AddItem with follow-ups, so both change events can fire.
        /// </summary>
        public ClassificationItem CreateItem(string name)
        {
            ClassificationItem value = new ClassificationItem(GetNextID(),Count,name);
            AddItem(value, true);
            return value;
        }

        /// <summary>
        /// Returns one more than the highest ID present, or 64 when no ID reaches 64. With IDs 64
        /// and 70 the result is 71; an empty collection gives 64.
        /// </summary>
        int GetNextID()
        {
            const int StartID = 64;
            int val = StartID;
            for (int index = Count; (--index) >= 0; )
            {
                if (_list[index].ID >= val)
                    val = _list[index].ID + 1;
            }
            return val;
        }
        #endregion

        #region Find Functions
        public ClassificationItem GetByID(int id) => FindItemById(id);
        public void WriteXml(XmlWriter writer) => SaveXml(writer);

        /// <summary>
        /// Lower-bound binary search over the ID-sorted list. Returns null when the position is
        /// past the end or holds a different ID.
        /// </summary>
        public ClassificationItem FindItemById(int id)
        {
            int count = _list.Count;
            int begin = 0;
            int end = count;

            while (begin < end)
            {
                int comp = begin + (end - begin) / 2;
                if (_list[comp].ID < id)
                {
                    begin = comp + 1;
                }
                else
                {
                    end = comp;
                }
            }

            if (begin >= count || _list[begin].ID != id)
                // Object not found
                return null;

            return _list[begin];

        }

        /// <summary>
        /// A linear scan with ordinal comparison that returns the first match. Nothing here keeps
        /// names unique, so a later item with the same name is never returned.
        /// </summary>
        public ClassificationItem FindItemByName(string name)
        {
            int count = Count;
            for (int index = 0; index < count; index++)
            {
                if (string.Equals(_list[index].Name, name))
                {
                    return _list[index];
                }
            }
            return null;
        }

        /// <summary>
        /// The same first-match linear scan as FindItemByName, compared against HierarchicalName.
        /// </summary>
        public ClassificationItem FindItemByHierarchicalName(string name)
        {
            int count = Count;
            for (int index = 0; index < count; index++)
            {
                if (string.Equals(_list[index].HierarchicalName, name))
                {
                    return _list[index];
                }
            }
            return null;
        }
        #endregion

        #region Reading and Writing
        /// <summary>
        /// Appends without the sorted insert or the duplicate check of AddItem, so imported items
        /// must arrive in ascending ID order for the ID lookups to work.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader ready, string nextElement)
        {
            // Only ClassItem elements are consumed; returning false lets the caller handle any
            // other element name. A ClassItem that reads as null is still reported as handled.
            bool isClassGroup = string.Equals(nextElement, "ClassItem");
            if (isClassGroup)
            {
                ClassificationItem cpn = ready.ReadClassData<ClassificationItem>(nextElement);
                if (cpn != null)
                {
                    _list.Add(cpn);
                    cpn.StateChanged += new EventHandler(Object_UpdateStateChanged);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes items in list order, which is ascending ID, the order Import relies on for the ID
        /// lookups.
        /// </summary>
        public void SaveXml(XmlWriter writer)
        {
            writer.WriteStartElement("ClassItems");
            foreach (ClassificationItem item in _list)
                item.WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
        #endregion

        #region IEnumerable<ClassificationItem> Members

        /// <summary>
        /// Returns the list's own enumerator, so adding or removing items during a foreach over the
        /// collection makes the enumeration throw.
        /// </summary>
        public IEnumerator<ClassificationItem> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }
}
