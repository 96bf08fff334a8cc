/*
 * Keeps a sorted list of ItemAspect objects, tracks whether the set needs an update, and loads and
 * saves it as XML. Mutating members raise AspectChanged and set UpdateRequired, and each
 * assignment to UpdateRequired raises StateChanged. Items added through InsertItem or Import are
 * subscribed, so a change in an item's own update state marks the whole collection as needing an
 * update. Removal paths unsubscribe items. RefreshItems and ReleaseItems change state without
 * raising either event.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Project;
using EVRALIX.Project.IDs;
using EVRALIX.Reports;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design
{
    public sealed class ItemAspectCollection : SortedIIDList<ItemAspect>, IXmlReader, IDisposable
    {
        /// <summary>
        /// The constructors and RefreshItems write this field directly, so those paths raise no
        /// StateChanged.
        /// </summary>
        private bool updateRequired;

        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Every assignment raises StateChanged, even when the value is unchanged; setting true
            // twice raises it twice.
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the flag through the field, so StateChanged subscribers are not told it went
        /// false; each item is then invalidated.
        /// </summary>
        public void RefreshItems()
        {
            updateRequired = false;
            foreach (ItemAspect a in List)
            {
                a.Invalidate();
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ItemAspectCollection" />.
        /// </summary>
        public ItemAspectCollection() { updateRequired = false; }

        /// <summary>
        /// Initializes a new instance of <see cref="ItemAspectCollection" />.
        /// </summary>
        public ItemAspectCollection(int capacity)
            : base(capacity)
        {
            updateRequired = false;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ItemAspectCollection" />.
        /// </summary>
        public ItemAspectCollection(List<ItemAspect> collection)
            : base(collection)
        {
            updateRequired = false;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.ReleaseItems(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// With false nothing happens: items remain in the list and subscribers stay attached.
        /// </summary>
        public void ReleaseItems(bool disposeItems)
        {
            if (!disposeItems) return;
            // Detaching each handler through the public event empties the invocation list, so no
            // subscriber is raised by later state changes. Items are then disposed and the list
            // cleared without raising AspectChanged or StateChanged.
            if (UpdateStateChanged != null) { Delegate[] handlers = UpdateStateChanged.GetInvocationList(); for (int i = 0; i < handlers.Length; i++) { this.StateChanged -= (EventHandler)handlers[i]; } }
            if (CollectionChanged != null) { Delegate[] handlers = CollectionChanged.GetInvocationList(); for (int i = 0; i < handlers.Length; i++) { this.AspectChanged -= (EventHandler)handlers[i]; } }
            foreach (ItemAspect itemAspect in this.List) { itemAspect.Dispose(); }
            this.List.Clear();
        }


        #region IXmlReader Members

        /// <summary>
        /// Returns false for any other element name so the caller can offer the element elsewhere.
        /// Imported items are listened to, but loading neither raises AspectChanged nor sets
        /// UpdateRequired.
        /// </summary>
        public bool Import(MlReader mlReader, string currElementName)
        {
            if (currElementName == XmlStrings.ItemAspectElement)
            {
                // The reader builds the item from the element named currElementName.
                ItemAspect itemAspect = mlReader.ReadClassData<ItemAspect>(currElementName);
                itemAspect.UpdateStateChangedEvent += new EventHandler(itemAspect_UpdateStateChanged);
                List.Add(itemAspect);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one wrapping element containing each item's own XML in list order; an empty
        /// collection yields an empty element.
        /// </summary>
        public void WriteXml(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(XmlStrings.ItemAspectCollectionElement);
            foreach (ItemAspect itemAspect in List)
            {
                itemAspect.WriteXml(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Gives one past the highest ID in use but never less than IDType.ReservedType, recomputed
        /// by a full scan on each read. With IDs 3 and 7 and a ReservedType of 8 or less, the loop
        /// raises nextID to 4 and then to 8, so the result is 8. An empty collection returns
        /// ReservedType itself.
        /// </summary>
        public int NextID
        {
            get
            {
                int nextID = IDType.ReservedType;
                foreach (ItemAspect itemAspect in List)
                {
                    if (itemAspect.ID >= nextID)
                    {
                        nextID = itemAspect.ID + 1;
                    }
                }
                return nextID;
            }
        }

        /// <summary>
        /// AspectChanged is raised before UpdateRequired is set, so AspectChanged handlers still
        /// see the previous flag value.
        /// </summary>
        public override bool InsertItem(ItemAspect item)
        {
            bool retval = base.InsertItem(item);
            item.UpdateStateChangedEvent += new EventHandler(itemAspect_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
            return retval;
        }

        /// <summary>
        /// One AspectChanged is raised for the whole batch, and the added items are not subscribed
        /// here.
        /// </summary>
        public override void AddRange(IEnumerable<ItemAspect> collection)
        {
            base.AddRange(collection);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }

        /// <summary>
        /// Routes through DetachItems with disposal, so clearing disposes every item.
        /// </summary>
        public override void Clear()
        {
            DetachItems(true);
        }

        /// <summary>
        /// A new EventHandler for the same method and target compares equal, so the -= below
        /// removes the handler added earlier. AspectChanged and StateChanged are raised even when
        /// the list was already empty.
        /// </summary>
        public void DetachItems(bool disposeItems)
        {
            foreach (ItemAspect itemAspect in List)
            {
                itemAspect.UpdateStateChangedEvent -= new EventHandler(itemAspect_UpdateStateChanged);
                if (disposeItems) itemAspect.Dispose();
            }
            List.Clear();
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }

        /// <summary>
        /// Any subscribed item's update-state change marks the whole collection, which raises
        /// StateChanged.
        /// </summary>
        private void itemAspect_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Taking NextID puts the new ID above every existing one, or at the reserved floor.
        /// InsertItem already sets UpdateRequired, so StateChanged fires twice per call.
        /// </summary>
        public ItemAspect AddItem(string name)
        {
            ItemAspect retval = new ItemAspect(this.NextID, name);
            this.InsertItem(retval);
            UpdateRequired = true;
            return retval;
        }

        /// <summary>
        /// Unlike RemoveAt, the item is not disposed and stays with the caller. Here UpdateRequired
        /// is set before AspectChanged, the reverse of InsertItem's order.
        /// </summary>
        public override bool Remove(ItemAspect item)
        {
            bool retval = base.Remove(item);
            item.UpdateStateChangedEvent -= new EventHandler(itemAspect_UpdateStateChanged);
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
            return retval;
        }

        public void RemoveAt(int index)
        {
            // Out-of-range indexes return without raising any event.
            if (index < 0 || index >= List.Count) return;
            ItemAspect itemAspect = List[index];
            itemAspect.UpdateStateChangedEvent -= new EventHandler(itemAspect_UpdateStateChanged);
            itemAspect.Dispose();
            List.RemoveAt(index);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }

        #region Events

        /// <summary>
        /// Backing delegate for StateChanged, also read directly by OnUpdateStateChanged and
        /// ReleaseItems. The event's accessors update it in a compare-exchange retry loop, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        private EventHandler UpdateStateChanged;
        /// <summary>
        /// Raised whenever <see cref="UpdateRequired" /> changes.
        /// </summary>
        public event EventHandler StateChanged { add { EventHandler newHandler; EventHandler oldHandler; do { oldHandler = this.UpdateStateChanged; newHandler = (EventHandler)Delegate.Combine(oldHandler, value); } while (System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, oldHandler) != oldHandler); } remove { EventHandler newHandler; EventHandler oldHandler; do { oldHandler = this.UpdateStateChanged; newHandler = (EventHandler)Delegate.Remove(oldHandler, value); } while (System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, oldHandler) != oldHandler); } }

        /// <summary>
        /// Handlers receive this collection as sender.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        /// <summary>
        /// Backing delegate for AspectChanged, updated by the same compare-exchange loop as
        /// StateChanged.
        /// </summary>
        private EventHandler CollectionChanged;
        /// <summary>
        /// Raised whenever the items of the collection change.
        /// </summary>
        public event EventHandler AspectChanged { add { EventHandler newHandler; EventHandler oldHandler; do { oldHandler = this.CollectionChanged; newHandler = (EventHandler)Delegate.Combine(oldHandler, value); } while (System.Threading.Interlocked.CompareExchange(ref this.CollectionChanged, newHandler, oldHandler) != oldHandler); } remove { EventHandler newHandler; EventHandler oldHandler; do { oldHandler = this.CollectionChanged; newHandler = (EventHandler)Delegate.Remove(oldHandler, value); } while (System.Threading.Interlocked.CompareExchange(ref this.CollectionChanged, newHandler, oldHandler) != oldHandler); } }

        /// <summary>
        /// Called only from the mutating members; Import, RefreshItems and ReleaseItems never raise
        /// it.
        /// </summary>
        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null) CollectionChanged(this, e);
        }

        #endregion
    }
}
