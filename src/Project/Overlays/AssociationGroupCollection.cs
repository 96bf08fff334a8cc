using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Overlays
{
    /// <summary>
    /// A collection of Association Groups.
    /// </summary>
    public class AssociationGroupCollection : System.Collections.Generic.IEnumerable<AssociationGroup>, System.Collections.IEnumerable, EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPostProcessing
    {
        private static readonly int MinimumID = ResourceArrays.GetInt32Element(64);
        private System.Collections.Generic.List<AssociationGroup> _list;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociationGroupCollection" /> class.
        /// </summary>
        public AssociationGroupCollection()
        {
            this._list = new System.Collections.Generic.List<AssociationGroup>();
        }

        /// <summary>
        /// Destroys this collection, removing all records.
        /// </summary>
        public void Clear() { this.ClearItems(true); }

        public void ClearItems(bool satisfyGC)
        {
            // Passing false does nothing at all. The list and the subscribers are both left in
            // place.
            if (!satisfyGC)
            {
                return;
            }

            if (this.UpdateStateChanged != null)
            {
                // Every subscriber of this collection's own StateUpdated event is detached, so
                // listeners stop hearing from it after a clear. The groups' StateChanged
                // subscriptions to this collection are not released here.
                foreach (System.EventHandler a in this.UpdateStateChanged.GetInvocationList())
                {
                    this.StateUpdated -= a;
                }
            }

            // CollectionUpdated listeners are detached before the list is emptied, so the clear
            // raises no change event.
            if (this.CollectionChanged != null)
            {
                foreach (System.EventHandler a in this.CollectionChanged.GetInvocationList())
                {
                    this.CollectionUpdated -= a;
                }
            }

            this._list.Clear();
        }

        /// <summary>
        /// Gets the <see cref="AssociationGroup" /> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="AssociationGroup" />.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns>The <see cref="AssociationGroup" /> at the specified index.</returns>
        public AssociationGroup this[int index]
        {
            get
            {
                return this._list[index];
            }
        }

        /// <summary>
        /// Gets the number of records in the collection.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        /// <summary>
        /// Gets or sets the number of records the collection can contain.
        /// </summary>
        /// <value>
        /// The capacity.
        /// </value>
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

        /// <summary>
        /// returns <c>true</c> if the collection contains an <see cref="AssociationGroup" /> with the specified <paramref name="ID" />.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns>
        ///   <c>true</c> if the collection contains an <see cref="AssociationGroup" /> with the specified <paramref name="ID" />; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsID(int ID)
        {
            int upperBound;
            int lowerBound = 0;
            int record;

            // BINARY SEARCH
            upperBound = this._list.Count;
            // This is a lower-bound search. It ends at the first index whose ID is at least the
            // target, so it is correct only while _list stays sorted by ascending ID.
            while (lowerBound < upperBound)
            {
                // Taking the midpoint as lower plus half the span keeps the sum from overflowing
                // on large indexes.
                record = (lowerBound) + (upperBound - lowerBound) / 2;
                if (this._list[record].ID >= ID)
                {
                    upperBound = record;
                }
                else
                {
                    lowerBound = record + 1;
                }
            }

            // If lowerBound equals Count, every ID is smaller than the target. Otherwise the slot
            // holds the smallest ID at or above it, and only an exact match counts.
            if (lowerBound < this._list.Count)
            {
                if (this._list[lowerBound].ID == ID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// returns <c>true</c> if the collection contains the specified <paramref name="Group" />.
        /// </summary>
        /// <param name="Group">The group.</param>
        /// <returns>
        ///   <c>true</c> if the collection contains the specified <paramref name="Group" />; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(AssociationGroup Group)
        {
            // The match is by ID only, so any group carrying the same ID counts as contained, even
            // if it is another instance.
            return this.ContainsID(Group.ID);
        }

        /// <summary>
        /// Returns the <see cref="AssociationGroup" /> from this collection with the specified <paramref name="ID" />.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns>the <see cref="AssociationGroup" /> from this collection with the specified <paramref name="ID" />.</returns>
        public AssociationGroup FindByID(int ID)
        {
            int upperBound;
            int lowerBound = 0;
            int record;

            // BINARY SEARCH
            upperBound = this._list.Count;
            while (lowerBound < upperBound)
            {
                record = (lowerBound) + (upperBound - lowerBound) / 2;
                if (this._list[record].ID >= ID)
                {
                    upperBound = record;
                }
                else
                {
                    lowerBound = record + 1;
                }
            }

            if (lowerBound < this._list.Count)
            {
                if (this._list[lowerBound].ID == ID)
                {
                    // The result is null when no group has the ID.
                    return _list[lowerBound];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the specified <paramref name="Group" /> to this collection.
        /// </summary>
        /// <param name="Group">The association group.</param>
        public void Add(AssociationGroup Group) { InsertGroup(Group, true); }

        /// <summary>
        /// Adds the specified <paramref name="Group" /> to this collection.
        /// </summary>
        /// <param name="Group">The association group.</param>
        /// <param name="FlagUpdate">Whether the collection is to be marked as requiring an update.</param>
        /// <returns><c>true</c> if the group was added, <c>false</c> if it was already in the collection.</returns>
        public bool InsertGroup(AssociationGroup Group, bool FlagUpdate)
        {
            int upperLimit;
            int lowerLimit = 0;
            int record;

            // BINARY SEARCH
            upperLimit = this._list.Count;
            while (lowerLimit < upperLimit)
            {
                record = (lowerLimit) + (upperLimit - lowerLimit) / 2;
                if (this._list[record].ID >= Group.ID)
                {
                    upperLimit = record;
                }
                else
                {
                    lowerLimit = record + 1;
                }
            }

            // A duplicate ID is rejected before subscribing, so a group is never subscribed twice
            // and the list never holds two groups with one ID.
            if (lowerLimit < this._list.Count && _list[lowerLimit].ID == Group.ID)
            {
                // group is already in the collection
                return false;
            }

            // catch the event fired whenever the group is updated
            Group.StateChanged += new System.EventHandler(AsssociationGroup_UpdateStateChange);

            // add the group to the collection, preserving sort order
            if (lowerLimit >= this._list.Count)
            {
                this._list.Add(Group);
            }
            else
            {
                this._list.Insert(lowerLimit, Group);
            }

            // Passing false still inserts the group, subscribes to it and raises
            // CollectionUpdated; only the unsaved-changes flag is left alone.
            if (FlagUpdate)
            {
                UpdateRequired = true;
            }

            OnCollectionChanged(System.EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Creates and returns an <see cref="AssociationGroup" /> from the specified <paramref name="Name" /> and
        /// <see cref="Association" />s, adds it to this collection, and returns it.
        /// </summary>
        /// <param name="Name">The name of the new group.</param>
        /// <param name="Associations">The list of <see cref="Association" />s for the new group.</param>
        /// <returns>The newly created and added <see cref="AssociationGroup" />.</returns>
        public AssociationGroup CreateGroup(string Name, System.Collections.Generic.List<Association> Associations)
        {
            // create the group from the parameters supplied
            AssociationGroup group = new AssociationGroup(this.NextID, Name);
            if (Associations != null)
            {
                foreach (Association na in Associations)
                {
                    // Each association is given the new group's ID before it joins the group.
                    na.GroupID = group.ID;
                }

                group.Associations.AddRange(Associations);
            }
            // Appending keeps the order sorted, because NextID is always larger than every ID
            // already in the list. The new group is subscribed to StateChanged, like groups
            // added through InsertGroup.
            group.StateChanged += new System.EventHandler(AsssociationGroup_UpdateStateChange);
            _list.Add(group);
            UpdateRequired = true;

            OnCollectionChanged(System.EventArgs.Empty);

            return group;
        }

        /// <summary>
        /// The next unique <see cref="AssociationGroup" /> ID to be assigned.
        /// </summary>
        public int NextID
        {
            get
            {
                // The result is one more than the highest ID present, but never below MinimumID.
                // For example, if MinimumID were 1 and the IDs were 4 and 9, this returns 10. Gaps
                // are never reused.
                int nextID = MinimumID;
                foreach (AssociationGroup group in _list) if (group.ID >= nextID) { nextID = group.ID + 1; }
                return nextID;
            }
        }

        /// <summary>
        /// The default name to be assigned to the next Association Group.
        /// </summary>
        public string NextDefaultName
        {
            get
            {
                // The search tries "Area 1", "Area 2" and so on, and returns the first name no
                // group uses. With only "Area 2" taken, the result is "Area 1".
                int i = 1;
                bool newNameFound;
                string newName = "";
                do
                {
                    newNameFound = true;
                    newName = "Area " + i;
                    // Names are compared with ==, which is ordinal and case-sensitive, so "area 1"
                    // does not block "Area 1".
                    foreach (AssociationGroup group in this._list) if (group.Name == newName) { newNameFound = false; }
                    i += 1;
                } while (!newNameFound);
                return newName;
            }
        }

        /// <summary>
        /// Removes the specified <paramref name="Group"/> from this collection.
        /// </summary>
        /// <param name="Group">The association group.</param>
        /// <returns><c>true</c> if the group was removed, <c>false</c> otherwise.</returns>
        public bool Remove(AssociationGroup Group)
        {
            bool mbool;
            // Removal matches by reference through List.Remove, not by ID, so a different instance
            // with the same ID is not removed.
            mbool = this._list.Remove(Group);
            if (mbool)
            {
                // release the update state change trap
                Group.StateChanged -= new System.EventHandler(AsssociationGroup_UpdateStateChange);
                OnCollectionChanged(System.EventArgs.Empty);
                UpdateRequired = true;
            }
            return mbool;
        }

        /// <summary>
        /// Removes the <see cref="AssociationGroup" /> at the specified <paramref name="index" /> from this collection.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            // The group is read before removal so its subscription can still be released
            // afterwards. An index out of range throws before anything changes.
            AssociationGroup Group = this._list[index];
            this._list.RemoveAt(index);
            // release the update state change trap
            Group.StateChanged -= new System.EventHandler(AsssociationGroup_UpdateStateChange);
            OnCollectionChanged(System.EventArgs.Empty);
            UpdateRequired = true;
        }

        void AsssociationGroup_UpdateStateChange(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        private EventHandler UpdateStateChanged;
        private void OnUpdateStateChanged(System.EventArgs e)
        {
            // The field is read twice, so a concurrent removal between the check and the call
            // could leave it null.
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when an update state change is raised.
        /// </summary>
        public event System.EventHandler StateUpdated
        {
            add
            {
                System.EventHandler UpdateStateChangedTmp = this.UpdateStateChanged;
                System.EventHandler UpdateStateChangedPrev;

                // This is a lock-free add. It combines against a snapshot and retries if another
                // thread replaced the field between the read and the CompareExchange.
                do
                {
                    UpdateStateChangedPrev = UpdateStateChangedTmp;
                    System.EventHandler UpdateStateChangedNext = (System.EventHandler)System.Delegate.Combine(UpdateStateChangedPrev, value);
                    UpdateStateChangedTmp = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, UpdateStateChangedNext, UpdateStateChangedPrev);

                } while (UpdateStateChangedTmp != (object)UpdateStateChangedPrev);
            }
            remove
            {
                System.EventHandler UpdateStateChangedTmp = this.UpdateStateChanged;
                System.EventHandler UpdateStateChangedPrev;

                // Removal uses the same retry loop. Removing a handler that was never added leaves
                // the chain unchanged.
                do
                {
                    UpdateStateChangedPrev = UpdateStateChangedTmp;
                    System.EventHandler UpdateStateChangedNext = (System.EventHandler)System.Delegate.Remove(UpdateStateChangedPrev, value);
                    UpdateStateChangedTmp = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, UpdateStateChangedNext, UpdateStateChangedPrev);

                } while (UpdateStateChangedTmp != (object)UpdateStateChangedPrev);
            }
        }
        private EventHandler CollectionChanged;
        private void OnCollectionChanged(System.EventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when the contents of the collection changes.
        /// </summary>
        public event System.EventHandler CollectionUpdated
        {
            add
            {
                System.EventHandler CollectionChangedTmp = this.CollectionChanged;
                System.EventHandler CollectionChangedPrev;

                do
                {
                    CollectionChangedPrev = CollectionChangedTmp;
                    System.EventHandler CollectionChangedNext = (System.EventHandler)System.Delegate.Combine(CollectionChangedPrev, value);
                    CollectionChangedTmp = System.Threading.Interlocked.CompareExchange(ref this.CollectionChanged, CollectionChangedNext, CollectionChangedPrev);

                } while (CollectionChangedTmp != (object)CollectionChangedPrev);
            }
            remove
            {
                System.EventHandler CollectionChangedTmp = this.CollectionChanged;
                System.EventHandler CollectionChangedPrev;

                do
                {
                    CollectionChangedPrev = CollectionChangedTmp;
                    System.EventHandler CollectionChangedNext = (System.EventHandler)System.Delegate.Remove(CollectionChangedPrev, value);
                    CollectionChangedTmp = System.Threading.Interlocked.CompareExchange(ref this.CollectionChanged, CollectionChangedNext, CollectionChangedPrev);

                } while (CollectionChangedTmp != (object)CollectionChangedPrev);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a save operation is required on this collection.
        /// </summary>
        /// <value>
        ///   <c>true</c> if an update is required; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateRequired
        {
            get
            {
                return this.updateRequired;
            }
            set
            {
                // The event fires on every set, even when the value does not change, and also when
                // the flag is cleared to false.
                this.updateRequired = value;
                OnUpdateStateChanged(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets an <see cref="System.Collections.IEnumerator"/> that can be used to iterate over this structure.
        /// </summary>
        /// <returns>An <see cref="System.Collections.IEnumerator"/> that can be used to iterate over this structure.</returns>
        public System.Collections.Generic.IEnumerator<AssociationGroup> GetGroupEnumerator()
        {
            return this._list.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
        System.Collections.Generic.IEnumerator<AssociationGroup> System.Collections.Generic.IEnumerable<AssociationGroup>.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        bool updateRequired;
        bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            // Returning false tells the reader this node was not handled here. A null result for a
            // handled node is skipped but still counts as handled.
            if (NodeName == "AssociationGroup")
            {
                AssociationGroup g = reader.ReadClassData<AssociationGroup>(NodeName);
                if (g != null)
                {
                    // The group is appended unsorted, with a StateChanged subscription but without a
                    // change flag. Order is restored later by ReaderPostProcessing.
                    g.StateChanged += new System.EventHandler(AsssociationGroup_UpdateStateChange);
                    this._list.Add(g);
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        int SortByID(AssociationGroup g1, AssociationGroup g2)
        {
            int mt = g1.ID;
            return mt.CompareTo(g2.ID);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            int mc;
            int mi;
            // Groups are written in list order, which is ascending by ID while the list is kept
            // sorted.
            writer.WriteStartElement("AssociationGroups");
            mc = this._list.Count;
            for (mi = 0; mi < mc; mi += 1)
            {
                this._list[mi].WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        public void ReaderPostProcessing(EVRALIX.Xml.MlReader reader)
        {
            this._list.Sort(SortByID);
        }
    }
}
