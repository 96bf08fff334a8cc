#region Using Directives

using EVRALIX.Common;
using EVRALIX.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

#endregion

namespace EVRALIX.Project.Subsets
{
    /// <summary>
    /// Collection of combination subsets for a EVRALIX source tree.
    /// </summary>
    public class CombinationSubsetCollection : IEnumerable<CombinationSubset>, IDisposable, IXmlReader, EVRALIX.Serialization.IDSISerializer
    {
        #region Members

        /// <summary>
        /// Version written at the head of every project-file block; Read consumes this field but
        /// does not branch on it.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        /// <summary>
        /// Kept in ascending ID order by AddSorted, AddRange and Read-then-sort callers; the binary
        /// searches in ContainsID, GetByID and Remove depend on that order, and Add, Import and
        /// Read append without sorting.
        /// </summary>
        List<CombinationSubset> _list;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the root subset state changes (changed against committed).
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Raised on every UpdateRequired assignment, even when the value is unchanged.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }
        public event EventHandler CollectionChanged;
        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        #endregion

        #region Disposal

        /// <summary>
        /// Set only through UpdateRequired after an add or remove; Add, AddRange, Clear, Import and
        /// Read do not set it.
        /// </summary>
        private bool updateRequired;
        /// <summary>
        /// Flag indicating if the collection has pending updates that must be committed.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the pending update flag without raising the state changed event.
        /// </summary>
        public void ResetUpdateFlag()
        {
            // Assigns the field directly so listeners are not told; the constructor relies on this
            // so a new collection raises nothing.
            updateRequired = false;
        }

        /// <summary>
        /// Initialize the combination subset collection.
        /// </summary>
        public CombinationSubsetCollection()
        {
            _list = new List<CombinationSubset>();
            ResetUpdateFlag();
        }

        /// <summary>
        /// Dispose of the collection, release resources.
        /// </summary>
        public void Dispose()
        {
            DetachHandlers(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Detach all event handlers from the collection.
        /// </summary>
        /// <param name="disposing"></param>
        public void DetachHandlers(bool disposing)
        {
            // With false nothing is detached, so Dispose must pass true.
            if (!disposing)
                return;
            if (StateChanged != null)
            {
                // GetInvocationList returns a copy, so removing handlers while looping over it
                // does not disturb the loop.
                foreach (EventHandler handler in StateChanged.GetInvocationList())
                {
                    StateChanged -= handler;
                }
            }
            if (CollectionChanged != null)
            {
                foreach (EventHandler handler in CollectionChanged.GetInvocationList())
                {
                    CollectionChanged -= handler;
                }
            }
        }

        #endregion

        #region Methods

        #region Access Methods

        /// <summary>
        /// Retrieve the combination subset at the specified safe index in the collection.
        /// </summary>
        /// <param name="index">The safe index assignment of the combination subset to retrieve (0 to Count - 1).</param>
        /// <returns>The combination subset at the specified safe index (0 to Count).</returns>
        public CombinationSubset this[int index]
        {
            get { return _list[index]; }
        }
        /// <summary>
        /// Determines if the specified combination subset ID exists in the collection.
        /// </summary>
        /// <param name="id">The combination subset ID that is to be checked for presence in the collection.</param>
        /// <returns>State of the check for the combination subset.</returns>
        public bool ContainsID(int id)
        {
            // imax starts at Count, one past the end, so an ID larger than every stored ID ends
            // with imax == Count and is rejected by the bound check below.
            int imin = 0;
            int imax = Count;
            int imid;

            /// Least significant binary search ...
            while (imin < imax)
            {
                // Midpoint taken as imin plus half the span so that imin + imax cannot overflow
                // int.
                imid = imin + ((imax - imin) / 2);
                // Lower-bound search: the loop ends at the first index whose ID is not less than
                // id, e.g. IDs 64, 65, 67 and id 66 end at index 2.
                if (_list[imid].ID < id)
                    imin = imid + 1;
                else
                    imax = imid;
            }
            /// Insertion point in upper bound ...
            if ((imax < Count) && (_list[imax].ID == id))
            {
                return true;                            /// already has subset.
            }
            return false;
        }
        /// <summary>
        /// Determines if the specified combination subset exists in the collection.
        /// </summary>
        /// <param name="subset">The combination subset that is to be checked for presence in the collection.</param>
        /// <returns>State of the check for the combination subset.</returns>
        public bool Contains(CombinationSubset subset)
        {
            // Matches by ID only, so a different object with the same ID counts as present; a null
            // subset throws.
            return ContainsID(subset.ID);
        }
        /// <summary>
        /// Retrieve the combination subset with the specified id from the collection.
        /// </summary>
        /// <param name="id">The specified combination subset id that is to be retrieved from the collection.</param>
        /// <returns>The combination subset with the specified ID in the collection. If combination subset ID is not present, null is returned.</returns>
        public CombinationSubset GetByID(int id)
        {
            int imin = 0;
            int imax = Count;
            int imid;

            /// Least significant binary search ...
            while (imin < imax)
            {
                imid = imin + ((imax - imin) / 2);
                if (_list[imid].ID < id)
                    imin = imid + 1;
                else
                    imax = imid;
            }
            /// Insertion point in upper bound ...
            if ((imax < Count) && (_list[imax].ID == id))
            {
                return _list[imax];                     /// already has subset.
            }
            return null;                                /// no match.
        }
        /// <summary>
        /// Retrieve the combination subset with the specified name from the collection.
        /// </summary>
        /// <param name="name">The specified combination subset name that is to be retrieved from the collection.</param>
        /// <returns>The combination with the specified name in the collection. If the combination subset name is not present, null is returned.</returns>
        public CombinationSubset FindByName(string name)
        {
            // Linear scan because the list is ordered by ID, not name; returns the first match
            // when names repeat.
            int imax = Count;
            for (int i = 0; i < imax; i++)
                if (_list[i].Name == name)
                    return _list[i];
            return null;
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A enumerator that can be used to iterate through the collection.</returns>
        public IEnumerator<CombinationSubset> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An IEnumerator object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_list).GetEnumerator();
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Gets the number of combination subsets contained in the collection.
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }
        /// <summary>
        /// Gets a value indicating the number of combination subsets the underlying collection can store. (Memory allocated.)
        /// </summary>
        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        }

