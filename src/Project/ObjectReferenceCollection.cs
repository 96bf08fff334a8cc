using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Project.Tests;
using EVRALIX.Project.Design;
using EVRALIX.Project.References;
using EVRALIX.DataConverters;
using EVRALIX.Xml;
using System.Linq;

namespace EVRALIX.Project
{
    public sealed class ObjectReferenceCollection : EVRALIX.Serialization.IDSISerializer, IDisposable, IEnumerable
    {
        #region Update State Changed Event

        /// <summary>
        /// Occurs when the updated state required of the object has changed.
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Occurs when the updated state required of the object has changed.
        /// </summary>
        public event EventHandler StateChanged
        {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }

        /// <summary>
        /// Raises the update state changed event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        #endregion

        #region CollectionChanged Event

        /// <summary>
        /// Occurs when the collection's state has changed.
        /// </summary>
        public event EventHandler CollectionChanged;

        /// <summary>
        /// Occurs when the collection's state has changed.
        /// </summary>
        public event EventHandler CollectionChanged2
        {
            add { CollectionChanged += value; }
            remove { CollectionChanged -= value; }
        }

        /// <summary>
        /// Raises the collection changed event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        #endregion

        #region Fields

        /// <summary>
        /// The from references
        /// </summary>
        private List<ObjectReference> references;

        /// <summary>
        /// The update Required flag
        /// </summary>
        private bool updateRequired;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets if an update is required for this object.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // The event fires only on a real change. Setting the same value twice raises it
                // once.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets a reference at a specific index 
        /// </summary>
        public EVRALIX.Project.References.ObjectReference this[int index]
        {
            get { return references[index]; }
        }

        /// <summary>
        /// Gets the internal capacity of the interal collection.
        /// </summary>
        public int Capacity
        {
            get { return this.references.Capacity; }
            set { this.references.Capacity = value; }
        }

