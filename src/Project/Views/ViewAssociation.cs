using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Threading;

using EVRALIX.Project.Overlays;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Views
{
    #region Classes

    /// <summary>
    /// Details about the behavoir for the view(s) associated with an item
    /// </summary>
    class ViewAssociation : IDSISerializer
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ViewAssociation()
        { }

        #endregion

        #region Event handling

        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler originalHandler, WorkingCopyOfHandler;

                // Lock-free subscribe. Delegates are immutable, so Combine builds a new list.
                // CompareExchange stores it only if the field still holds the list read above, and
                // otherwise the loop retries, so a concurrent add or remove is never lost.
                do
                {
                    originalHandler = this.UpdateStateChanged;

                    WorkingCopyOfHandler = (EventHandler)Delegate.Combine(originalHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, WorkingCopyOfHandler, originalHandler) != originalHandler);
            }

            remove
            {
                EventHandler originalHandler, WorkingCopyOfHandler;

                // Same retry loop as add; removing a handler that was never added leaves the list
                // as it was.
                do
                {
                    originalHandler = this.UpdateStateChanged;

                    WorkingCopyOfHandler = (EventHandler)Delegate.Remove(originalHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, WorkingCopyOfHandler, originalHandler) != originalHandler);
            }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            // With no subscribers the field is null and nothing is raised.
            if (null != UpdateStateChanged)
            {
                UpdateStateChanged(this, e);
            }
        }

        private EventHandler ViewListChanged;
        public event EventHandler ViewListModified
        {
            add
            {
                EventHandler originalHandler, WorkingCopyOfHandler;

                // Same lock-free pattern as StateChanged, applied to the ViewListChanged field.
                do
                {
                    originalHandler = this.ViewListChanged;

                    WorkingCopyOfHandler = (EventHandler)Delegate.Combine(originalHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref ViewListChanged, WorkingCopyOfHandler, originalHandler) != originalHandler);
            }

            remove
            {
                EventHandler originalHandler, WorkingCopyOfHandler;

                do
                {
                    originalHandler = this.ViewListChanged;

                    WorkingCopyOfHandler = (EventHandler)Delegate.Remove(originalHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref ViewListChanged, WorkingCopyOfHandler, originalHandler) != originalHandler);
            }
        }

        private void OnViewListChanged(EventArgs e)
        {
            if (null != ViewListChanged)
            {
                ViewListChanged(this, e);
            }
        }

        private EventHandler OverlayReferenceChanged;
        public event EventHandler OverlayReferenceModified
        {
            add
            {
                EventHandler originalHandler, WorkingCopyOfHandler;

                // Same lock-free pattern as StateChanged, applied to the OverlayReferenceChanged
                // field.
                do
                {
                    originalHandler = this.OverlayReferenceChanged;

                    WorkingCopyOfHandler = (EventHandler)Delegate.Combine(originalHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref OverlayReferenceChanged, WorkingCopyOfHandler, originalHandler) != originalHandler);
            }

            remove
            {
                EventHandler originalHandler, WorkingCopyOfHandler;

                do
                {
                    originalHandler = this.OverlayReferenceChanged;

                    WorkingCopyOfHandler = (EventHandler)Delegate.Remove(originalHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref OverlayReferenceChanged, WorkingCopyOfHandler, originalHandler) != originalHandler);
            }
        }

        private void OnOverlayReferenceChanged(EventArgs e)
        {
            if (null != OverlayReferenceChanged)
            {
                OverlayReferenceChanged(this, e);
            }
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// ID of the associated project view
        /// </summary>
        private int id;
        public int ID
        {
            get { return id; }
            set
            {
                // Assigning the current value is a no-op and does not mark the association for
                // update.
                if (id != value)
                {
                    id = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Hierarchy ID of the associated project view
        /// </summary>
        private int hierID;
        public int HierID
        {
            get { return hierID; }
            set
            {
                if (hierID != value)
                {
                    hierID = value;

                    // ViewListModified is raised before UpdateRequired is set, so its handlers
                    // still see the previous UpdateRequired value and StateChanged follows
                    // afterwards.
                    OnViewListChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Page in the hierarchy of the associated project view
        /// </summary>
        private int page;
        public int Page
        {
            get { return page; }
            set
            {
                if (page != value)
                {
                    page = value;
                    UpdateRequired = true;
                }
            }
        }
        
        /// <summary>
        /// List of all project items which are used by the view
        /// </summary>
        public ItemReferenceCollection Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Determines if the association has been updated
        /// </summary>
        private bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // StateChanged fires only on a real transition, so setting true twice raises it
                // once, and clearing the flag back to false raises it again.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the class from file
        /// </summary>
        /// <param name="reader">Reference to the ProjectReader object that is reading the
        /// project file</param>
        public void Read(ProjectReader reader)
        {
            // Checked before any data is read, so the stream is not consumed when the version does
            // not match FILEVER.
            reader.VerifyFileVersion(FILEVER);

            // Fields are read in the order they sit in the file: page, id, the item references,
            // then hierID. Reordering these reads would misalign every value after the change.
            page = reader.ReadInt32();
            // Backing fields are assigned directly rather than through the properties, so loading
            // raises no StateChanged or ViewListModified and leaves UpdateRequired unchanged.
            id = reader.ReadInt32();
            Items = new ItemReferenceCollection();
            reader.ReadClassData<ItemReferenceCollection>(Items);
            hierID = reader.ReadInt32();
        }

        /// <summary>
        /// Writes the class to file
        /// </summary>
        /// <param name="writer">Reference to the ProjectWriter object that is writing the
        /// project file</param>
        public int Write(ProjectWriter writer)
        {
            throw new ProjectException();
        }

        #endregion

        #region Data
        
        /// <summary>
        /// Read once when the type is first used and passed to VerifyFileVersion on every Read.
        /// </summary>
        static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        #endregion
    }

    /// <summary>
    /// A cache of associations between project views and project hierarchies
    /// </summary>
    class ViewAssociationCache
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ViewAssociationCache()
        {}
    }

    /// <summary>
    /// Contains the event arguments for when a ViewDetails object is
    /// changed.
    /// </summary>
    public class ViewDetailsChangedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets or sets the old category of the ViewDetails.
        /// </summary>
        public ViewCategory OldCategory
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the new category of the ViewDetails.
        /// </summary>
        public ViewCategory NewCategory
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ViewDetails object associated with
        /// the event.
        /// </summary>
        public ViewDetails ViewDetails
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ViewDetailsChangedEventArgs  class.
        /// </summary>
        public ViewDetailsChangedEventArgs(ViewCategory oldCategory, ViewCategory newCategory,
            ViewDetails viewDetails)
        {
            this.OldCategory = oldCategory;
            this.NewCategory = newCategory;
            this.ViewDetails = viewDetails;
        }
    }

    /// <summary>
    /// Provides descriptive features for a view that is related to a 
    /// hierarchical layout
    /// </summary>
    public class RelatedHierarchicalViewDetails
    {
        /// <summary>
        /// Gets the ViewDetails object describing the view's behavior within a project
        /// </summary>
        public ViewDetails ViewDetails { get; private set; }

        #region ViewDetails Pass Through Properties

        public string Name
        {
            // With no ViewDetails each pass-through returns a fallback instead of throwing:
            // "Unknown" for Name, -1 for HierID and Page, null for references, and DesignViewer
            // for DisplayType.
            get { return this.ViewDetails != null ? this.ViewDetails.Name : "Unknown"; }
            // With no ViewDetails the assigned value is discarded without an error, so a later get
            // returns the fallback rather than what was set.
            set { if (this.ViewDetails != null) { this.ViewDetails.Name = value; } }
        }

        public int HierID
        {
            get { return this.ViewDetails != null ? this.ViewDetails.HierID : -1; }
            set { if (this.ViewDetails != null) { this.ViewDetails.HierID = value; } }
        }

        public int Page
        {
            get { return this.ViewDetails != null ? this.ViewDetails.Page : -1; }
            set { if (this.ViewDetails != null) { this.ViewDetails.Page = value; } }
        }

        public Overlay Overlay
        {
            get { return this.ViewDetails != null ? this.ViewDetails.Overlay : null; }
            set { if (this.ViewDetails != null) { this.ViewDetails.Overlay = value; } }
        }

        public OverlayReference OverlayReference
        {
            get { return this.ViewDetails != null ? this.ViewDetails.OverlayReference : null; }
            set { if (this.ViewDetails != null) { this.ViewDetails.OverlayReference = value; } }
        }

        public ViewDisplayType DisplayType
        {
            get { return this.ViewDetails != null ? this.ViewDetails.DisplayType : ViewDisplayType.DesignViewer; }
            set { if (this.ViewDetails != null) { this.ViewDetails.DisplayType = value; } }
        }

        public IProjectView View
        {
            get { return this.ViewDetails != null ? this.ViewDetails.View : null; }
            set { if (this.ViewDetails != null) { this.ViewDetails.View = value; } }
        }

        #endregion

        /// <summary>
        /// Initializes the RelatedHierarchicalViewDetails class
        /// </summary>
        public RelatedHierarchicalViewDetails(ViewDetails details)
        {
            // A null details object is accepted here; the pass-through properties then fall back
            // to their defaults.
            this.ViewDetails = details;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    #endregion
}