        #endregion

        #region Create Methods

        /// <summary>
        /// Add the specified combination subset to the collection in ID order.
        /// </summary>
        /// <param name="subset">The combination subset to be added to the collection.</param>
        /// <returns>True if the subset was added, false if it was already present.</returns>
        public virtual bool AddSorted(CombinationSubset subset)
        {
            // Same lower-bound search as ContainsID; imin ends as the index where the subset keeps
            // the list sorted.
            int imin = 0, imid;
            int imax = _list.Count;
            int id = subset.ID;

            /// Binary search to find insertion point ...
            while (imin < imax)
            {
                imid = imin + ((imax - imin) / 2);
                if (_list[imid].ID < id)
                    imin = imid + 1;
                else
                    imax = imid;
            }
            /// Insertion point is insertion point and safe index ...
            if ((imin < _list.Count) && (_list[imin] == subset))
                return false;                           /// already has subset.
            else if (imin == _list.Count)
                _list.Add(subset);                      /// add to end of list.
            else
                _list.Insert(imin, subset);             /// insert in middle (sorted).

            // Contents event is raised before UpdateRequired, so CollectionChanged handlers see the
            // flag still holding its old value.
            OnCollectionChanged(EventArgs.Empty);

            UpdateRequired = true;
            return true;
        }

        /// <summary>
        /// Append the specified combination subset to the end of the collection.
        /// </summary>
        /// <param name="subset">The combination subset to be added to the collection.</param>
        public virtual void Add(CombinationSubset subset)
        {
            // Appends without sorting or raising events; the caller must keep ID order, for
            // example by calling SortItems afterwards.
            _list.Add(subset);
        }

        /// <summary>
        /// Append the specified combination subsets to the collection and sort it by ID.
        /// </summary>
        /// <param name="list">The combination subsets to be added to the collection.</param>
        public virtual void AddRange(IEnumerable<CombinationSubset> list)
        {
            _list.AddRange(list);
            SortItems();
        }

        /// <summary>
        /// Sorts the collection by combination subset ID.
        /// </summary>
        public void SortItems()
        {
            // List.Sort is not stable, so subsets sharing an ID may change relative order.
            _list.Sort((o1, o2) => o1.ID.CompareTo(o2.ID));
        }