        /// <summary>
        /// Gets the number of references contained in the collection.
        /// </summary>
        public int Count
        {
            get { return references.Count; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectReferenceCollection"/> class.
        /// </summary>
        public ObjectReferenceCollection()
        {
            this.references = new List<ObjectReference>();
            // The list is still empty at this point, so this only sets the flag to false without
            // raising any event.
            RefreshReferences();
        }

        #endregion

        #region Methods

        #region Refresh

        /// <summary>
        /// Clears the update required state of the collection and of every reference.
        /// </summary>
        public void RefreshReferences()
        {
            // The field is set directly rather than through UpdateRequired, so clearing the flag
            // here never raises StateChanged.
            updateRequired = false;
            for (int index = references.Count - 1; index >= 0; index--)
            {
                references[index].ClearUpdateRequired();
            }
        }

        #endregion

        #region Add

        /// <summary>
        /// Adds the specified reference to the collection.
        /// </summary>
        /// <param name="reference">The reference.</param>
        public void Add(ObjectReference reference)
        {
            AddReference(reference, true);
        }

        /// <summary>
        /// Adds the specified reference to the collection.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <param name="notifyChanges">if set to <c>true</c> the collection change is announced and an update is flagged.</param>
        public void AddReference(ObjectReference reference, bool notifyChanges)
        {
            this.references.Add(reference);
            // Every stored reference is subscribed so that a change inside it marks the whole
            // collection as needing an update. Removal and Clear must detach this handler again.
            reference.StateChanged += new EventHandler(Item_UpdateStateChanged);
            // Loading passes false, so a freshly read collection is neither announced as changed
            // nor flagged as needing an update.
            if (notifyChanges)
            {
                OnCollectionChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
        }

        #endregion

        #region Remove

        /// <summary>
        /// Removes the specified reference from the collection.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <returns></returns>
        public bool Remove(ObjectReference reference)
        {
            // The handler is detached and the change is announced even when the reference was not
            // in the list and ret is false.
            bool ret = this.references.Remove(reference);
            // Unsubscribing with a new delegate works because delegates compare equal when they
            // share the same target and method. It removes the handler that AddReference attached.
            reference.StateChanged -= new EventHandler(Item_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;

            return ret;
        }
        
        /// <summary>
        /// Removes the specified reference from the collection.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            // The item is fetched before removal so its handler can still be detached afterwards.
            // An out-of-range index throws before anything changes.
            var val = references[index];
            this.references.RemoveAt(index);
            val.StateChanged -= new EventHandler(Item_UpdateStateChanged);
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
        }
        #endregion

        #region Clear

        /// <summary>
        /// Clears the elements from the instance of the collection.
        /// </summary>
        public void Clear()
        {
            // Handlers are detached before the list is emptied, so cleared references no longer
            // reach Item_UpdateStateChanged.
            foreach (ObjectReference reference in references)
            {
                reference.StateChanged -= new EventHandler(Item_UpdateStateChanged);
            }
            references.Clear();
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
        }

        #endregion

        #region GetReference

        /// <summary>
        /// Gets the references which correspond to the specified design item.
        /// </summary>
        /// <param name="designItem">The design item.</param>
        /// <returns></returns>
        public List<ObjectReference> FindReferencesFor(DesignObject designItem)
        {
            List<ObjectReference> rets = new List<ObjectReference>();

            // A null item yields an empty list, never null. The backwards loop returns matches in
            // reverse collection order.
            if (designItem != null)
            {
                for (int index = references.Count - 1; index >= 0; index--)
                {
                    ObjectReference checkRef = references[index];
                    // An Item matches on its own eXpress ID and hierarchy ID. An ItemObject
                    // matches on its own ID against eXpress_Object_ID plus both IDs of its parent
                    // item. Any other design object matches nothing.
                    if (designItem is Item)
                    {
                        Item item = designItem as Item;
                        if (item.eXpressID != checkRef.eXpress_ID ||
                            item.Hier_Ext_ID != checkRef.Hier_Ext_ItemID)
                            continue;

                        rets.Add(checkRef);
                    }
                    else if (designItem is ItemObject)
                    {
                        ItemObject item = designItem as ItemObject;
                        if (item.eXpressID != checkRef.eXpress_Object_ID ||
                            item.ParentItem.Hier_Ext_ID != checkRef.Hier_Ext_ItemID ||
                            item.ParentItem.eXpressID != checkRef.eXpress_ID)
                            continue;

                        rets.Add(checkRef);
                    }
                }
            }

            return rets;
        }

        /// <summary>
        /// Gets the references which corespond with the provided design interface.
        /// </summary>
        /// <param name="designItem">The design item.</param>
        /// <returns></returns>
        public List<ObjectReference> FindReferencesFor(IItemObject designItem)
        {
            List<ObjectReference> rets = new List<ObjectReference>();

            if (designItem != null)
            {
                for (int index = references.Count - 1; index >= 0; index--)
                {
                    ObjectReference checkRef = references[index];
                    // This applies the same matching rules as the DesignObject overload, applied
                    // to the interface.
                    if (designItem is Item)
                    {
                        Item item = designItem as Item;
                        if (item.eXpressID != checkRef.eXpress_ID ||
                            item.Hier_Ext_ID != checkRef.Hier_Ext_ItemID)
                            continue;

                        rets.Add(checkRef);
                    }
                    else if (designItem is ItemObject)
                    {
                        ItemObject item = designItem as ItemObject;
                        if (item.eXpressID != checkRef.eXpress_Object_ID ||
                            item.ParentItem.Hier_Ext_ID != checkRef.Hier_Ext_ItemID ||
                            item.ParentItem.eXpressID != checkRef.eXpress_ID)
                            continue;

                        rets.Add(checkRef);
                    }
                }
            }

            return rets;
        }

        /// <summary>
        /// Gets the references which cooresponds to an already existing test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns></returns>
        public List<ObjectReference> FindTestReferences(Test test)
        {
            List<ObjectReference> rets = new List<ObjectReference>();

            if (test != null)
            {
                for (int index = references.Count - 1; index >= 0; index--)
                {
                    // A test without a procedure matches nothing, so the result is an empty list.
                    // Matching compares only the procedure's Ext_ID with the reference's
                    // eXpress_ID.
                    if (test.Procedure == null)
                        continue;

                    if (test.Procedure.Ext_ID != references[index].eXpress_ID)
                        continue;

                    rets.Add(references[index]);
                }
            }

            return rets;
        }
        #endregion

        #region Propogate
        /// <summary>
        /// Propogates the project to the individual references.
        /// </summary>
        /// <param name="project">The project.</param>
        public void CheckAndCreateDefault(ProjectData project) => UpdateFromProject(project);

        public void UpdateFromProject(ProjectData project)
        {
            // Each reference looks up its target in the given project. This must run before
            // sorting, because the comparer uses the resolved objects.
            foreach (ObjectReference reference in references)
            {
                reference.ResolveReferencedObject(project);
            }
        }
        #endregion

        #region Enumerable Implementation
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            return references.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return references.GetEnumerator();
        }
        #endregion
        #region Sorting

        /// <summary>
        /// Sorts the references by type and object.
        /// </summary>
        public void ReorderTheReferences() => SortByTypeAndObject();
        public void CheckDefaultReferences() => SortByTypeAndObject();

        public void SortByTypeAndObject()
        {
            // List.Sort is not stable, so references that compare equal may change their relative
            // order.
            references.Sort(new Comparison<ObjectReference>(CompareByTypeAndObject));
        }

        /// <summary>
        /// Compares the two references by type and object.
        /// </summary>
        /// <param name="r1">The reference 1.</param>
        /// <param name="r2">The reference 2.</param>
        /// <returns></returns>
        private int CompareByTypeAndObject(ObjectReference r1, ObjectReference r2)
        {
            if (r1.ReferenceType != r2.ReferenceType)
            {
                // References whose type equals this resource value always sort after every other
                // type. All remaining types are ordered by their byte value, so a list of types 3,
                // lastType, 1 becomes 1, 3, lastType.
                int lastType = ResourceArrays.GetInt32Element(18);
                if ((byte)r1.ReferenceType == lastType)
                    return 1;
                if ((byte)r2.ReferenceType == lastType)
                    return -1;
                int type1 = (byte)r1.ReferenceType;
                return type1.CompareTo((byte)r2.ReferenceType);
            }

            // From here on both references have the same type. Within that type they are ordered
            // by the name of the referenced object. If both point to the same object, they fall
            // back to the reference's own name.
            switch (r1.ReferenceType)
            {
                case ReferenceObject.Item:
                    var item1 = r1.ReferencedObject as IItemObject;
                    var item2 = r2.ReferencedObject as IItemObject;
                    // A reference whose object is not resolved, or is not of the expected kind,
                    // compares equal to anything. Unresolved references therefore keep no defined
                    // position in the sort.
                    if (item1 == null)
                        return 0;
                    if (item1 == item2)
                        return r1.Name.CompareTo(r2.Name);
                    if (item2 == null)
                        return 0;
                    return item1.Name.CompareTo(item2.Name);
                case ReferenceObject.Test:
                    var test1 = r1.ReferencedObject as Test;
                    var test2 = r2.ReferencedObject as Test;
                    if (test1 == null)
                        return 0;
                    if (test1 == test2)
                        return r1.Name.CompareTo(r2.Name);
                    if (test2 == null)
                        return 0;
                    return test1.Name.CompareTo(test2.Name);
                default:
                    return 0;
            }
        }

        #endregion
        #region Xml
        public void ConvertToReferences(MlReader reader, string groupName) => ReadReference(reader, groupName);

        public void ReadReference(MlReader reader, string groupName)
        {
            ObjectReference r = reader.ReadClassData<ObjectReference>(groupName);
            // References read from XML are added without notification, the same as in binary
            // loading.
            this.AddReference(r, false);
        }
        #endregion
        #endregion

        #region Event Handlers

        /// <summary>
        /// Updates the state when the item update state changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any reference reporting a state change forces the collection into the
            // update-required state. Only RefreshReferences clears it.
            UpdateRequired = true;
        }

        #endregion
        #region EVRALIXSerializer

        /// <summary>
        /// Writes the object to the specified XML writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            int refCount = this.references.Count;
            // Only the references are written here. No count or header is included, unlike the
            // binary Write.
            for (int index = 0; index < refCount; index++)
            {
                references[index].WriteXml(writer);
            }
        }

