using System;
using System.Collections.Generic;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    /// <summary>
    /// Represents a collection of <see cref="DependencyMatrixReference"/> objects.
    /// </summary>
    internal class DependencyMatrixReferenceCollection : IEnumerable<DependencyMatrixReference>, IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Represents the member of the collection.
        /// </summary>
        private List<DependencyMatrixReference> _list;

        private bool updateRequired;

        private bool disposedValue;
        #endregion

        #region Events
        /// <summary>
        /// Occurs when the collection has changed.
        /// </summary>
        public event EventHandler CollectionChangedEvent;

        /// <summary>
        /// Occurs when the state of the colleciton has change.
        /// </summary>
        /// <remarks>
        /// One way to tell when a collction has chagned is when one of it's itmes has been updated.  this could inherintly cause
        /// the collcton to require an update.
        /// </remarks>
        public event EventHandler UpdateStateChangedEvent;
        #endregion

        #region Protected Methods
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            // No handler attached means no call.
            if (CollectionChangedEvent != null) {
                CollectionChangedEvent(this, e);
            }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChangedEvent != null) {
                UpdateStateChangedEvent(this, e);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether this instance requries and update.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance requires an update; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Marks all items in the collection as requiring an update.
        /// </summary>
        public void RequestUpdateAll()
        {
            // This writes the field directly, so no UpdateStateChangedEvent is raised for the
            // reset.
            updateRequired = false;

            foreach (DependencyMatrixReference Reference in _list) {
                Reference.MarkUpdateRequired();
            }
        }
        #endregion

        #region Private Methods
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            // Goes through the property so that UpdateStateChangedEvent fires whenever any
            // contained reference reports a change.
            UpdateRequired = true;
        }
        #endregion

        #region Constructors
        public DependencyMatrixReferenceCollection()
        {
            _list = new List<DependencyMatrixReference>();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue) {
                // Subscribers are removed before ClearAndRelease runs, so its UpdateRequired
                // change and CollectionChangedEvent reach no one during disposal.
                if (disposing) {
                    if (CollectionChangedEvent != null) {
                        foreach (EventHandler del in CollectionChangedEvent.GetInvocationList()) {
                            CollectionChangedEvent -= del;
                        }
                    }

                    if (UpdateStateChangedEvent != null) {
                        foreach (EventHandler del in UpdateStateChangedEvent.GetInvocationList()) {
                            UpdateStateChangedEvent -= del;
                        }
                    }

                    ClearAndRelease();
                }

                // Set even when disposing is false, so a second Dispose call does nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Managed Collection
        public int NextAvailableId()
        {
            // Returns one more than the highest ID, or 1 for an empty list. Gaps are never reused:
            // IDs 1,2,5 give 6.
            int newID = 1;
            foreach (DependencyMatrixReference Reference in _list) {
                if (Reference.ID >= newID) {
                    newID = Reference.ID + 1;
                }
            }
            return newID;
        }

        public DependencyMatrixReference CreateReference()
        {
            // The ID comes from NextAvailableId, so it can never collide and InsertSorted always
            // stores it.
            DependencyMatrixReference CreatedReference = new DependencyMatrixReference(NextAvailableId());
            InsertSorted(CreatedReference, true);
            return CreatedReference;
        }

        /// <summary>
        /// Inserts a new <see cref="DependencyMatrixReference"/> into the matrix's reference list maintaining numerical sorted order
        /// kept by the reference's Id.  References inserted into the list using this method cannot have an Id equal to
        /// another reference.
        /// </summary>
        public void InsertSorted(DependencyMatrixReference @ref, bool updateOnChanged)
        {
            if (@ref == null) {
                return;
            }

            int refId = @ref.ID;                            // {0} value being inserted

            // Get the count of current inventory.
            int first = 0;
            int last = _list.Count;
            int middle = last - first;

            // do a lower bound binary search, middle = (last - first idx) / 2
            while (first < last) {
                middle = (last - first) / 2 + first;        // calculate middle every iteration

                // Lower-bound search: first ends at the index of the first element whose ID is not
                // less than refId. With IDs 1,3,4, inserting 2 or 3 both end with first = 1; an
                // empty list ends with first = 0.
                if (this._list[middle].ID < refId) {
                    first = middle + 1;                     // element value is on the right
                } else {
                    last = middle;                          // element value is on the left
                }
            }

            // If the inventory count equals first we were unable to find the referenceId above in the binary search. Go ahead 
            // and add it at the last position of the reference list and return.  This also handles the base case when the reference
            // list is empty and we add the first inventory item.
            if (first < this._list.Count) {
                // But if it does exist make sure that the referenceId doesn't equal what we are inserting. If it does return.  We
                // cannot insert a duplicate reference Id.
                if (this._list[first].ID == refId) {
                    // A duplicate ID is dropped without notice. It returns before subscribing and
                    // before any event, so the rejected object is never hooked to this collection.
                    return;
                }
            }

            // otherwise insert it in the position we found using binary search.
            if (first == this._list.Count) {
                this._list.Add(@ref);
            } else {
                this._list.Insert(first, @ref);
            }

            // Subscribe only after the item is actually stored, so each stored reference holds
            // exactly one handler. ClearAndRelease removes it again.
            @ref.StateChanged += Object_UpdateStateChanged;

            // When false, the caller takes over notifying, as neither UpdateRequired nor
            // CollectionChangedEvent is touched.
            if (updateOnChanged) {
                UpdateRequired = true;
                OnCollectionChanged(EventArgs.Empty);
            }
        }       

        /// <summary>
        /// Clears all the references from the reference list.
        /// </summary>
        /// <remarks>
        /// When a consumer calls this method it will also set an internall state to require an update.
        /// </remarks>
        public void ClearAndRelease()
        {
            int count = _list.Count;
            // Each handler is unhooked before Dispose2, so a reference cannot call back into this
            // collection while it is being released. Null slots are skipped.
            for (int i = 0; i < count; i++) {
                DependencyMatrixReference o = _list[i];
                if (o != null) {
                    o.StateChanged -= Object_UpdateStateChanged;        // prevent memory leaks
                    o.Dispose2();
                }
            }

            _list.Clear();

            // Clearing always counts as a change and notifies, even when the list was already
            // empty.
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
        }
        #endregion

        #region ICollection<> Pattern
        public IEnumerator<DependencyMatrixReference> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

        #region IEnumerator<> Pattern  
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

    }
}
