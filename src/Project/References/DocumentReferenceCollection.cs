/*
 * Keeps an ordered list of document references and turns each reference's own events into
 * collection-level StateChanged, CollectionModified and ReferenceChanged notifications. Adding,
 * removing or a change reported by any held reference raises an UpdateRequired flag. The lookup
 * methods go through every design reference inside every document reference and match them by ID
 * against items, item objects, tests or aspects. The binary form is a version number, a count and
 * then each reference, and reading it adds references without raising events. Disposing removes
 * all handlers from StateChanged and CollectionModified, disposes every held reference and empties
 * the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Workbench;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;

namespace EVRALIX.Project.References
{
    /// <summary>
    /// Represents a collection of document references.
    /// </summary>
    public sealed class DocumentReferenceCollection : IDSISerializer, IDisposable, IEnumerable
    {
        #region Private variables

        /// <summary>
        /// Written as the first Int16 of the binary form by Write and read back first by Read,
        /// which does not act on its value.
        /// </summary>
        private static readonly Int16 FILEVER = 1;

        /// <summary>
        /// The collection owns these entries. AddReference attaches this collection's handlers to
        /// each one, and the remove methods detach those handlers and dispose the entry.
        /// </summary>
        private List<DocumentReference> references;

        /// <summary>
        /// ResetItems assigns this field directly, bypassing the property, so clearing it there
        /// raises no StateChanged.
        /// </summary>
        private bool updateRequired;
        #endregion

        #region Events

        public event EventHandler StateChanged;

        public event EventHandler CollectionModified;

        public event ReferenceChangedHandler ReferenceChanged;


        /// <summary>
        /// Only the UpdateRequired setter calls this, and only when the flag really changes value.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        private void OnCollectionChanged(EventArgs e)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // invocation list.
            EventHandler ev = CollectionModified;

            if (ev == null)
            {
                return;
            }

            ev(this, e);
        }

        private void OnDocumentReferenceChanged(ReferenceChangedArgs e)
        {
            ReferenceChangedHandler ev = ReferenceChanged;

            if (ev == null)
            {
                return;
            }

            ev(this, e);
        }

        #endregion

        #region Properties

        public bool UpdateRequired
        {
            get
            {
                return this.updateRequired;
            }

            set
            {
                // Events fire only on a real transition. For example, setting true twice raises
                // StateChanged once, and setting it back to false raises it again.
                if (this.updateRequired != value)
                {
                    this.updateRequired = value;
                    this.OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Ctor/Dtor

        /// <summary>
        /// Resets the update state of the collection and of every reference.
        /// </summary>
        public void ResetItems()
        {
            // Uses the field rather than the property, so resetting is silent.
            this.updateRequired = false;

            // Calls MarkUpdateRequired on every reference, from the last to the first. In the
            // constructor the list is empty, so this loop does nothing there.
            for (int i = this.references.Count - 1; i >= 0; i--)
            {
                this.references[i].MarkUpdateRequired();
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DocumentReferenceCollection()
        {
            this.references = new List<DocumentReference>();

            this.ResetItems();
        }

        /// <summary>
        /// Dispose of Object
        /// </summary>
        public void Dispose()
        {
            // Passing true makes ReleaseResources actually detach handlers and dispose the
            // references.
            this.ReleaseResources(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clear all references.
        /// </summary>
        public void ReleaseResources(bool cleanResources)
        {
            // When called with false, nothing is released.
            if (!cleanResources)
            {
                return;
            }

            if (this.StateChanged != null)
            {
                // Taking the invocation list first gives a fixed array to walk while handlers are
                // removed one by one, which leaves the event null.
                Delegate[] dels = this.StateChanged.GetInvocationList();

                for (int i = 0; i < dels.Length; i++)
                {
                    EventHandler handler = (EventHandler)dels[i];
                    StateChanged -= handler;
                }
            }

            if (this.CollectionModified != null)
            {
                Delegate[] dels = this.CollectionModified.GetInvocationList();

                for (int i = 0; i < dels.Length; i++)
                {
                    EventHandler handler = (EventHandler)dels[i];
                    CollectionModified -= handler;
                }
            }

            // Each held reference is disposed before the list is emptied, so Count is 0
            // afterwards.
            foreach (DocumentReference reference in this.references)
            {
                reference.Dispose();
            }

            this.references.Clear();
        }
        #endregion

        #region Indexers

        /// <summary>
        /// Return a document reference by index.
        /// </summary>
        public DocumentReference this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the
                // underlying List.
                return this.references[index];
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Capacity of collection.
        /// </summary>
        public int Capacity
        {
            get
            {
                return this.references.Capacity;
            }

            set
            {
                // List rejects a capacity smaller than Count with ArgumentOutOfRangeException.
                this.references.Capacity = value;
            }
        }

        /// <summary>
        /// Count of stored references.
        /// </summary>
        public int Count
        {
            get
            {
                return this.references.Count;
            }
        }

        /// <summary>
        /// Returns the next unused ID for a reference.
        /// </summary>
        public int NextID
        {
            get
            {
                // The result is the larger of 64 and the highest ID plus one. IDs 10, 70 and 65
                // give 71, IDs 3 and 12 give 64, and an empty list gives 64. Gaps below the
                // maximum are never reused.
                int id = 64;

                foreach (DocumentReference reference in this.references)
                {
                    if (reference.ID >= id)
                    {
                        id = reference.ID + 1;
                    }
                }

                return id;
            }
        }
        /// <summary>
        /// Shorthand for AddReference with notification on.
        /// </summary>
        public void Add(DocumentReference reference) => AddReference(reference);

        /// <summary>
        /// Add a reference to the collection.
        /// </summary>
        public void AddReference(DocumentReference reference)
        {
            this.AddReference(reference, true);
        }

        /// <summary>
        /// Add a reference to the collection.
        /// </summary>
        public void AddReference(DocumentReference reference, bool notify)
        {
            // There is no duplicate check. Adding the same reference twice stores it twice and
            // attaches its handlers twice.
            this.references.Add(reference);
            reference.UpdateStateChangedEvent += new EventHandler(Item_UpdateStateChanged);
            reference.ReferenceChangedEvent += new ReferenceChangedHandler(Reference_ReferenceChanged);

            // The loading paths pass false, so reading a file raises no events and leaves
            // UpdateRequired untouched. When notifying, the order is CollectionModified, then
            // ReferenceChanged with ReferenceAdded, then the flag, which may raise StateChanged.
            if (notify)
            {
                this.OnCollectionChanged(EventArgs.Empty);
                this.OnDocumentReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.ReferenceAdded, reference, null, string.Empty, string.Empty));
                this.UpdateRequired = true;
            }
        }

        /// <summary>
        /// Passes a reference's change notification on to collection subscribers with the same
        /// arguments, with the collection as sender.
        /// </summary>
        private void Reference_ReferenceChanged(object sender, ReferenceChangedArgs e)
        {
            this.OnDocumentReferenceChanged(e);
        }

        /// <summary>
        /// Remove reference from collection.
        /// </summary>
        public bool RemoveReference(DocumentReference reference)
        {
            // Remove returns false when the reference is absent. The steps below still run in that
            // case: unsubscribing, both events, disposal and setting the flag.
            bool result = this.references.Remove(reference);

            // Unsubscribing with a new delegate works because delegate equality compares the
            // target object and the method.
            reference.UpdateStateChangedEvent -= new EventHandler(Item_UpdateStateChanged);
            reference.ReferenceChangedEvent -= new ReferenceChangedHandler(Reference_ReferenceChanged);

            this.OnCollectionChanged(EventArgs.Empty);
            this.OnDocumentReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.ReferenceRemoved, reference, null, string.Empty, string.Empty));

            // Disposal comes after the events, so handlers receive the reference before it is
            // disposed.
            reference.Dispose();

            this.UpdateRequired = true;

            return result;
        }

        /// <summary>
        /// Remove reference from collection by index number.
        /// </summary>
        public void RemoveReferenceAt(int index)
        {
            // An out-of-range index throws here, before the list or any event is touched.
            DocumentReference reference = this.references[index];

            this.references.RemoveAt(index);

            reference.UpdateStateChangedEvent -= new EventHandler(Item_UpdateStateChanged);

            reference.ReferenceChangedEvent -= new ReferenceChangedHandler(Reference_ReferenceChanged);

            this.OnCollectionChanged(EventArgs.Empty);
            this.OnDocumentReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.ReferenceRemoved, reference, null, string.Empty, string.Empty));

            reference.Dispose();

            this.UpdateRequired = true;
        }

        /// <summary>
        /// Enumerates the design references held by a document reference.
        /// </summary>
        private static IEnumerable<DesignReference> EnumerateDesignReferences(DocumentReference document)
        {
            // Adapts the reference's non-generic enumerator. Each element is cast to
            // DesignReference, so any other element type throws InvalidCastException. The finally
            // block disposes the enumerator when iteration ends or the caller stops early.
            IEnumerator enumerator = document.GetReferenceEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    yield return (DesignReference)enumerator.Current;
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Finds references associated with an ItemObject.
        /// </summary>
        public List<DesignReference> CollectDesignReferences(object obj)
        {
            // The do/while(false) block lets each branch use break to jump straight to the return.
            // A null or unmatched object yields an empty list.
            List<DesignReference> result = new List<DesignReference>();

            // Search all references to see if they are associated with a design element.
            do
            {
                // Project data has no design references, so the list stays empty.
                if (obj is ProjectData)
                {
                    break;
                }
                else if (obj is IItemObject)
                {

                    // Item is tested before ItemObject, so an object that is both is matched by
                    // the Item rule.
                    if (obj is Item)
                    {
                        Item item = obj as Item;
                        Int32 elementID = item.eXpressID;
                        string elementExtId = item.Hier_Ext_ID;

                        foreach (DocumentReference document in this.references)
                        {
                            foreach (DesignReference designReference in EnumerateDesignReferences(document))
                            {
                                if (designReference.eXpress_ID != elementID)
                                    continue;

                                // Uses string equality, so two null extension IDs count as a
                                // match.
                                if (elementExtId == designReference.Hier_Ext_ItemID) // Elements with Ext ID
                                {
                                    result.Add(designReference);
                                }
                            }
                        }
                        break;
                    }

                    if (obj is ItemObject)
                    {
                        ItemObject itemObj = obj as ItemObject;

                        Int32 objectID = itemObj.eXpressID;
                        // ParentItem must be non-null, or this throws NullReferenceException. A
                        // match needs the parent's ID, the parent's extension ID and this object's
                        // own ID to agree.
                        Int32 elementID = itemObj.ParentItem.eXpressID;
                        string elementExtId = itemObj.ParentItem.Hier_Ext_ID;

                        foreach (DocumentReference document in this.references)
                        {
                            foreach (DesignReference designReference in EnumerateDesignReferences(document))
                            {
                                if (designReference.eXpress_ID != elementID)
                                    continue;
                                if (designReference.Hier_Ext_ItemID != elementExtId)
                                    continue;

                                if (designReference.eXpress_Object_ID != objectID)
                                    continue;

                                result.Add(designReference);
                            }
                        }
                        break;
                    }

                    // Any other IItemObject type collects nothing.
                    break;
                }

                else if (obj is Test)
                {
                    Test test = obj as Test;

                    // A test without a procedure returns the empty list at once.
                    if (test.Procedure == null) return result;

                    Int32 exportID = test.Procedure.Ext_ID;

                    foreach (DocumentReference document in this.references)
                    {
                        foreach (DesignReference designReference in EnumerateDesignReferences(document))
                        {
                            // Entries with ID 0 are unbound and are skipped, so a procedure whose
                            // Ext_ID is 0 matches nothing.
                            if (designReference.eXpress_ID == 0)
                                continue;

                            if (designReference.eXpress_ID == exportID)
                            {
                                result.Add(designReference);
                            }
                        }
                    }
                    break;
                    }

                // Reached only when the object is none of the types above. Zero is not skipped
                // here, so an aspect with ID 0 collects the same entries as
                // CollectDetachedReferences.
                if (obj is ItemAspect)
                {
                    Int32 objectID = (obj as ItemAspect).ID;

                    foreach (DocumentReference document in this.references)
                    {
                        foreach (DesignReference designReference in EnumerateDesignReferences(document))
                        {
                            if (designReference.eXpress_ID == objectID)
                            {
                                result.Add(designReference);
                            }
                        }
                    }
                }


            } while (false);

            return result;
        }

        /// <summary>
        /// Return all design references that are not bound to a design element.
        /// </summary>
        public List<DesignReference> CollectDetachedReferences()
        {
            // An eXpress_ID of 0 is what marks a design reference as unbound, the same value the
            // Test branch skips.
            List<DesignReference> references = new List<DesignReference>();

            foreach (DocumentReference document in this.references)
            {
                foreach (DesignReference designReference in EnumerateDesignReferences(document))
                {
                    if (designReference.eXpress_ID == 0)
                    {
                        references.Add(designReference);
                    }
                }
            }

            return references;
        }
        /// <summary>
        /// Shorthand for FindReferenceById.
        /// </summary>
        public DocumentReference FindByID(int id) => FindReferenceById(id);

        /// <summary>
        /// Returns a document reference by the specific ID
        /// </summary>
        public DocumentReference FindReferenceById(int id)
        {
            // Linear search. With duplicate IDs the earliest entry wins, and null is returned when
            // nothing matches.
            foreach (DocumentReference oRef in references)
            {
                if (oRef.ID == id)
                {
                    return oRef;
                }
            }

            return null;
        }

        #region File Serialization

        /// <summary>
        /// Read a document reference from an XML file.
        /// </summary>
        public void LoadReference(MlReader reader, string elementName)
        {
            // Reads one reference from the named element and stores it without raising events or
            // setting UpdateRequired.
            DocumentReference reference = reader.ReadClassData<DocumentReference>(elementName);

            this.AddReference(reference, false);
        }

        /// <summary>
        /// Events if required when an item has changed.
        /// </summary>
        private void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any held reference's update-state change marks the whole collection. StateChanged
            // fires only on the first transition to true.
            this.UpdateRequired = true;
        }
        public void WriteXml(XmlWriter writer) => WriteReferencesXml(writer);

        /// <summary>
        /// Write out document references into XML file.
        /// </summary>
        public void WriteReferencesXml(XmlWriter writer)
        {
            // Each reference writes its own XML in list order. No enclosing element is written
            // here.
            int i = this.references.Count;

            for (int j = 0; j < i; j++)
            {
                this.references[j].WriteXml(writer);
            }
        }

        /// <summary>
        /// Read from binary file.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // Reads the fields in the order Write emits them: version, count, then count
            // references added without notification.
            Int16 fileVer = reader.ReadInt16();
            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                this.AddReference(reader.ReadObject<DocumentReference>(), false);
            }
        }
        /// <summary>
        /// Write to binary file.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            // The return value is 2 bytes for the version, plus 4 for the count, plus whatever
            // each reference write reports. Three references reporting 100, 120 and 80 give 2 + 4
            // + 300 = 306.
            int size = 0, count = 0;

            // Write version.
            writer.Write(DocumentReferenceCollection.FILEVER);

            // Write count.
            count = this.references.Count;
            writer.Write(count);

            for (int i = 0; i < count; i++)
            {
                size += writer.Write(this.references[i]);
            }

            return sizeof(Int16) + sizeof(Int32) + size;
        }
        #endregion

        /// <summary>
        /// This and the explicit interface method both hand out the List enumerator. Adding or
        /// removing entries during enumeration makes the next MoveNext throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator() => GetReferenceEnumerator();

        /// <summary>
        /// Obtains an enumerator for the reference collection
        /// </summary>
        public IEnumerator GetReferenceEnumerator()
        {
            return this.references.GetEnumerator();
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.references.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Scan and verify located documents.
        /// </summary>
        public void CheckAndCreateDefaults(WorkbenchDiagnostic diagnostic) => ReportDiagnostic(diagnostic);

        /// <summary>
        /// Passes the diagnostic to ResolveReferencedObject for every design reference in every
        /// document reference, in list order. CheckAndCreateDefaults forwards here.
        /// </summary>
        public void ReportDiagnostic(WorkbenchDiagnostic diagnostic)
        {
            foreach (DocumentReference oDocumentReference in this.references)
            {
                foreach (DesignReference oDesignReference in EnumerateDesignReferences(oDocumentReference))
                {
                    oDesignReference.ResolveReferencedObject(diagnostic);
                }
            }
        }
        #endregion
    }
}
