using EVRALIX.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.DataConverters.MSWordReports
{
    public class TRDDefinitionCollection : IXmlReader, IEnumerable<TRDDefinition>
    {
        private List<TRDDefinition> _list;

        public event EventHandler StateChanged;
        public event EventHandler CollectionModified;

        #region IXmlReader members

        public bool UpdateRequired
        {
            get { return this.updateRequired; }
            set
            {
                this.updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the update state and resets every definition
        /// </summary>
        public void MarkAndRefreshItems()
        {
            // Assigns the field directly so no StateChanged notice is raised when the state is
            // cleared.
            this.updateRequired = false;

            for (int index = this._list.Count - 1; index >= 0; index--)
            {
                this._list[index].Reset();
            }
        }

        public TRDDefinition FirstTRDDefinition
        {
            get
            {
                // Returns null instead of throwing when the collection is empty.
                if (this._list.Count == 0)
                    return null;

                return this._list[0];
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TRDDefinitionCollection()
        {
            this._list = new List<TRDDefinition>();
        }

        /// <summary>
        /// Detaches all subscribers and disposes all definitions
        /// </summary>
        public void Reset()
        {
            // Always passes true, so the early return in DetachAndClear never applies on this
            // path.
            this.DetachAndClear(true);

            GC.SuppressFinalize(this);
        }

        public void DetachAndClear(bool disposing)
        {
            if (!disposing)
                return;

            // Only StateChanged subscribers are removed here; CollectionModified subscribers stay
            // attached.
            if(StateChanged != null)
            {
                Delegate[] delegates = StateChanged.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    StateChanged -= (EventHandler)del;
                }
            }
            
            // Definitions are disposed without detaching their UpdateStateChanged3 handler, unlike
            // in ReplaceWith.
            foreach(TRDDefinition definition in _list)
            {
                definition.Dispose();
            }
            
            _list.Clear();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indexer [] operator  
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TRDDefinition this[int index]
        {
            get { return this._list[index]; }
            // Replacing an entry neither checks the ID order nor hooks up the update handler.
            set { this._list[index] = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the specified system definition, unless a definition with the same ID already exists
        /// </summary>
        /// <param name="def">System definition to be added</param>
        public void InsertSorted(TRDDefinition def)
        {
            int id = def.ID;

            int length = _list.Count;
            // Binary search assumes the list is kept ascending by ID; entries added through
            // Import, AddRange or the indexer are not ordered, so call SortByID before searching
            // or inserting after those.
            int minIndex = 0, maxIndex = length;
            while (minIndex < maxIndex)
            {
                // Written as min + half the span rather than (min + max) / 2 so the midpoint
                // cannot overflow.
                int mid = minIndex + (maxIndex - minIndex) / 2;
                TRDDefinition currentItem = this._list[mid];

                if (currentItem.ID < id)
                {
                    minIndex = mid + 1;
                }
                else
                {
                    maxIndex = mid;
                }
            }

            // After the search, minIndex is the first position whose ID is not below the new ID; a
            // duplicate ID leaves the list unchanged and the passed definition is not added, so
            // callers cannot tell whether it was stored.
            if (minIndex >= length || _list[minIndex].ID != id)
            {
                this._list.Insert(minIndex, def);
                return;
            }
        }

        /// <summary>
        /// Using binary search return the definition of the specified id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TRDDefinition FindByID(int id)
        {
            int length = _list.Count;
            
            int minIndex = 0, maxIndex = length;
            while (minIndex < maxIndex)
            {
                int mid = minIndex + (maxIndex - minIndex) / 2;
                TRDDefinition currentItem = this._list[mid];

                if (currentItem.ID < id)
                {
                    minIndex = mid + 1;
                }
                else
                {
                    maxIndex = mid;
                }
            }

            // minIndex equals length when every ID is below the one sought, so the bounds check
            // must come before indexing.
            if (minIndex < length && _list[minIndex].ID == id)
            {
                return _list[minIndex];
            }

            return null;
        }

        /// <summary>
        /// Reads the module attributes
        /// </summary>
        public bool Import(MlReader reader, string node)
        {
            // Returns true for any "trd" node, even when no definition could be read from it, so
            // the caller treats the node as consumed.
            if (node == "trd")
            {
                TRDDefinition trdDefinition = reader.ReadClassData<TRDDefinition>(node);
                if (trdDefinition != null)
                {
                    this._list.Add(trdDefinition);

                    // Any later change reported by the imported definition marks this whole
                    // collection as needing an update.
                    trdDefinition.UpdateStateChanged3 += new EventHandler(Object_UpdateStateChanged);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Whenever a model associated with one of the members has been changed, the required update state has to be recorded
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            // Goes through the property so StateChanged subscribers are told each time a member
            // reports a change.
            this.UpdateRequired = true;
        }

        /// <summary>
        /// Exports object to xml-file by using System.Xml.XmlTextWrite
        /// </summary>
        /// <param name="xmlWriter">Xml text writer used to perform the xml export</param>
        public void WriteXml(System.Xml.XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("TRDDefinitions");

            foreach (TRDDefinition def in this._list)
            {
                def.WriteXml(xmlWriter);
            }

            xmlWriter.WriteEndElement();
        }

        #endregion

        #region IEnumerable<TRDDefinition> Members

        /// <summary>
        /// Named method used by ReplaceWith to enumerate another collection without going through
        /// the explicit interface.
        /// </summary>
        public IEnumerator<TRDDefinition> GetItemEnumerator()
        {
            return this._list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        #endregion

        #region IEnumerable<TRDDefinition> Members

        IEnumerator<TRDDefinition> IEnumerable<TRDDefinition>.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        #endregion

        #region OnChanged

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Count
        /// </summary>
        public int Count
        {
            get { return this._list.Count; }
        }

        #endregion

        /// <summary>
        /// Removes the definition at the specified index
        /// </summary>
        /// <param name="index">Index of the TRDDefinition to be removed</param>
        public void RemoveAt(int index)
        {
            this._list.RemoveAt(index);
        }

        /// <summary>
        /// Determines whether the specified definition is part of the collection
        /// </summary>
        public bool Contains(TRDDefinition definition)
        {
            return this._list.Contains(definition);
        }

        /// <summary>
        /// Removes all definitions
        /// </summary>
        public void Clear()
        {
            // Unlike DetachAndClear, the removed definitions are neither disposed nor detached.
            this._list.Clear();
        }

        /// <summary>
        /// Performs the specified action on each definition
        /// </summary>
        public void ForEach(Action<TRDDefinition> a)
        {
            this._list.ForEach(a);
        }

        /// <summary>
        /// Next StepID
        /// </summary>
        public int NextStepID
        {
            get
            {
                // An empty collection starts numbering at 0.
                if (this._list.Count == 0)
                    return 0;

                // Uses the maximum rather than Count, so gaps left by removed entries are not
                // reused; for IDs 0, 3 and 7 this gives 8.
                return this._list.Max(faultGroup => faultGroup.ID) + 1;
            }
        }

        public void SortByID()
        {
            this._list.Sort(CompareByID);
        }

        /// <summary>
        /// Ascending by ID, which is the order the binary searches expect.
        /// </summary>
        private int CompareByID(TRDDefinition definition1, TRDDefinition definition2)
        {
            int id1 = definition1.ID;
            return id1.CompareTo(definition2.ID);
        }

        /// <summary>
        /// Add range
        /// </summary>
        public void AddRange(IEnumerable<TRDDefinition> values)
        {
            this._list.AddRange(values);
        }

        /// <summary>
        /// Assigns the specified collection
        /// </summary>
        /// <param name="definitions">system definitions to be assigned</param>
        public void ReplaceWith(TRDDefinitionCollection definitions)
        {
            // Old definitions are detached before disposal so a disposed item cannot raise a late
            // update notice into this collection.
            for (int index = 0, loopTo = this._list.Count; index < loopTo; index++)
            {
                TRDDefinition definition = this._list[index];

                if (definition != null)
                {
                    definition.UpdateStateChanged3 -= new EventHandler(Object_UpdateStateChanged);

                    definition.Dispose();
                }
            }
            
            _list.Clear();

            using (IEnumerator<TRDDefinition> enumerator = definitions.GetItemEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TRDDefinition definition = enumerator.Current;

                    // Each entry is rebuilt from the source definition, so this collection never
                    // holds the source collection's objects.
                    var newDefinition = new TRDDefinition(definition.ID, definition.Name, definition.Description, definition);

                    newDefinition.UpdateStateChanged3 += new EventHandler(Object_UpdateStateChanged);

                    this._list.Add(newDefinition);
                }
            }

            // Setting the property rather than the field raises StateChanged before
            // CollectionModified.
            this.UpdateRequired = true;
            this.OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Copies the specified definition
        /// </summary>
        /// <param name="definition">The definition to be copied</param>
        /// <param name="stepName">The new name of the definition</param>
        /// <param name="stepDescription">The new description of the definition</param>
        public TRDDefinition Create(TRDDefinition definition, string stepName, string stepDescription)
        {
            // NextStepID is one above the current maximum, so the copy lands at the end of the
            // sorted order and is never rejected as a duplicate unless the maximum is
            // int.MaxValue, where the addition overflows.
            var newDef = new TRDDefinition(this.NextStepID, stepName, stepDescription, definition);
            newDef.UpdateStateChanged3 += new EventHandler(Object_UpdateStateChanged);
            this.InsertSorted(newDef);
            return newDef;
        }

        private bool updateRequired;

        /// <summary>
        /// On CollectionChanged
        /// </summary>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (CollectionModified != null)
            {
                CollectionModified(this, e);
            }
        }
    }
}
