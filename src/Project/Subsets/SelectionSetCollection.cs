using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Subsets
{
    public class SelectionSetCollection : IEnumerable<SelectionSet>, IDisposable, IXmlReader, IDSISerializer
    {
        #region Members

        public event EventHandler StateChanged;
        public event EventHandler CollectionChanged;

        private List<SelectionSet> _list;
        private bool updateRequired;

        #endregion

        #region Properties

        private void OnUpdateStateChanged(System.EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }
        private void OnCollectionChanged(System.EventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // The event fires on every set, even when the value does not change.
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clear the update flag without raising the state changed event
        /// </summary>
        public void ResetUpdateFlag()
        {
            // This is used where listeners must not hear about the change, for example in the
            // constructor before anyone can subscribe.
            updateRequired = false;
        }
        #endregion

        #region Construction

        public SelectionSetCollection()
        {
            _list = new List<SelectionSet>();
            // At this point no listeners exist, so the flag is cleared without raising
            // StateChanged.
            ResetUpdateFlag();
        }

        /// <summary>
        /// This is dispose not dispose(bool)
        /// </summary>
        public void Dispose()
        {
            DetachEventHandlers(true);
            GC.SuppressFinalize(this);
        }
        public void DetachEventHandlers(bool detach)
        {
            // Passing false leaves every subscriber attached.
            if (!detach)
                return;
            // make sure all listners are cut off.
            if (StateChanged != null)
            {
                // GetInvocationList returns a snapshot, so removing handlers while looping over it
                // is allowed.
                foreach (Delegate d in StateChanged.GetInvocationList())
                    StateChanged -= (EventHandler)d;
            }
            if (CollectionChanged != null)
            {
                foreach (Delegate d in CollectionChanged.GetInvocationList())
                    CollectionChanged -= (EventHandler)d;
            }
        }

        #endregion

        #region Collection

        #region Properties Code
        /// <summary>
        /// Get the Selection Set at the specified index
        /// </summary>
        public SelectionSet this[int index]
        {
            get
            {
                return _list[index];
            }
        }
        /// <summary>
        /// Determine is selection set with id is in the collection
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ContainsId(int id)
        {
            int count = this._list.Count;
            int low = 0;
            int high = count;
            while (low < high)
            {
                // Writing the midpoint as low + (high - low) / 2 keeps it from overflowing on
                // large counts.
                int mid = low + (high - low) / 2;
                // Lower-bound search: this finds the first index whose ID is at least id, and it
                // is correct only while _list stays sorted by ID. Add, Import and Read append
                // without sorting, so call SortById after them or lookups can miss.
                if (this._list[mid].ID >= id)
                {
                    high = mid;
                }
                else
                {
                    low = mid + 1;
                }
            }
            if (low < count && this._list[low].ID == id)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Determine if the selection set is in the colleciton
        /// </summary>
        /// <param name="Selection"></param>
        /// <returns></returns>
        public bool Contains(SelectionSet Selection)
        {
            return ContainsId(Selection.ID);
        }
        /// <summary>
        /// Get the selection set with the specified ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public EVRALIX.Project.Subsets.SelectionSet FindById(int id)
        {
            int count = this._list.Count;
            int low = 0;
            int high = count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (this._list[mid].ID >= id)
                {
                    high = mid;
                }
                else
                {
                    low = mid + 1;
                }
            }
            if (low < count && this._list[low].ID == id)
            {
                return this._list[low];
            }
            return null;
        }
        /// <summary>
        /// Returns the first matching Selection Set by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SelectionSet FindByName(string name)
        {
            int count = this._list.Count;
            for (int i = 0; i < count; i++)
            {
                // string.Equals here is ordinal and case-sensitive. The first match in ID order
                // wins, and a null name matches a set whose Name is null.
                if (string.Equals(this._list[i].Name, name))
                {
                    return this._list[i];
                }
            }
            return null;
        }
        #region IEnumerable Members
        /// <summary>
        /// Get the number of selection sets in this collection
        /// </summary>
        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }
        /// <summary>
        /// Get the List Capacity of this List
        /// </summary>
        public int Capacity
        {
            get
            {
                return this._list.Capacity;
            }
            set
            {
                this._list.Capacity = value;
            }
        }
        /// <summary>
        /// Insert the selection set in ID order unless it is already in the collection
        /// </summary>
        public virtual bool InsertSorted(SelectionSet selection)
        {
            int index = selection.ID;
            int high = this._list.Count;
            int low = 0;
            while (low < high)
            {
                // This is the same lower-bound search as ContainsId. When the ID is larger than
                // every existing ID, low ends at Count and the set is appended.
                int middle = low + (high - low) / 2;
                if (this._list[middle].ID < index)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            // Duplicates are found by reference, not by ID. A different set with an ID already
            // present goes in front of the existing one, so the list can then hold two sets with
            // that ID.
            if (low < this._list.Count && this._list[low] == selection)
            {
                return false;
            }
            else if (low >= this._list.Count)
            {
                this._list.Add(selection);
            }
            else
            {
                this._list.Insert(low, selection);
            }
            // CollectionChanged fires before UpdateRequired is set, so CollectionChanged handlers still see
            // the old flag, and StateChanged comes second.
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
            return true;
        }
        /// <summary>
        /// Create a new selection set and add it to the collection
        /// </summary>
        public SelectionSet CreateSelectionSet(string name, string namesource, SelectionSetItemType itemtype, SelectionSetCompileType sscompiletype)
        {
            // If the list is not sorted, GetNextID can return an ID that is already in use.
            SelectionSet selection = new SelectionSet(GetNextID(), name, namesource, itemtype, sscompiletype);
            InsertSorted(selection);
            return selection;
        }
        /// <summary>
        /// Get the next id
        /// </summary>
        private int GetNextID()
        {
            int nextid = 0;
            if (this._list.Count > 0)
            {
                // The next ID is one more than the last element's ID, so this relies on the list
                // being sorted by ID. For IDs 3 and 7 it gives 8. An empty list, or a last ID
                // below zero, gives 0.
                if (this._list[this.Count-1].ID < nextid)
                {
                }
                else
                {
                    nextid = this._list[this.Count-1].ID + 1;
                }
            }
            return nextid;
        }

        /// <summary>
        /// Add entire collection of range elements
        /// </summary>
        public virtual void AddRange(IEnumerable<SelectionSet> selections)
        {
            // Sorting keeps the order the binary searches need. No events are raised and
            // UpdateRequired is not changed.
            this._list.AddRange(selections);
            this.SortById();
        }


        /// <summary>
        /// Add a selection set
        /// </summary>
        public virtual void Add(SelectionSet selection)
        {
                // Appends without sorting or raising events. If the ID is not above every existing
                // ID, call SortById before any lookup, insert or remove.
                this._list.Add(selection);
        }
        /// <summary>
        /// Sort the selection sets by ID
        /// </summary>
        public void SortById()
        {
            this._list.Sort((SelectionSet o1, SelectionSet o2) =>
            {
                int x1 = o1.ID; return x1.CompareTo(o2.ID);
            });
        }
        /// <summary>
        /// Remove a selection set
        /// </summary>
        public virtual bool Remove(SelectionSet selection)
        {
            int index = selection.ID;
            int high = this._list.Count;
            int low = 0;
            while (low < high)
            {
                int middle = low + (high - low) / 2;
                if (this._list[middle].ID < index)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }
            // Only this exact instance is removed. An equal-ID set that is a different object
            // returns false. Also, if several sets share the ID, only the first one in the list is
            // checked.
            if (low < this._list.Count && this._list[low] == selection)
            {
                this._list.RemoveAt(low);
                OnCollectionChanged(EventArgs.Empty);
                this.UpdateRequired = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// MEthod used to clear the collection
        /// </summary>
        public virtual void Clear()
        {
            // Raises no events and leaves UpdateRequired unchanged, so listeners are not told the
            // list was emptied.
            this._list.Clear();
        }
        /// <summary>
        /// IEnumerator<SelectionSet> Method required by IEnumerable<SelectionSet>
        /// </summary>
        public IEnumerator<SelectionSet> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
        /// <summary>
        /// IEnumerator Method required by IEnumerable
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Imports a saved selection set into this collection
        /// </summary>
        public bool Import(MlReader Stream, string ModuleName)
        {
            if (ModuleName == "selectionsets")
            {
                // Appends unsorted and raises no events. Any other module name is left for another
                // reader and returns false.
                this._list.Add(Stream.ReadClassData<SelectionSet>(ModuleName));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Write the collection as an XML element
        /// </summary>
        public void WriteXml( 	System.Xml.XmlWriter a, 
                            string name)
        {
            // loop selection set collections...
            a.WriteStartElement(name);
            foreach (SelectionSet aw in this._list)
            {
                aw.WriteXml(a);
            }
            a.WriteEndElement();
        }

        #region Serialization

        private static readonly Int16 FILEVER = 101;

        //*************************************************************************
        /// <summary>
        /// Description 	: This function reads in the object from the stream.
        /// </summary>
        /// <param name="a"> Stream to read data from.</param>
        public void Read(ProjectReader a)
        {
            EVRALIX.Serialization.PersistHelpers.StartClass(a);
            // Null objects are skipped, so Count can end up below the stored count. Items are
            // appended in file order, which keeps the ID order only if the writer wrote them
            // sorted.
            int count = a.ReadInt();
            for (int i = 0; i < count; i++)
            {
                SelectionSet selectionset = a.ReadObject<SelectionSet>();
                if (selectionset != null)
                {
                    this._list.Add(selectionset);
                }
            }
        }

        //*************************************************************************
        /// <summary>
        /// Description 	: This function writes the object to the stream.
        /// </summary>
        /// <param name="a"> Stream to write data to.</param>
        public int Write(ProjectWriter a)
        {
            int i = 0;
            // The version is written here, but Read only calls StartClass and never compares it
            // with FILEVER.
            PersistHelpers.WriteFileVer(a, SelectionSetCollection.FILEVER);
            int count = this._list.Count;
            PersistHelpers.WriteInt(a, count);
            for (int j = 0; j < count; j++)
            {
                i += a.WriteObject(this._list[j]);
            }
            // Returns 2 plus the sizes that WriteObject reported for each set. The count written
            // by WriteInt is not added separately.
            return 2 + i;
        }

        #endregion
    }
}
