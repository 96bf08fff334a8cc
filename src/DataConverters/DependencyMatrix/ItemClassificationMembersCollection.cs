using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Projects;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    /// <summary>
    /// Collection of ItemClassificationMembers objects
    /// </summary>
    class ItemClassificationMembersCollection : IEnumerable<ItemClassificationMembers>, IDisposable
    {
        /// <summary>
        /// Kept sorted by ascending ID with no duplicate IDs; FindById and Insert rely on this
        /// order for their binary search.
        /// </summary>
        List<ItemClassificationMembers> _list;

        bool updateRequired;

        /// <summary>
        /// Raised when the contents of the collection change.
        /// </summary>
        public event EventHandler MembersChanged;

        /// <summary>
        /// Raised when the update state of the collection changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raises the MembersChanged event.
        /// </summary>
        /// <param name="e">Event argument.</param>
        /// <remarks>Can be overridden in derived class.</remarks>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (((MembersChanged != null)))
            {
                MembersChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the StateChanged event.
        /// </summary>
        /// <param name="e">Event argument.</param>
        void OnUpdateStateChanged(EventArgs e)
        {
            if (((StateChanged != null)))
            {
                StateChanged(this, e);
            }
        }

        /// <summary>
        /// Indicates the Object State (for External Software if needed).
        /// </summary>
        /// <value>Boolean.</value>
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
        /// Resets the collection state and marks every member as requiring an update.
        /// </summary>
        public void RefreshMembers()
        {
            // Sets the field directly, so StateChanged is not raised here, unlike the
            // UpdateRequired setter.
            updateRequired = false;

            foreach (var item in _list)
            {
                item.MarkUpdateRequired();
            }
        }

        /// <summary>
        /// UpdatedStateChanged handler
        /// </summary>
        /// <param name="sender">Object requesting the change.</param>
        /// <param name="e">EventArgs.</param>
        void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any member's state change marks the whole collection as needing an update and raises
            // StateChanged.
            UpdateRequired = true;
        }

        /// <summary>
        /// Creates and Initialises a
        /// <see cref="ItemClassificationMembersCollection">ItemClassificationMembersCollection</see>
        /// instance.
        /// </summary>
        public ItemClassificationMembersCollection()
        {
            _list = new List<ItemClassificationMembers>();
        }

        bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if ((MembersChanged != null))
                    {
                        // Handlers are taken from a copied invocation list, so unsubscribing
                        // inside the loop is allowed.
                        Delegate[] handlers = MembersChanged.GetInvocationList();
                        for (int i = 0; i < handlers.Length; i++)
                        {
                            EventHandler handler = (EventHandler)handlers[i];
                            MembersChanged -= handler;
                        }
                    }
                    if ((StateChanged != null))
                    {
                        Delegate[] handlers = StateChanged.GetInvocationList();
                        for (int i = 0; i < handlers.Length; i++)
                        {
                            EventHandler handler = (EventHandler)handlers[i];
                            StateChanged -= handler;
                        }
                    }
                    // Unsubscribes from and disposes every member; since the event handlers were
                    // removed first, the MembersChanged raised by ClearMembers reaches no one.
                    ClearMembers();
                }

                // Later calls do nothing, so disposing twice does not dispose the members twice.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Has no effect on behaviour here because the class declares no finalizer, but it
            // keeps the standard dispose pattern.
            GC.SuppressFinalize(this);
        }

        /*----------------------------------------------------------------------
         * ********************* Collection Methods ************************
         * ---------------------------------------------------------------------*/

        #region Insert

        /// <summary>
        /// Takes the an
        /// <see cref="ItemClassificationMembers">ItemClassificationMembers</see>
        /// parameter and inserts it in the correct order.
        ///
        /// Order is by ID. An item whose ID is already present is not inserted.
        /// </summary>
        /// <param name="itemClassificationMembers">
        /// <see cref="ItemClassificationMembers">ItemClassificationMembers</see>
        /// parameter.
        /// </param>
        /// <param name="dontCheckForChildrenRefsExistBeforeInsert">
        /// When true, the collection is flagged for update and MembersChanged is raised.
        /// </param>
        public void Insert(ItemClassificationMembers itemClassificationMembers, bool dontCheckForChildrenRefsExistBeforeInsert)
        {
            // A null argument is silently ignored and raises no events.
            if ((itemClassificationMembers == null))
            {
                return;
            }

            int Key = itemClassificationMembers.ID;

            int count = _list.Count;
            int lo = 0;
            int hi = count;

            // Lower-bound search: lo ends at the first index whose ID is >= Key, or at count.
            // Example: with IDs 2,5,9 and Key 6, lo ends at 2.
            while (lo < hi)
            {
                // Written as lo + (hi - lo) / 2 rather than (lo + hi) / 2 so the sum cannot
                // overflow int.
                int i = lo + ((hi - lo) / 2);

                if (_list[i].ID < Key)
                {
                    lo = i + 1;
                }
                else
                {
                    hi = i;
                }
            }

            // A duplicate ID leaves the list unchanged and raises no event; the existing item is
            // kept, not replaced.
            if (lo < count && _list[lo].ID == Key) return;

            if (((_list.Count == lo)))
            {
                _list.Add(itemClassificationMembers);
            }
            else
            {
                _list.Insert(lo, itemClassificationMembers);
            }

            // Only items that were actually inserted get subscribed, so no item is subscribed
            // twice through Insert.
            itemClassificationMembers.StateChanged += Object_UpdateStateChanged;

            // When false, the item is still inserted and subscribed, but no update flag or
            // MembersChanged is raised; the caller is expected to signal the change itself.
            if (dontCheckForChildrenRefsExistBeforeInsert)
            {
                UpdateRequired = true;
                OnCollectionChanged(EventArgs.Empty);
            }

        }

        #endregion Insert

        #region RemoveAt

        /// <summary>
        /// Releases every ItemClassificationMembers object in the collection and clears it.
        /// </summary>
        public void ClearMembers()
        {
            int k = _list.Count;

            // Null entries are skipped, although Insert never adds null.
            for (int i = 0; ((i < k)); i++)
            {
                ItemClassificationMembers ocm = _list[i];
                if (ocm != null)
                {
                    ocm.StateChanged -= Object_UpdateStateChanged;
                    ocm.DisposeAll();
                }
            }
            // Events are raised even when the list was already empty.
            _list.Clear();
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
        }

        #endregion RemoveAt

        #region UD methods

        /// <summary>
        /// Finds a given ID in the given
        /// <see cref="ItemClassificationMembersCollection">
        /// ItemClassificationMembersCollection
        /// </see>
        /// collection.
        /// </summary>
        /// <param name="ID">ID to find.</param>
        /// <returns>
        /// <see cref="ItemClassificationMembers">ItemClassificationMembers</see>
        /// referenced by the ID.
        /// </returns>
        public ItemClassificationMembers FindById(int ID)
        {

            int lo = 0;
            int count = _list.Count;
            int hi = count;
            int mid;

            // Same lower-bound search as Insert; an empty list skips the loop and returns null.
            while (lo < hi)
            {
                mid = lo + ((hi - lo) / 2);

                if (_list[mid].ID < ID)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }

            if (lo < count && _list[lo].ID == ID)
            {
                return _list[lo];
            }

            return null;
        }

        /// <summary>
        /// Checks whether the
        /// <see cref="ItemClassificationMembersCollection">
        /// ItemClassificationMembersCollection
        /// </see>
        /// holds an item with the ID of the Parameter
        /// <see cref="ItemClassificationMembers">ItemClassificationMembers</see>
        /// object.
        /// </summary>
        /// <param name="itemClassificationMembers">
        /// <see cref="ItemClassificationMembers">ItemClassificationMembers</see>
        /// Object
        /// </param>
        /// <returns>Boolean.</returns>
        public bool Contains(ItemClassificationMembers itemClassificationMembers)
        {
            if ((itemClassificationMembers == null))
                return false;

            // Matches by ID only, so a different instance with the same ID counts as contained.
            return FindById(itemClassificationMembers.ID) != null;
        }

        #endregion UD methods

        /// <summary>
        /// Returns an Enumerator object.
        /// </summary>
        /// <returns>Enumerator.</returns>
        public IEnumerator<ItemClassificationMembers> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