        /// <summary>
        /// Creates a new combination subset for the source tree and adds it to the collection.
        /// </summary>
        /// <param name="name">Name to assign the combination subset.</param>
        /// <param name="description">Description to assign the combination subset.</param>
        /// <param name="rootFailureType">BFEngine Root Failure Type </param>
        /// <returns>New combination subset object.</returns>
        public CombinationSubset CreateSubset(string name, string description, SubsetRootFailureType rootFailureType)
        {
            // The ID comes from the last element, so the list must already be sorted for the new
            // ID to be unique.
            CombinationSubset subset = new CombinationSubset(GetNextID(), name, description, rootFailureType);
            AddSorted(subset);
            return subset;
        }
        /// <summary>
        /// Determines what subset id to use when adding a new combination subset.
        /// </summary>
        /// <returns></returns>
        private int GetNextID()
        {
            // New IDs never go below 0x40; with an empty list, or one whose highest ID is below
            // 0x40, the result is 0x40.
            int rValue = 0x40;
            if (Count > 0)
                if (_list[Count - 1].ID >= rValue)
                    rValue = _list[Count - 1].ID + 1;
            return rValue;
        }

        #endregion

        #region Remove Methods

        /// <summary>
        /// Removes all combination subsets from the source tree combination subset collection.
        /// </summary>
        public virtual void Clear()
        {
            // Empties the list without raising CollectionChanged or setting UpdateRequired.
            _list.Clear();
        }
        /// <summary>
        /// Remove the specified combination subset from the collection.
        /// </summary>
        /// <param name="subset">The combination subset to remove from the collection.</param>
        /// <returns>True if the subset was removed, false if it was not present.</returns>
        public virtual bool Remove(CombinationSubset subset)
        {
            int imin = 0, imid;
            int imax = _list.Count;
            int id = subset.ID;

            /// Binary search to find insertion point ...
            while (imin < imax)
            {
                imid = imin + ((imax - imin) / 2);
                if (_list[imid].ID < id)
                    imin = imid + 1;
                else
                    imax = imid;
            }
            /// Remove from sorted insertion point ...
            if ((imin >= _list.Count) || (_list[imin] != subset))
            {
                return false;
            }
            _list.RemoveAt(imin);                       /// removed from list.
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;

            return true;
        }

        #endregion

        #endregion

        #region IXmlReader, IXmlWriter Members

        #region Import

        public bool Import(MlReader reader, string tag)
        {
            // Only "RootFailure" elements are accepted; false tells the caller the tag was not
            // consumed.
            if (tag == "RootFailure")
            {
                // Appended in document order without sorting; lookups by ID need SortItems when
                // the input is unordered.
                _list.Add(reader.ReadClassData<CombinationSubset>(tag));
            }
            else
            {
                return false;
            }
            return true;
        }
        public void WriteXml(XmlWriter writer, string name)
        {
            writer.WriteStartElement(name);
            foreach (CombinationSubset subset in _list)
            {
                /// Get the output of the combination subset
                subset.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        #endregion
        #region Serialization

        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            /// File format version ...
            reader.ReadInt16();

            int cntCombinationSubset = reader.ReadInt32();
            for (int iItem = 0; iItem < cntCombinationSubset; iItem++)
            {
                CombinationSubset subset = reader.ReadObject<CombinationSubset>();   /// reads combination subsets latest version
                // Null results are skipped, so Count after reading can be less than the stored
                // count; entries are appended unsorted.
                if (subset != null)
                    _list.Add(subset);
            }
        }
        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            /// Number of bytes written to project file ...
            int bytesWritten = 0;

            /// File format version ...
            writer.Write(FILEVER);

            /// Number of combination subsets in collection                       
            int cntCombinationSubset = _list.Count;

            /// Write out the number of combination subsets ...
            writer.Write(cntCombinationSubset);
            // The count is added here but the version's size is added only in the return, once.
            bytesWritten += EVRALIX.Serialization.ProjectWriter.SIZE_INT32;

            /// Write out the combination subsets ...
            for (int iItem = 0; iItem < cntCombinationSubset; iItem++)
            {
                bytesWritten += writer.Write(_list[iItem]);
            }
            // Total is version Int16 plus count Int32 plus each subset's bytes as reported by
            // writer.Write.
            return (EVRALIX.Serialization.ProjectWriter.SIZE_INT16 + bytesWritten);
        }

        #endregion

        #endregion
    }
}