        /// <summary>
        /// The version of the file format
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        /// <summary>
        /// Reads the object from the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Read(EVRALIX.Serialization.ProjectReader stream)
        {
            // The header must be read first, matching the order in Write: header, Int32 count,
            // then each reference. A count of zero or less reads no references.
            FileUtil.ReadHeader(stream);
            int count = stream.ReadInt32();
            for (int index = 0; index < count; index++)
            {
                this.AddReference(stream.ReadObject<ObjectReference>(), false);
            }
        }

        /// <summary>
        /// Writes the object to the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public int Write(EVRALIX.Serialization.ProjectWriter stream)
        {
            // The header with FILEVER must come before the count, because Read expects that order.
            FileUtil.WriteHeader(stream, FILEVER);
            
            int bytes = 0;

            int refCount = references.Count;
            stream.Write(refCount);
            for (int index = 0; index < refCount; index++)
            {
                bytes += references[index].Write(stream);
            }

            // The size counts 2 bytes for the short version written by the header and 4 for the
            // Int32 reference count, plus whatever each reference reports for itself. With three
            // references of 10 bytes each, this returns 2 + 4 + 30 = 36.
            return 2 + 4 + bytes;
        }

        #endregion
        #region Dispose
        public void Dispose()
        {
            Release(true);
            GC.SuppressFinalize(this);
        }
        public void Release(bool disposing)
        {
            if (disposing)
            {
                if (UpdateStateChanged != null)
                {
                    // The invocation list is a snapshot. Removing each handler from the live event
                    // while walking that snapshot detaches every subscriber, so the collection
                    // holds no listeners after disposal.
                    Delegate[] handlers = UpdateStateChanged.GetInvocationList();
                    for (int index = 0; index < handlers.Length; index++)
                    {
                        UpdateStateChanged -= (EventHandler)handlers[index];
                    }
                }
                if (CollectionChanged != null)
                {
                    Delegate[] handlers = CollectionChanged.GetInvocationList();
                    for (int index = 0; index < handlers.Length; index++)
                    {
                        CollectionChanged -= (EventHandler)handlers[index];
                    }
                }
                // Each reference is disposed by the collection, so the collection owns its
                // references. They must not be used after Dispose.
                foreach (var reference in references)
                {
                    reference.Dispose();
                }
                references.Clear();
            }
        }
        #endregion
    }
}
