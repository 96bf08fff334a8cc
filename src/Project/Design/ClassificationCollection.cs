using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design
{
    public class ClassificationCollection : IXmlReader, IEnumerable<Classification>, IDisposable
    {
        #region Collection Changed Events

        /// <summary>
        /// Classification collection has changed
        /// </summary>
        public event EventHandler CollectionChangedEvent;

        /// <summary>
        /// Allows derived classes to raise the CollectionChangedEvent event
        /// </summary>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChangedEvent != null)
            {
                CollectionChangedEvent(this, e);
            }
        }

        #endregion

        #region Update State Events

        /// <summary>
        /// Update state for this object has changed
        /// </summary>
        public event EventHandler UpdateStateChangedEvent;
        public event EventHandler StateChanged { add { UpdateStateChangedEvent += value; } remove { UpdateStateChangedEvent -= value; } }

        /// <summary>
        /// Raises the UpdateStateChangedEvent event
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChangedEvent != null)
            {
                UpdateStateChangedEvent(this, e);
            }
        }

        #endregion

        private int _id;
        private string _name;
        private string _description;
        private List<Classification> _list;

        #region Public Properties

        /// <summary>
        /// Gets or sets the id for this element
        /// </summary>
        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the name for this element
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String.Equals treats two nulls as equal, so setting null over null leaves
                // UpdateRequired unchanged.
                if (String.Equals(_name, value))
                {
                    return;
                }
                _name = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the description for this element
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (String.Equals(_description, value))
                {
                    return;
                }
                _description = value;
                UpdateRequired = true;
            }
        }
        
        private bool updateRequired;

        /// <summary>
        /// Gets and sets if this object needs to be saved
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // UpdateStateChangedEvent fires only on a real transition of the flag, not on
                // every assignment.
                if (updateRequired == value)
                {
                    return;
                }

                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clear the Changed flag
        /// </summary>
        public void ClearUpdateRequired()
        {
            // The field is set directly, so UpdateStateChangedEvent is not raised, unlike
            // assigning false through UpdateRequired.
            updateRequired = false;
        }

        #endregion

        #region Child Update Received

        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        #endregion


        #region Public Methods
        /// <summary>
        /// Returns the current number of items in the collection
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Constructor for the Classification collection class
        /// </summary>
        public ClassificationCollection()
        {
            _id = 0;
            _name = null;
            _description = null;
            _list = new List<Classification>();
        }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false;      // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Release all managed events
                    if (CollectionChangedEvent != null)
                    {
                        Delegate[] delList = CollectionChangedEvent.GetInvocationList();
                        // Each subscriber is removed one by one so this object holds no references
                        // to listeners after disposal.
                        for (int i = 0; i < delList.Length; i++) { CollectionChangedEvent -= (EventHandler)delList[i]; }
                    }
                    if (UpdateStateChangedEvent != null)
                    {
                        Delegate[] delList = UpdateStateChangedEvent.GetInvocationList();
                        for (int i = 0; i < delList.Length; i++) { UpdateStateChangedEvent -= (EventHandler)delList[i]; }
                    }

                    // ClearItems runs after the handlers are removed, so its
                    // CollectionChangedEvent and UpdateStateChangedEvent calls reach no
                    // subscribers during disposal.
                    ClearItems();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Clear all classifications held by the collection
        /// </summary>
        public void ClearItems()
        {
            foreach (Classification c in _list)
            {
                c.StateChanged -= Object_UpdateStateChanged;
                c.Dispose();
            }
            // CollectionChangedEvent is raised even when the list was already empty.
            _list.Clear();
            OnCollectionChanged(EventArgs.Empty);
            // This goes through the property, so it raises UpdateStateChangedEvent only if the
            // flag was set before clearing.
            UpdateRequired = false;
        }

        /// <summary>
		/// Add a classification in sorted order within the list
		/// </summary>		
        public void InsertClassification(Classification asset, bool suppressUpdate)
        {
            if (asset == null)
            {
                return;
            }

            int id = asset.ID;

            // Check to see if it goes in front of something in the list
            int front = 0;
            int back = _list.Count;
            
            while (front < back)
            {
                // Midpoint is taken as front + (back - front) / 2 so the sum cannot overflow. The
                // loop stops at the first index whose ID is not less than the new ID, the
                // lower-bound position that keeps the list sorted by ID.
                int mid = front + (back - front) / 2;
                
                if (_list[mid].ID < id)
                {
                    // cut out front half of items
                    front = mid + 1;
                }
                else
                {
                    // reduce list down to center item
                    //  will not exclude mid because condition is front < back
                    back = mid;
                }
            }

            // Don't add if an item with the same ID already exists
            if (front < _list.Count)
            {
                // A matching ID at the insertion point means a duplicate; the new item is dropped
                // silently and no event is raised.
                if (_list[front].ID == id)
                {
                    return;
                }
            }

            if (front == _list.Count)
            {
                _list.Add(asset);
            }
            else
            {
                _list.Insert(front, asset);
            }

            // The collection subscribes to each inserted child so a change in any child marks the
            // collection as needing an update. ClearItems removes this handler before disposing
            // the child.
            asset.StateChanged += Object_UpdateStateChanged;

            // With suppressUpdate true the item is still added and subscribed, but no
            // CollectionChangedEvent is raised and UpdateRequired stays unchanged.
            if (suppressUpdate == false)
            {
                OnCollectionChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Search the items for a matching object reference and return it
        /// </summary>
        public Classification FindByID(int id)
        {
            int front = 0;
            int back = Count;

            // Do Binary Search to find element
            while (front < back)
            {
                int mid = front + (back - front) / 2;

                if (_list[mid].ID < id)
                {
                    // cut out front half of items
                    front = mid + 1;
                }
                else
                {
                    // reduce list down to center item
                    //  will not exclude mid because condition is front < back
                    back = mid;
                }
            }

            if (front < _list.Count)
            {
                // Returns null when the lower-bound position is past the end or holds a different
                // ID.
                if (_list[front].ID == id)
                {
                    return _list[front];
                }
            }
            return null;
        }

        /// <summary>
        /// Create a new Classification with the next free ID and add it to the collection
        /// </summary>
        public Classification CreateClassification(string name, string description, ClassificationItemType itemType)
        {
            // The ID is taken from the current highest entry, so it does not collide with existing
            // items when the list is sorted.
            Classification data = new Classification(GetNextID(), name, description, itemType);
            InsertClassification(data, false);
            return data;
        }


        /// <summary>
        /// Search the items for a matching object reference and return it
        /// </summary>
        public Classification FindByName(string name)
        {
            int count = Count;

            for (int i = 0; i < count; i++)
            {
                // This is a linear scan with exact, case-sensitive comparison; the first match in
                // ID order is returned.
                if (!String.Equals(_list[i].Name, name))
                {
                    continue;
                }
                return _list[i];
            }
            return null;
        }

        private int GetNextID()
        {
            // New IDs start at 10000. Since the list is sorted, the last item holds the highest
            // ID; with IDs 10000 and 10005 the next is 10006. A last ID below 10000, such as 42,
            // still yields 10000.
            int id = 10000;

            if (Count > 0)
            {
                if (_list[Count - 1].ID >= id)
                {
                    id = _list[Count - 1].ID + 1;
                }
            }

            return id;
        }

        public bool Import(MlReader reader, string name)
        {
            if (String.Equals(name, "id"))
            {
                // Assigning through the properties marks the collection as needing an update while
                // loading.
                ID = reader.ReadIntElement(name);
            }
            else if (String.Equals(name, "name"))
            {
                Name = reader.ReadStringElement(name);
            }
            else if (String.Equals(name, "description"))
            {
                Description = reader.ReadStringElement(name);
            }
            else if (String.Equals(name, "block06"))
            {
                Classification item = reader.ReadClassData<Classification>(name);
                if (item != null)
                {
                    // Items read from XML are inserted in ascending ID order and subscribed to
                    // StateChanged; duplicate IDs are dropped. Loading itself does not mark this
                    // collection as needing an update.
                    InsertClassification(item, true);
                }
            }
            else
            {
                // Returning true means the element name was not handled here; false means it was
                // consumed.
                return true;
            }
            return false;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            EVRALIX.Xml.MlWriter.StartNode(writer, "block01");

            if (ID.ToString() != null)
            {
                EVRALIX.Xml.MlWriter.WriteElementString(writer, "id", _id);
            }

            if (_name != null)
            {
                EVRALIX.Xml.MlWriter.WriteElementString(writer, "name", _name);
            }

            if (_description != null)
            {
                EVRALIX.Xml.MlWriter.WriteElementString(writer, "description", _description);
            }

            if (_list != null)
            {
                // Children are written in list order, which is ascending ID for items added
                // through InsertClassification.
                foreach (Classification item in _list)
                {
                    item.WriteXml(writer);
                }
            }

            EVRALIX.Xml.MlWriter.EndNode(writer);
        }

        #endregion

        #region IEnumerable<Classification> Members
        public IEnumerator<Classification> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

    }
}
