/*
 * ItemAspect holds an id, a name, a description and three child collections (item references,
 * function IDs and failure-mode IDs), and keeps a dirty flag, UpdateRequired. Setting a property
 * to a new value, or a change reported by any child collection, sets that flag, and setting it
 * raises UpdateStateChangedEvent. A name change also raises NameChangedEvent. XML is loaded one
 * child element at a time through Import, keyed on the element's local name, and saved by
 * WriteXml. The binary project serializer methods all throw NotSupportedException. Dispose
 * detaches outside subscribers as well as the child-collection handlers wired up in Initialize.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Collections;
using EVRALIX.Controls;
using EVRALIX.Project;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Info;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using Telerik.WinControls.UI;

#endregion

namespace EVRALIX.Project.Design
{
    public sealed class ItemAspect : IXmlReader, IDisposable, IID, IReferenceObject, IDSISerializer, IInfoObject, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Backing delegate for UpdateStateChangedEvent, read directly by OnUpdateStateChanged and
        /// DetachHandlers.
        /// </summary>
        private EventHandler updateStateChanged;
        private EventHandler nameChanged;
        private int id;
        private string name;
        private string description;
        /// <summary>
        /// Raw dirty flag; Invalidate clears it on the field itself, so clearing it there raises no
        /// event.
        /// </summary>
        private bool updateRequired;

        public static readonly Color AspectColor = Color.DarkOrange;

        // Events
        public event EventHandler UpdateStateChangedEvent
        {
            // Lock-free add: delegates are immutable, so the combined delegate is built from a
            // snapshot and swapped in only if the field still holds that snapshot; otherwise the
            // loop retries with the value another thread stored.
            add
            {
                EventHandler lastHandler = updateStateChanged;
                EventHandler previousHandler;
                do
                {
                    previousHandler = lastHandler;
                    lastHandler = System.Threading.Interlocked.CompareExchange(ref updateStateChanged, previousHandler + value, previousHandler);
                } while ((Delegate)lastHandler != previousHandler);
            }
            // Same compare-and-swap loop for removal; removing a handler that was never added
            // leaves the delegate unchanged, so the loop exits after one pass.
            remove
            {
                EventHandler lastHandler = updateStateChanged;
                EventHandler previousHandler;
                do
                {
                    previousHandler = lastHandler;
                    lastHandler = System.Threading.Interlocked.CompareExchange(ref updateStateChanged, previousHandler - value, previousHandler);
                } while ((Delegate)lastHandler != previousHandler);
            }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            // With no subscribers, raising the event does nothing.
            if (updateStateChanged != null)
            {
                updateStateChanged(this, e);
            }
        }

        public event EventHandler NameChangedEvent
        {
            // Same lock-free pattern as UpdateStateChangedEvent, applied to the name-change
            // delegate.
            add
            {
                EventHandler lastHandler = nameChanged;
                EventHandler previousHandler;
                do
                {
                    previousHandler = lastHandler;
                    lastHandler = System.Threading.Interlocked.CompareExchange(ref nameChanged, previousHandler + value, previousHandler);
                } while ((Delegate)lastHandler != previousHandler);
            }
            remove
            {
                EventHandler lastHandler = nameChanged;
                EventHandler previousHandler;
                do
                {
                    previousHandler = lastHandler;
                    lastHandler = System.Threading.Interlocked.CompareExchange(ref nameChanged, previousHandler - value, previousHandler);
                } while ((Delegate)lastHandler != previousHandler);
            }
        }

        private void OnNameChanged(EventArgs e)
        {
            if (nameChanged != null)
            {
                nameChanged(this, e);
            }
        }

        // Properties
        public int ID
        {
            get
            {
                return (id);
            }
            set
            {
                // Only a real change marks the aspect dirty; assigning the current id raises no
                // event.
                if (id != value)
                {
                    id = value;
                    UpdateRequired = true;
                }
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Returns early when the new string equals the current one by value, so setting
                // "A" over "A" raises neither event.
                if (!(name != value))
                {
                    return;
                }
                name = value;
                // UpdateRequired is set before NameChangedEvent fires, so name-change handlers
                // already see the aspect as dirty.
                UpdateRequired = true;
                OnNameChanged(EventArgs.Empty);
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                // Same equality guard as Name, but a description change raises only the
                // update-state event.
                if (!(description != value))
                {
                    return;
                }
                description = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// The collections are created once in Initialize and have private setters, so the
        /// instances stay the ones this aspect is subscribed to.
        /// </summary>
        public ItemReferenceCollection ItemReferences { get; private set; }
        public SortedIntList FailureModeIDs { get; private set; }
        public SortedIntList FunctionIDs { get; private set; }

        public bool UpdateRequired
        {
            get
            {
                return (updateRequired);
            }
            set
            {
                // Raises UpdateStateChangedEvent on every assignment, even when the value is
                // unchanged or is false.
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the flag without raising UpdateStateChangedEvent, then has the item references
        /// mark themselves as needing an update.
        /// </summary>
        public void Invalidate()
        {
            updateRequired = false;
            ItemReferences.MarkUpdateRequired();
        }

        public bool FlagForDeletion { get; set; }
        public List<Association> Associations { get; private set; }
        /// <summary>
        /// Always false for an aspect.
        /// </summary>
        public bool IsAssembly
        {
            get
            {
                return (false);
            }
        }

        public AttributeCollection Attributes { get; set; }
        public Node TreeNode { get; set; }
        public RadTreeNode RadTreeNode { get; set; }

        // Constructors
        public ItemAspect()
        {
            // Default instance: id 0 and an empty name; both are set on the fields, so no events
            // fire.
            id = 0;
            name = string.Empty;
            Initialize();
        }

        /// <summary>
        /// The name is stored as given, including null, which ToString would then return.
        /// </summary>
        public ItemAspect(int id, string name)
        {
            this.id = id;
            this.name = name;
            Initialize();
        }

        /// <summary>
        /// Shared by both constructors; it creates every collection and subscribes
        /// Member_UpdateStateChanged to the three child collections, so a change inside any of them
        /// marks this aspect dirty.
        /// </summary>
        private void Initialize()
        {
            description = string.Empty;
            ItemReferences = new ItemReferenceCollection();
            FunctionIDs = new SortedIntList();
            FunctionIDs.UpdateStateChanged += Member_UpdateStateChanged;
            FailureModeIDs = new SortedIntList();
            FailureModeIDs.UpdateStateChanged += Member_UpdateStateChanged;
            FlagForDeletion = false;
            Associations = new List<Association>();
            Attributes = new AttributeCollection();
            ItemReferences.StateChanged += Member_UpdateStateChanged;
            TreeNode = null;
            RadTreeNode = null;
        }

        /// <summary>
        /// Forwards a child collection's change notification by setting UpdateRequired, which in
        /// turn raises UpdateStateChangedEvent.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        // Methods
        public void Dispose()
        {
            // Detaches all handlers; the aspect holds no other resources here.
            DetachHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passing false does nothing; only true detaches.
        /// </summary>
        public void DetachHandlers(bool disposing)
        {
            if (disposing)
            {
                if (updateStateChanged != null)
                {
                    // Takes a snapshot of the invocation list and removes each handler through the
                    // event accessor, so the field ends up null.
                    Delegate[] tmpDelegates = updateStateChanged.GetInvocationList();
                    for (int i = 0; i < tmpDelegates.Length; i++)
                    {
                        EventHandler d = (EventHandler)tmpDelegates[i];
                        UpdateStateChangedEvent -= d;
                    }
                }
                if (nameChanged != null)
                {
                    Delegate[] tmpDelegates = nameChanged.GetInvocationList();
                    for (int i = 0; i < tmpDelegates.Length; i++)
                    {
                        EventHandler d = (EventHandler)tmpDelegates[i];
                        NameChangedEvent -= d;
                    }
                }
                // A new delegate with the same target and method compares equal to the one
                // subscribed in Initialize, so this removal works.
                FunctionIDs.UpdateStateChanged -= new EventHandler(Member_UpdateStateChanged);
                FailureModeIDs.UpdateStateChanged -= new EventHandler(Member_UpdateStateChanged);
                ItemReferences.StateChanged -= new EventHandler(Member_UpdateStateChanged);
            }
        }

        /// <summary>
        /// From IXmlReader
        /// </summary>
        public bool Import(MlReader reader, string localName)
        {
            // Called once per child element; returns false for unknown names so the caller can
            // deal with them. Repeated ItemReferences, FailureModeIDs or FunctionIDs elements each
            // append one entry. Id, name and description go straight to the fields, bypassing the
            // setters and their events.
            if (localName == "Id")
            {
                id = reader.ReadInteger(localName);
            }
            else if (localName == "Name")
            {
                name = reader.ReadString(localName);
            }
            else if (localName == "Description")
            {
                description = reader.ReadString(localName);
            }
            else if (localName == "ItemReferences")
            {
                ItemReferences.InsertReference(reader.ReadClassData<ItemReference>(localName));
            }
            else if (localName == "FailureModeIDs")
            {
                FailureModeIDs.Add(reader.ReadInteger(localName));
            }
            else if (localName == "FunctionIDs")
            {
                FunctionIDs.Add(reader.ReadInteger(localName));
            }
            else
            {
                return (false);
            }
            return (true);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Element names match the keys Import recognises for id, name, description and both ID
            // lists.
            MlWriter.WriteStartElement(writer, "ItemAspect");
            writer.WriteElementString("Id", id.ToString());
            writer.WriteElementString("Name", name);
            // A null, empty or whitespace-only description is not written, so after reading the
            // file back it stays at the empty string set by Initialize.
            if (!string.IsNullOrWhiteSpace(description))
            {
                writer.WriteElementString("Description", description);
            }
            // Each item reference writes its own element.
            int itemReferenceCnt = ItemReferences.Count;
            for (int i = 0; i < itemReferenceCnt; i++)
            {
                ItemReferences[i].WriteXml(writer);
            }
            FailureModeIDs.WriteIntList(writer, "FailureModeIDs");
            FunctionIDs.WriteIntList(writer, "FunctionIDs");
            MlWriter.WriteEndElement(writer);
        }

        /// <summary>
        /// From IDSISerializer
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // Only the XML format is supported; the binary read and write entry points all throw.
            throw (new NotSupportedException());
        }

        public int Write(ProjectWriter writer)
        {
            throw (new NotSupportedException());
        }

        /// <summary>
        /// From IDSIEmbeddedSerializer
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            throw (new NotSupportedException());
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            throw (new NotSupportedException());
        }

        public ItemAspect Clone()
        {
            // The id and name go through the constructor, so they raise no events. The description
            // uses the setter, so a non-empty value such as "x" marks the clone dirty, while an
            // empty one returns early.
            ItemAspect newItemAspect = new ItemAspect(id, name);
            newItemAspect.Description = description;
            using (IEnumerator<ItemReference> itr = ItemReferences.GetReferenceEnumerator())
            {
                while (itr.MoveNext())
                {
                    ItemReference itemReference = itr.Current;
                    // Each reference is cloned, so the copy does not share ItemReference objects
                    // with the source. Associations, attributes, tree nodes and FlagForDeletion
                    // are not copied and keep their initial values.
                    newItemAspect.ItemReferences.InsertReference(itemReference.Clone());
                }
            }
            using (IEnumerator<int> itr = FunctionIDs.GetEnumerator())
            {
                while (itr.MoveNext())
                {
                    int functionID = itr.Current;
                    newItemAspect.FunctionIDs.Add(functionID);
                }
            }
            using (IEnumerator<int> itr = FailureModeIDs.GetEnumerator())
            {
                while (itr.MoveNext())
                {
                    int failureModeID = itr.Current;
                    newItemAspect.FailureModeIDs.Add(failureModeID);
                }
            }
            return (newItemAspect);
        }

        public override string ToString()
        {
            // Returns the name, which is empty for a default instance.
            return (name);
        }
    }
}
