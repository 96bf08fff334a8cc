/*
 * Holds one entry in a project's list of views: which view it shows (a hierarchy view, an image or
 * a PDF page with an overlay), its hierarchy id and page, its display name and the items it
 * references. Property setters mark the entry as needing an update and raise change events that
 * listeners use to refresh lists and open windows. The entry is read from XML through
 * InitializeReader and Import and written back with WriteXml. After loading, callers rebuild
 * ItemReferences first, then ItemIDs and AlternateViews, since both use the references collected
 * by RebuildItemReferences. Dispose detaches every subscriber and unloads the overlay.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Collections;
using EVRALIX.Project.Design;
using EVRALIX.Project.Events;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Types;
using EVRALIX.Xml;
using EVRALIX.Workbench;
using O2S.Components.PDFRender4NET;
using System.Windows.Forms;
using System.Drawing.Printing;
using Telerik.WinControls.UI;
using System.Drawing;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Views
{
    public class ViewDetails: IXmlReader, IXmlReaderPreProcess, IDisposable, IEquatable<ViewDetails>
    {
        /// <summary>
        /// Raised by UpdateRequired whenever that flag actually changes value, in either direction.
        /// </summary>
        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        public event EventHandler OpenedChanged;
        protected virtual void OnIsOpenedChanged(EventArgs e)
        {
            if (OpenedChanged != null)
                OpenedChanged(this, e);
        }

        /// <summary>
        /// Carries the dashboard id from RequestBringToFront, so a listener can bring the matching
        /// window forward.
        /// </summary>
        public event BringToFrontRequestedHandler BringToFrontRequest;
        protected virtual void OnBringToFrontRequested(BringToFrontRequestedArgs e)
        {
            if (BringToFrontRequest != null)
                BringToFrontRequest(this, e);
        }

        /// <summary>
        /// Raised when HierID, DisplayType or OverlayReference change, which alters how the entry
        /// appears in a view list.
        /// </summary>
        public event EventHandler ViewsChanged;
        private void OnViewListChanged(EventArgs e)
        {
            if (ViewsChanged != null)
                ViewsChanged(this, e);
        }

        public event EventHandler OverlayChanged;
        void OnOverlayReferenceChanged(EventArgs e)
        {
            if (OverlayChanged != null)
                OverlayChanged(this, e);
        }

        /// <summary>
        /// Maps an overlay's stored file name to a path that can be loaded; the Overlay getter
        /// loads lazily only while this is set.
        /// </summary>
        public delegate string Resolve(string filename);
        public Resolve ResolveFilename { get; set; }

        public event EventHandler DisplayNameChanged;
        private void OnNameChanged(EventArgs e)
        {
            if (DisplayNameChanged != null)
                DisplayNameChanged(this, e);
        }

        /// <summary>
        /// Starts at -1 from the default constructor; for hierarchy views it is the view's parent
        /// id. Part of the identity used by Equals.
        /// </summary>
        int id;
        public int ID
        {
            get { return id; }

            set
            {
                if (id != value)
                {
                    id = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Selects the related hierarchy inside an overlay; Name, default naming and relative item
        /// lookups in RebuildItemReferences all use it.
        /// </summary>
        int hierID;
        public int HierID
        {
            get { return hierID; }

            set
            {
                if (hierID != value)
                {
                    hierID = value;
                    OnViewListChanged(System.EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Page of the overlay reference; the ProjectView constructor copies it from the overlay
        /// reference, and Equals compares it.
        /// </summary>
        int page;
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

        string viewDetailName;
        /// <summary>
        /// The visible name depends on the view type: Design views use the stored name unless
        /// DefaultName is set, Image views ask the view, and PDF views prefer the related
        /// hierarchy's name for hierId. With no view the fixed text "ViewDetail" is returned.
        /// </summary>
        public string Name
        {
            get
            {
                IProjectView view = View;
                if (view != null)
                {
                    switch (view.ViewType)
                    {
                    case ProjectViewType.Design:
                        {
                            if (defaultName)
                                return View.GetDisplayName();
                            return viewDetailName;
                        }
                    case ProjectViewType.Image:
                        return ((ProjectView)View).GetViewName(OverlayReference, hierID);
                    case ProjectViewType.PDF:
                        {
                            // A PDF view with no overlay reference shows the underlying view's own
                            // name; with one, the stored name is the fallback when no related
                            // hierarchy matches hierID.
                            if (overlayReference != null)
                            {
                                if (overlayReference.HasRelatedHierarchy)
                                {
                                    var data = overlayReference.RelatedHierarchies.FindViewByHierId(hierID);
                                    if (data != null)
                                        return data.ViewName;
                                    return viewDetailName; 
                                }
                                return viewDetailName;
                            }
                            return View.Name;
                        }
                    }
                    return View.Name;
                }
                return "ViewDetail";
            }

            // Writes go where the getter reads, so a PDF view without an overlay reference renames
            // the underlying view itself, and an Image view stores the name inside the view per
            // overlay and hierarchy. DisplayNameChanged is raised whenever a view is set, even for
            // view types that store nothing; with no view the value is dropped silently.
            set
            {
                IProjectView view = View;
                if (view != null)
                {
                    switch (view.ViewType)
                    {
                    case ProjectViewType.Design:
                        viewDetailName = value;
                        break;
                    case ProjectViewType.PDF:
                        if (overlayReference != null)
                        {
                            if (overlayReference.HasRelatedHierarchy)
                            {
                                RelatedHierarchy r = OverlayReference.RelatedHierarchies.FindViewByHierId(hierID);
                                if (r != null)
                                    r.ViewName = value;
                                else
                                    viewDetailName = value;
                            }
                            else
                                viewDetailName = value;
                        }
                        else
                            View.Name = value;
                        break;
                    case ProjectViewType.Image:
                         ((ProjectView) View).SetViewName(OverlayReference, value, hierID);
                         break;
                    }
                    OnNameChanged(System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Setting this to true copies the current default name into the stored name at once;
        /// setting it to false keeps the last name.
        /// </summary>
        bool defaultName;
        public bool DefaultName
        {
            get { return defaultName; }

            set
            {
                defaultName = value;
                if (defaultName)
                    SetViewNameToDefault();
            }
        }

        /// <summary>
        /// Requires View to be non-null. For a PDF view with a related hierarchy the hierarchy's
        /// name is stored and the method returns before raising DisplayNameChanged; the same early
        /// return happens when there is no overlay reference. If no related hierarchy matches, the
        /// stored name stays as it was and the event is still raised.
        /// </summary>
        private void SetViewNameToDefault()
        {
            switch (View.ViewType)
            {
                case ProjectViewType.Design:
                    this.viewDetailName = this.View.GetDisplayName();
                    break;
                case ProjectViewType.Image:
                    viewDetailName = ((ProjectView)View).GetViewName(OverlayReference, hierID);
                    break;
                case ProjectViewType.PDF:
                    {
                        if (OverlayReference == null)
                        {
                            viewDetailName = View.Name;
                            return;
                        }

                        if (OverlayReference.HasRelatedHierarchy)
                        {
                            var data = OverlayReference.RelatedHierarchies.FindViewByHierId(hierID);
                            if (data != null)
                            {
                                viewDetailName = data.ViewName;
                                return;
                            }
                        }
                        break;
                    }
                default:
                    viewDetailName = View.Name;
                    break;
            }
            OnNameChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// Set only by the constructors and InitializeReader; there is no public setter.
        /// </summary>
        ViewDetailsType viewType;
        public ViewDetailsType ViewType
        {
            get { return viewType; }
        }

        int sortOrder;
        public int SortOrder
        {
            get { return sortOrder; }

            set
            {
                if (sortOrder != value)
                {
                    sortOrder = value;
                    UpdateRequired = true;
                }
            }
        }

        ViewDisplayType displayType;
        public ViewDisplayType DisplayType
        {
            get { return displayType; }

            set
            {
                if (displayType == value)
                    return;

                displayType = value;
                OnViewListChanged(System.EventArgs.Empty);
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Items this entry's overlay points to, resolved by RebuildItemReferences; for
        /// non-hierarchy views this list is the source for CollectReferenceObjects, RebuildItemIDs
        /// and RebuildAlternateViews.
        /// </summary>
        public List<HierItemReference> ItemReferences { get; private set; }

        /// <summary>
        /// Sorted ids of the items shown, filled by RebuildItemIDs and cleared when the view
        /// becomes null or a hierarchy view.
        /// </summary>
        public SortedIntList ItemIDs { get; private set; }

        bool updateRequired;
        /// <summary>
        /// StateChanged fires only on a real change, so setting true twice raises one event.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }

            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(System.EventArgs.Empty);
                }
            }
        }

        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }

        IProjectView _view;
        public IProjectView View
        {
            get { return _view; }

            set
            {
                // For a null view or a HierData view the item ids are cleared, since they are
                // rebuilt from the view's appearances; for other views the ids are kept. The
                // constructors call Initialize first so that ItemIDs exists before this setter
                // runs.
                if (_view == value)
                    return;

                _view = value;
                if (_view == null || (_view as HierData) != null)
                    ItemIDs.Clear();
            }
        }

        Overlay overlay;
        public Overlay Overlay
        {
            // Loads the overlay on first read when a filename resolver and an overlay reference
            // are both present; without a resolver it stays null until assigned or loaded by
            // RebuildItemReferences.
            get
            {
                if (overlay == null && ResolveFilename != null && overlayReference != null)
                    overlay = Overlay.LoadFromFile(OverlayReference, ResolveFilename(OverlayReference.Filename), null, true);
                return overlay;
            }

            // Moves the associations subscription from the old overlay to the new one, so
            // RebuildItemIDs runs whenever the current overlay's associations change.
            set
            {
                if (overlay == value)
                    return;
                if (overlay != null)
                    overlay.Associations.CollectionChangedEvent -= Associations_CollectionChanged;
                overlay = value;
                if (overlay != null)
                    overlay.Associations.CollectionChangedEvent += Associations_CollectionChanged;
            }
        }

        void Associations_CollectionChanged(object sender, EventArgs e)
        {
            RebuildItemIDs();
        }

        /// <summary>
        /// Hierarchy views take ids from their appearances whose parent is an Item. Other views use
        /// the already loaded overlay field, not the lazy getter, and take the Item entries from
        /// CollectReferenceObjects, which here means ItemReferences, so RebuildItemReferences must
        /// have run for the ids to be current. With neither a hierarchy view nor a loaded overlay
        /// the list stays empty.
        /// </summary>
        public void RebuildItemIDs()
        {
            ItemIDs.Clear();
            if (_view as HierData != null)
            {
                foreach (ObjectAppearance appsearance in ((HierData) _view).Appearances)
                {
                    if(appsearance.ParentObject  as Item != null)
                        ItemIDs.Add(((Item)appsearance.ParentObject).ID);
                }
            }
            else if (overlay != null)
            {
                foreach (IReferenceObject refs in CollectReferenceObjects())
                {
                    if(refs as Item != null)
                        ItemIDs.Add(refs.ID);
                }
            }
        }

        private OverlayReference overlayReference;
        public OverlayReference OverlayReference
        {
            get
            {
                return overlayReference;
            }

            // The default PDF name is built from the new reference, e.g. view name "Plan" with
            // reference page 3 gives "Plan(3)", but only when no name is stored yet. Clearing the
            // reference also clears the stored name. Both events fire after the fields are
            // updated.
            set
            {
                if (overlayReference == value)
                    return;

                overlayReference = value;
                if (viewDetailName == null || viewDetailName.Length == 0)
                {
                    if (View != null)
                    {
                        if (View.ViewType == ProjectViewType.PDF)
                            viewDetailName = GetPDFViewName();
                    }
                }
                if (overlayReference == null)
                    viewDetailName = null;
                OnViewListChanged(System.EventArgs.Empty);
                OnOverlayReferenceChanged(System.EventArgs.Empty);
            }
        }

        public event EventHandler OpenRequested;
        public void RaiseOpenRequested()
        {
            EventHandler evt = OpenRequested;
            if (evt != null)
                evt(this, System.EventArgs.Empty);
        }

        public event EventHandler CloseRequested;
        public void RaiseCloseRequested()
        {
            EventHandler evt = CloseRequested;
            if (evt != null)
                evt(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Other entries that show at least one of this entry's items; filled by
        /// RebuildAlternateViews.
        /// </summary>
        public List<ViewDetails> AlternateViews { get; private set; }

        bool isOpen;
        public bool IsOpen
        {
            get { return isOpen; }

            set
            {
                if (isOpen != value)
                {
                    isOpen = value;
                    OnIsOpenedChanged(System.EventArgs.Empty);
                }
            }
        }

        public void RequestBringToFront(int dashboardID)
        {
            this.OnBringToFrontRequested(new BringToFrontRequestedArgs(dashboardID));
        }

        public bool IncludeInFilter { get; set; }

        /// <summary>
        /// An empty entry with id and hierID at -1, no view and an empty stored name; suitable as
        /// the target of XML reading.
        /// </summary>
        public ViewDetails()
        {
            Initialize();

            id = -1;
            View = null;
            viewType = ViewDetailsType.View;
            viewDetailName = string.Empty;
            defaultName = false;
            overlayReference = null;

            hierID = -1;
            page = 0;
        }

        /// <summary>
        /// A hierarchy-view entry: id and hierID both take the view's parent id, and the default
        /// name is computed right away.
        /// </summary>
        public ViewDetails(HierData view)
        {
            Initialize();
            id = view.ParentID;
            View = view;
            viewType = ViewDetailsType.None;
            defaultName = false;
            overlayReference = null;
            hierID = view.ParentID;
            page = 0;
            SetViewNameToDefault();
        }

        /// <summary>
        /// An entry for a project view, optionally on one overlay page and one related hierarchy;
        /// hierID falls back to 0 without a hierarchy and page to 0 without an overlay reference.
        /// Fields are set directly, so no change events fire during construction.
        /// </summary>
        public ViewDetails(ProjectView view, OverlayReference overlayRef, RelatedHierarchy rel)
        {
            Initialize();
            id = view.ID;
            View = view;
            viewType = ViewDetailsType.View;
            defaultName = false;
            hierID = rel?.HierID ?? 0;
            overlayReference = overlayRef;
            page = overlayRef != null ? overlayRef.Page : 0;
            SetViewNameToDefault();
        }

        /// <summary>
        /// Gives "N/A" without a view and the plain view name without an overlay reference.
        /// </summary>
        string GetPDFViewName()
        {
            if (View != null)
            {
                if (overlayReference != null)
                    return string.Format("{0}({1})", View.Name, overlayReference.Page);
                return View.Name;
            }
            return "N/A";
        }

        /// <summary>
        /// Creates the lists that the property setters and rebuild methods expect to exist; every
        /// constructor except the copy constructor calls it first.
        /// </summary>
        void Initialize()
        {
            isOpen = false;
            AlternateViews = new List<ViewDetails>();
            Overlay = null;
            ItemReferences = new List<HierItemReference>();
            ItemIDs = new SortedIntList();
            IncludeInFilter = false;
            displayType = ViewDisplayType.Normal;
        }

        public void Dispose()
        {
            ReleaseHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is released. Otherwise each event loses all its
        /// subscribers, the filename resolver is cleared, and the overlay is detached from its
        /// associations and unloaded.
        /// </summary>
        public void ReleaseHandlers(bool disposing)
        {
            if (!disposing)
                return;
            if (StateChanged != null)
            {
                foreach (EventHandler evt in StateChanged.GetInvocationList())
                    this.StateChanged -= evt;
            }
            ResolveFilename = null;
            if (OpenedChanged != null)
            {
                foreach (EventHandler evt in OpenedChanged.GetInvocationList())
                    this.OpenedChanged -= evt;
            }
            if (BringToFrontRequest != null)
            {
                foreach (BringToFrontRequestedHandler evt in BringToFrontRequest.GetInvocationList())
                    this.BringToFrontRequest -= evt;
            }
            if (ViewsChanged != null)
            {
                foreach (EventHandler evt in ViewsChanged.GetInvocationList())
                    this.ViewsChanged -= evt;
            }
            if (OverlayChanged != null)
            {
                foreach (EventHandler evt in OverlayChanged.GetInvocationList())
                    this.OverlayChanged -= evt;
            }
            if (DisplayNameChanged != null)
            {
                foreach (EventHandler evt in DisplayNameChanged.GetInvocationList())
                    this.DisplayNameChanged -= evt;
            }
            if (Overlay != null)
            {
                overlay.Associations.CollectionChangedEvent -= Associations_CollectionChanged;
                Overlay.Unload();
            }
            if (OpenRequested != null)
            {
                foreach (EventHandler evt in OpenRequested.GetInvocationList())
                    this.OpenRequested -= evt;
            }
            if (CloseRequested == null)
                return;
            foreach (EventHandler evt in CloseRequested.GetInvocationList())
                this.CloseRequested -= evt;
        }

        /// <summary>
        /// Reads only the Type attribute before the child tags; a None type empties the stored
        /// name. Any failure while parsing is swallowed and the type keeps its earlier value.
        /// </summary>
        public void InitializeReader(MlReader reader)
        {
            try
            {
                ViewDetailsType type = ViewDetailsTypeClass.FromStringValue(reader.GetAttribute("Type"));
                this.viewType = type;
                if (this.viewType == ViewDetailsType.None)
                    this.viewDetailName = string.Empty;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true for each tag it consumes and false for tags it does not know, so the caller
        /// can handle those itself. Fields are assigned directly, so no events fire and
        /// UpdateRequired is not touched while loading. Each ItemReferences tag appends one entry.
        /// </summary>
        public bool Import(MlReader reader, string tag)
        {
            if (tag == "ID")
            {
                id = reader.IntegerMl(tag);
            }
            else if (tag == "HierID")
            {
                hierID = reader.IntegerMl(tag);
            }
            else if (tag == "Page")
            {
                page = reader.IntegerMl(tag);
            }
            else if (tag == "Name")
            {
                viewDetailName = reader.StringMl(tag);
            }
            else if (tag == "DefaultName")
            {
                defaultName = reader.BooleanMl(tag);
            }
            else if (tag == "SortOrder")
            {
                sortOrder = reader.IntegerMl(tag);
            }
            else if (tag == "DisplayType")
            {
                displayType = ViewDisplayTypeClass.FromStringValue(reader.StringMl(tag));
            }
            else if (tag == "ItemReferences")
            {
                ItemReferences.Add(reader.ReadClassData<HierItemReference>(tag));
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The name is written only when non-empty and the display type only when not Normal;
        /// readers rely on the defaults from the constructor and Initialize for the omitted values.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("ViewDetails");
            writer.WriteAttributeString("Type", viewType.GetStringValue());
            writer.WriteAttributeString("ID", id.ToString());
            writer.WriteAttributeString("HierID", hierID.ToString());
            writer.WriteAttributeString("Page", page.ToString());
            if (!string.IsNullOrEmpty(viewDetailName))
                writer.WriteAttributeString("Name", viewDetailName);
            writer.WriteAttributeString("DefaultName", defaultName.ToString());
            if (displayType != ViewDisplayType.Normal)
                writer.WriteAttributeString("DisplayType", displayType.GetStringValue());
            writer.WriteAttributeString("SortOrder", sortOrder.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Two entries are equal when id, hierID and page match; name, view type, display type and
        /// overlay are not compared.
        /// </summary>
        public bool Equals(ViewDetails other)
        {
            if (this.id != other.id)
                return false;
            if (this.hierID != other.hierID)
                return false;
            var page = this.Page;
            if (page != other.Page)
                return false;
            return true;
        }

        /// <summary>
        /// Hierarchy views answer through the view for item objects only. Image views compare
        /// against ItemReferences by object identity. Every other view type answers false.
        /// </summary>
        public bool ContainsReference(IReferenceObject referenceObject)
        {
            HierData viewAsHierData = View as HierData;
            if (viewAsHierData != null)
            {
                if (referenceObject as IItemObject != null)
                    return ((HierData)View).ContainsItemInterface(referenceObject as IItemObject);
                return false;
            }
            if (View as ImageView != null)
            {
                foreach (HierItemReference reference in ItemReferences)
                {
                    if (reference.ReferenceObject == referenceObject)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads Overlay through the getter, so this may load the overlay file.
        /// </summary>
        public bool HasAspectAssociation(ItemAspect aspect)
        {
            if (Overlay != null)
                return Overlay.Associations.containsReferenceObject(aspect);
            return false;
        }

        /// <summary>
        /// Items are checked against the view or item references and aspects against overlay
        /// associations; any other reference object is not contained.
        /// </summary>
        public bool ContainsObject(IReferenceObject referenceObject)
        {
            IItemObject item = referenceObject as IItemObject;
            if (item != null)
                return this.ContainsReference(referenceObject as IItemObject);
            if (referenceObject is ItemAspect)
                return this.HasAspectAssociation(referenceObject as ItemAspect);
            return false;
        }

        /// <summary>
        /// Hierarchy views return the view's own list and image views the overlay's list, possibly
        /// loading the overlay; otherwise a new empty list is returned, so callers never receive
        /// null.
        /// </summary>
        public List<IReferenceObject> ReferenceObjects
        {
            get
            {
                HierData viewAsHierData = View as HierData;
                if (viewAsHierData != null)
                    return viewAsHierData.ReferenceObjects;
                ImageView viewAsImage = View as ImageView;
                if (viewAsImage != null)
                {
                    Overlay overlay = this.Overlay;
                    if (overlay != null)
                        return overlay.ReferenceObjects;
                }
                return new List<IReferenceObject>();
            }
        }

        /// <summary>
        /// Loads the overlay through the diagnostic's path resolver when none is loaded yet, then
        /// resolves every reference of every association. Relative references are looked up within
        /// hierID, absolute ones across the whole project. Without a diagnostic or an overlay the
        /// list is left empty.
        /// </summary>
        public void RebuildItemReferences(WorkbenchDiagnostic workbenchDiagnostic)
        {
            ItemReferences.Clear();
            if (workbenchDiagnostic != null && Overlay == null && OverlayReference != null)
                Overlay = Overlay.LoadFromFile(OverlayReference, workbenchDiagnostic.ResolvePath(OverlayReference.Filename), workbenchDiagnostic, true);
            if (workbenchDiagnostic == null || Overlay == null)
                return;
            ProjectData projectData = workbenchDiagnostic.Design;
            foreach (Association association in Overlay.Associations)
            {
                foreach (ItemReference reference in association.References)
                {
                    if (reference.IsRelative)
                        ItemReferences.Add(new HierItemReference(projectData.FindObjectInItem(reference, hierID)));
                    else
                        ItemReferences.Add(new HierItemReference(projectData.FindItemByReference(reference)));
                }
            }
        }

        /// <summary>
        /// Hierarchy views collect alternates through their appearances. Other views scan all views
        /// of the diagnostic except this one and add each view that contains any of this entry's
        /// item references, once per view thanks to the break. Run RebuildItemReferences before
        /// this so the references are current.
        /// </summary>
        public void RebuildAlternateViews(WorkbenchDiagnostic workbenchDiagnostic)
        {
            AlternateViews.Clear();
            if (workbenchDiagnostic == null)
                return;
            if (View as HierData != null)
            {
                ((HierData) View).CollectViewsForAppearances(workbenchDiagnostic.AllViews, AlternateViews);
            }
            else
            {
                foreach (ViewDetails details in workbenchDiagnostic.AllViews)
                {
                    if (details != this)
                    {
                        foreach (HierItemReference r in ItemReferences)
                        {
                            if (details.ContainsObject(r.ReferenceObject))
                            {
                                AlternateViews.Add(details);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always returns a new list; for hierarchy views only appearances whose parent is an item
        /// object are included.
        /// </summary>
        public List<IReferenceObject> CollectReferenceObjects()
        {
            List<IReferenceObject> ary = new List<IReferenceObject>();
            if (View as HierData != null)
            {
                foreach (ObjectAppearance appsearance in ((HierData) View).Appearances)
                {
                    var item = appsearance.ParentObject as IItemObject;
                    if (item != null)
                        ary.Add(appsearance.ParentObject as IItemObject);
                }
            }
            else
            {
                foreach (HierItemReference hierItemRef in ItemReferences)
                    ary.Add(hierItemRef.ReferenceObject);
            }
            return ary;
        }

        /// <summary>
        /// Items and item objects are matched by identity against ItemReferences; aspects are
        /// checked in the overlay, which the getter may load. Anything else gives false.
        /// </summary>
        public bool ContainsItemReference(ItemReference itemRef)
        {
            if (itemRef.ReferenceObject as Item != null || itemRef.ReferenceObject as ItemObject != null)
            {
                foreach (HierItemReference itemReference in ItemReferences)
                {
                    if (itemReference.ReferenceObject == itemRef.ReferenceObject)
                        return true;
                }
                return false;
            }
            if (itemRef.ReferenceObject as ItemAspect != null && this.Overlay != null)
                return this.Overlay.ContainsReference(itemRef.ReferenceObject);
            return false;
        }

        /// <summary>
        /// View and overlay are cloned, while the overlay reference is shared with the source. The
        /// copy starts with no event subscribers and no pending update, and its alternate views are
        /// empty until rebuilt.
        /// </summary>
        public ViewDetails(ViewDetails source)
        {
            AlternateViews = new List<ViewDetails>();
            ItemIDs = new SortedIntList();
            if (source.View != null)
                View = source.View.Clone();
            if (source.overlay != null)
                overlay = source.overlay.Clone();
            hierID = source.hierID;
            id = source.id;
            viewDetailName = source.viewDetailName;
            overlayReference = source.overlayReference;
            defaultName = source.defaultName;
            viewType = source.viewType;
            sortOrder = source.sortOrder;
            page = source.page;
            isOpen = source.isOpen;
            updateRequired = false;
            displayType = source.displayType;
            ResolveFilename = source.ResolveFilename;
            // These two lists are copied, so the entries do not share them.
            ItemIDs = new SortedIntList(source.ItemIDs);
            ItemReferences = new List<HierItemReference>(source.ItemReferences);
        }

        public ViewDetails Clone()
        {
            return new ViewDetails(this);
        }
    }
}
