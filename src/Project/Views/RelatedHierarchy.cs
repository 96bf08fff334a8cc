/*
 * Holds one related hierarchy view: a numeric hierarchy id, an external id string and a display
 * name, with change tracking, binary and XML persistence, and reference resolution. The setters
 * compare the new value with the current one and act only on a difference: they set
 * UpdateRequired, which raises StateChanged when the flag flips, and a name change also raises
 * ViewListModified. Binary Read/Write and XML Import/WriteXml assign the backing fields directly,
 * so loading raises no events. ResolveReferences uses HierID to look up relative references in the
 * workbench design. ObjectSelectionArgs is a separate event argument type carrying one selected
 * object.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Xml;

namespace EVRALIX.Project.Views
{
    public class RelatedHierarchy : IDSISerializer, EVRALIX.Xml.IXmlReader, IDisposable
    {
        /// <summary>
        /// Backing delegate for StateChanged; the accessors below swap it atomically rather than
        /// with a lock.
        /// </summary>
        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add
            {
                // Lock-free add: if another thread replaced the delegate between the read and
                // CompareExchange, the returned value differs from currentHandler and the loop
                // retries with that newer delegate, so no concurrent subscription is lost.
                EventHandler updateHandler, currentHandler, newHandler;
                updateHandler = this.UpdateStateChanged;
                do
                {
                    currentHandler = updateHandler;
                    newHandler = (EventHandler)Delegate.Combine(currentHandler, value);
                    updateHandler = Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, currentHandler);
                } while (updateHandler != currentHandler);

            }
            remove
            {
                // Same compare-and-swap retry as add, but with Delegate.Remove; removing a handler
                // that is not subscribed leaves the delegate unchanged.
                EventHandler updateHandler, currentHandler, newHandler;
                updateHandler = this.UpdateStateChanged;
                do
                {
                    currentHandler = updateHandler;
                    newHandler = (EventHandler)Delegate.Remove(currentHandler, value);
                    updateHandler = Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, currentHandler);
                } while (updateHandler != currentHandler);
            }
        }
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (this.UpdateStateChanged != null)
            {
                this.UpdateStateChanged(this, e);
            }
        }
        private EventHandler ViewListChanged;
        public event EventHandler ViewListModified
        {
            add
            {
                EventHandler updateHandler, currentHandler, newHandler;
                updateHandler = this.ViewListChanged;
                do
                {
                    currentHandler = updateHandler;
                    newHandler = (EventHandler)Delegate.Combine(currentHandler, value);
                    updateHandler = Interlocked.CompareExchange(ref this.ViewListChanged, newHandler, currentHandler);
                } while (updateHandler != currentHandler);

            }
            remove
            {
                EventHandler updateHandler, currentHandler, newHandler;
                updateHandler = this.ViewListChanged;
                do
                {
                    currentHandler = updateHandler;
                    newHandler = (EventHandler)Delegate.Remove(currentHandler, value);
                    updateHandler = Interlocked.CompareExchange(ref this.ViewListChanged, newHandler, currentHandler);
                } while (updateHandler != currentHandler);
            }
        }
        private void OnViewListChanged(EventArgs e)
        {
            if (this.ViewListChanged != null)
            {
                this.ViewListChanged(this, e);
            }
        }

        /// <summary>
        /// Version number written at the start of each binary record by Write.
        /// </summary>
        private static readonly short FILEVER = 1;
        public int HierID { get; set; }
        private string hierExtID;
        public string Hier_Ext_ID
        {
            get 
            { 
                return hierExtID; 
            }
            set
            {
                // Setting the same text again is a no-op and leaves the dirty flag and events
                // untouched.
                if (string.Compare(hierExtID, value) != 0)
                {
                    hierExtID = value;
                    this.UpdateRequired = true;
                };
            }
        }
        private string viewName;
        public string ViewName 
        {
            get
            {
                return viewName;
            }
            set
            {
                // Raises ViewListModified before marking the object dirty, so list listeners run
                // before StateChanged listeners.
                if (string.Compare(viewName, value) == 0) return;
                viewName = value;
                this.OnViewListChanged(EventArgs.Empty);
                this.UpdateRequired = true;
            } 
        }

        private bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // StateChanged fires only on a real transition, e.g. false to true once; setting
                // true again while already true raises nothing.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    this.OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Clears the flag through the field, so unlike UpdateRequired = false no StateChanged
        /// event is raised.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }
        public List<IItemObject> ItemObjects { get; private set; }

        public RelatedHierarchy()
        {
            this.Reset();
        }
        /// <summary>
        /// Writes fields directly, so resetting never raises StateChanged or ViewListModified.
        /// </summary>
        public void Reset()
        {
            this.HierID = 0;
            this.hierExtID = string.Empty;
            this.viewName = string.Empty;
            this.updateRequired = false;
        }
        /// <summary>
        /// this() runs Reset first; SetNames then builds the display name, and when it differs from
        /// the empty reset name, the new object starts with UpdateRequired true.
        /// </summary>
        public RelatedHierarchy(int hierID, string hier_ext_ID, string viewName, string viewDetail) : this()
        {
            this.HierID = hierID;
            this.hierExtID = hier_ext_ID;
            this.SetNames(viewName, viewDetail);
        }
        public void Dispose()
        {                   
            // Removes each StateChanged subscriber through the remove accessor.
            this.ReleaseStateHandlers(true);
            GC.SuppressFinalize(this);
        }                   
        public void ReleaseStateHandlers(bool disposing)
        {
            if (disposing)
            {
                if (UpdateStateChanged != null)
                {
                    // The invocation list is a snapshot array, so unsubscribing inside the loop
                    // does not disturb the iteration.
                    Delegate[] dd = UpdateStateChanged.GetInvocationList();
                    for (int i = 0; i < dd.Length; ++i)
                    {
                        EventHandler doit;
                        doit = (EventHandler)dd[i];
                        StateChanged -= doit;
                    }
                };
            }
        }
        #region IDSISerializer
        /// <summary>
        /// Reads the two strings in the same order Write stores them, view name then external id;
        /// the order must stay matched or the fields swap.
        /// </summary>
        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            Serializers.BeginReadClass(reader);
            this.viewName = reader.ReadString();
            this.hierExtID = reader.ReadString();
        }
        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            int ret = 0;
            Serializers.BeginWrite(writer, RelatedHierarchy.FILEVER);
            ret += writer.WriteS(this.viewName);
            ret += writer.WriteS(this.hierExtID);
            // Returns the two WriteS counts summed plus 2.
            return 2 + ret;
        }
        #endregion
        #region EVRALIX.Xml.IXmlReader
        /// <summary>
        /// Called per child node; returns false for names other than "hierview" and "name" so the
        /// caller knows the node was not consumed.
        /// </summary>
        bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            if (string.Compare(NodeName, "hierview") == 0)
            {
                this.hierExtID = EVRALIX.Xml.MlReader.ReadValue(reader, NodeName);
            }
            else if (string.Compare(NodeName, "name") == 0)
            {
                this.viewName = EVRALIX.Xml.MlReader.ReadValue(reader, NodeName);
            }
            else
                return false;
            return true;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes the same two node names that Import accepts, wrapped in a "views" element.
            EVRALIX.Xml.MlWriter.StartNode(writer, "views");
            EVRALIX.Xml.MlWriter.WriteValue(writer, "hierview", this.hierExtID);
            EVRALIX.Xml.MlWriter.WriteValue(writer, "name", this.viewName);
            EVRALIX.Xml.MlWriter.EndNode(writer);
        }
        #endregion
        public void SetNames(string name, string detail)
        {
            // Combines name and detail with a format string fetched from the resolver; the result
            // replaces the view name only if it differs.
            string fullName = string.Format(StringResolver.GetString(98302), name, detail);
            if (string.Compare(fullName, this.viewName) == 0) return;
            this.viewName = fullName;
            // Unlike the ViewName setter, this marks the object dirty before raising
            // ViewListModified.
            this.UpdateRequired = true;
            this.OnViewListChanged(EventArgs.Empty);
        }
        public RelatedHierarchy Clone()
        {
            // The initializer sets private fields directly, so the copy raises no events, keeps
            // UpdateRequired false from Reset and carries over no subscribers.
            return new RelatedHierarchy()
            {
                HierID = this.HierID,
                hierExtID = this.hierExtID,
                viewName = this.viewName
            };
        }
        public void ResolveReferences(WorkbenchDiagnostic diagnostic, List<ItemReference> references)
        {
            foreach (ItemReference reference in references)
            {
                // Relative references are resolved against this view's HierID; absolute ones need
                // only the reference itself.
                if (reference.IsRelative)
                {
                    reference.ReferenceObject = diagnostic.Design.GetRelativeReferenceObject(reference, this.HierID);
                }
                else
                {
                    reference.ReferenceObject = diagnostic.Design.GetReferenceObject(reference);
                }
                // Falls back to the item aspects, matched by express_ID, when the design lookup
                // found nothing.
                if (reference.ReferenceObject == null)
                {
                    reference.ReferenceObject = diagnostic.ItemAspects.FindAspect(reference.express_ID);
                }
                // Classifies by runtime type of the resolved object; the first matching check
                // wins, and a still-null result falls through to Unknown.
                if (reference.ReferenceObject is Item)
                {
                    reference.ItemType = ItemReferenceType.Item;
                }
                else if (reference.ReferenceObject is ItemObject)
                {
                    reference.ItemType = ItemReferenceType.ItemObject;
                }
                else if (reference.ReferenceObject is ItemAspect)
                {
                    reference.ItemType = ItemReferenceType.ItemAspect;
                }
                else
                {
                    reference.ItemType = ItemReferenceType.Unknown;
                }
            }
        }
    }
    /// <summary>
    /// Event argument carrying one selected object, fixed at construction.
    /// </summary>
    public class ObjectSelectionArgs : EventArgs
    {
        public object Selection { get; private set; }
        public ObjectSelectionArgs(object selection)
        {
            this.Selection = selection;
        }
    }

}
