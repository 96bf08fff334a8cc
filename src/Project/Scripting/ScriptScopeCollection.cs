/*
 * Keeps an ordered list of ScriptScope items, tracks whether anything changed since the last
 * refresh, and saves the items to XML or to a binary project stream. Add and Insert subscribe the
 * collection to each item's StateChanged event, so a change in any item sets UpdateRequired.
 * UpdateRequired raises the collection's own StateChanged event, while adding or removing items
 * raises ItemsChanged. LoadScope and Read add items without setting the flag. RefreshAll clears
 * the collection's flag and each item's flag without raising an event. Read expects the layout
 * that Write produces: an entry header, then an item count, then each object.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using EVRALIX.DataConverters;             // BitPacker
using EVRALIX.Serialization;              // Projectreader/Writer
using EVRALIX.Xml;

namespace EVRALIX.Project.Scripting
{
    internal class ScriptScopeCollection : IDSISerializer, IDisposable, IEnumerable<ScriptScope>
    {
        #region member variables

        private List<ScriptScope> requirements;
        private static readonly short FILEVER = 1;
        private bool updateRequired;

        #endregion

        public event EventHandler StateChanged;
        public event EventHandler ItemsChanged;

        public ScriptScopeCollection()
        {
            requirements = new List<ScriptScope>();
            // On the new, empty list this only clears the flag.
            RefreshAll();
        }

        /// <summary>
        /// Properly releases all resources held by all items in the collection.
        /// </summary>
        public void Dispose()
        {
            // Passes true so that the handlers are detached and the items are disposed.
            Dispose5(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose5(bool disposing)
        {
            if (!disposing)
                return;

            // Removing every delegate in the invocation list leaves the event with no subscribers.
            // This lets listeners be released.
            if (StateChanged != null)
            {
                Delegate[] handlers = StateChanged.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                    StateChanged -= (EventHandler)handlers[i];
            }

            if (ItemsChanged != null)
            {
                Delegate[] handlers = ItemsChanged.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                    ItemsChanged -= (EventHandler)handlers[i];
            }

            // The disposed scopes stay in the list.
            foreach (ScriptScope scope in requirements)
                scope.Dispose();
        }

        #region state management

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        private void OnCollectionChanged(EventArgs e)
        {
            if (ItemsChanged != null)
                ItemsChanged(this, e);
        }

        // This bool is used to determine whether the list of 
        // scopes has changed since it was last refreshed.  e.g.
        // -if a scope is added or removed
        // -if a scope changes
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // The event fires only when the value flips. Setting true twice raises
                // StateChanged once.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        public void RefreshAll()
        {
            // Writes the field directly, so StateChanged is not raised by a refresh.
            updateRequired = false;

            int i = requirements.Count;
            while (--i >= 0)
                requirements[i].ResetUpdateRequired();
        }

        #endregion

        public ScriptScope this[int index]
        {
            get { return requirements[index]; }
        }

        /// <summary>
        /// Adds a ScriptScope to the collection from Xml data
        /// </summary>
        /// <param name="reader">reader whose current element holds the scope</param>
        public void LoadScope(MlReader reader, string xmlTag)
        {
            ScriptScope scope = reader.ReadClassData<ScriptScope>(xmlTag);

            // A null result from the reader is skipped. Passing false means a load does not mark
            // the collection as changed.
            if (scope != null)
                Add(scope, false);
        }

        void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any StateChanged from an item marks the collection as changed, whatever the item's
            // new state is.
            UpdateRequired = true;
        }

        #region data management

        /// <summary>
        /// Writes Xml 
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            //the outermost element has already been entered
            int scopeCount = requirements.Count;
            // Each scope writes its own element inside the outer element that is already open.
            for (int i = 0; i < scopeCount; i++)
                requirements[i].WriteXml(writer);
        }

        #endregion

        #region mirror of internal list

        public int Capacity { get { return requirements.Capacity; } set { requirements.Capacity = value; } }

        public int Count { get { return requirements.Count; } }

        public void Add(ScriptScope item)
        {
            // A public add counts as a user change, so it sets UpdateRequired.
            Add(item, true);
        }

        public void Add(ScriptScope item, bool markUpdateRequired)
        {
            requirements.Add(item);

            // handle changes to the ScriptScope
            item.StateChanged += new EventHandler(Item_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);
            if (markUpdateRequired)
                UpdateRequired = true;
        }

        public bool Remove(ScriptScope item)
        {
            // Unsubscribing with a new delegate works because delegates compare equal by target
            // and method. The events fire even when the item was not in the list.
            bool success = requirements.Remove(item);

            item.StateChanged -= new EventHandler(Item_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
            return success;
        }

        public void RemoveAt(int index)
        {
            // An invalid index throws from the list indexer before any event is raised.
            Remove(requirements[index]);
        }

        public int IndexOf(ScriptScope item)
        {
            return requirements.IndexOf(item);
        }

        public void Insert(int index, ScriptScope item)
        {
            requirements.Insert(index, item);

            // handle changes to the ScriptScope
            item.StateChanged += new EventHandler(Item_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);
            // Unlike Add, Insert always sets UpdateRequired.
            UpdateRequired = true;
        }

        #endregion

        public void Read(ProjectReader stream)
        {
            // This must match the EntryWrite header that Write emits first.
            BitPacker.EntryCheck(stream);

            int count = BitPacker.ReadInt(stream);
            for (int pos = 0; pos < count; pos++)
            {
                ScriptScope fs;
                fs = stream.ReadObject<ScriptScope>();
                // Each item is subscribed to but not marked as changed. ItemsChanged still fires
                // once per item.
                Add(fs, false);
            }
        }

        /// <summary>
        /// Returns the size of the count integer plus the sizes reported for each scope; for
        /// example, two scopes of 10 and 20 give EVRALIXSizes.Integer + 30.
        /// </summary>
        public int Write(ProjectWriter stream)
        {
            // The header goes before the count, and Read consumes both in this order.
            BitPacker.EntryWrite(stream, FILEVER);

            int count = 0;
            int length = Count;

            BitPacker.WriteInt(stream, length);
            int i;
            for (i = 0; i < length; i++)
                count += stream.WriteObject(requirements[i]);

            return EVRALIXSizes.Integer + count;
        }
        #region IEnumerable<ScriptScope> Members

        public IEnumerator<ScriptScope> GetEnumerator()
        {
            return requirements.GetEnumerator();
        }
        
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return requirements.GetEnumerator();
        }

        /// <summary>
        /// Calls made through the generic interface reach this explicit implementation. Direct
        /// calls on the class use the public method.
        /// </summary>
        System.Collections.Generic.IEnumerator<ScriptScope> System.Collections.Generic.IEnumerable<ScriptScope>.GetEnumerator()
        {
            return requirements.GetEnumerator();
        }

        #endregion
    }
}
