/*
 * Represents one project view: a file-backed image or PDF with a place in a parent/child tree and
 * a list of overlay references that can link it to design hierarchy nodes. Property setters record
 * edits by raising UpdateRequired, which fires StateChanged; changes to names, files or the
 * reference list fire ViewsChanged. Loading happens in three steps: InitializeReader takes the
 * owning diagnostic from the reader parameters, Import fills fields one element at a time while
 * buffering RelatedView entries, and ReaderPostProcessing copies those entries into every overlay
 * reference. WriteXml writes the same element names back, and paths are stored relative to the
 * diagnostic's RootPath and resolved on use.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using O2S.Components.PDFRender4NET;

using Telerik.WinControls;
using Telerik.WinControls.UI;

using EVRALIX.Controls;

using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Media;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Layout;
using EVRALIX.Reports;
using EVRALIX.Workbench;
using EVRALIX.Xml;


namespace EVRALIX.Project.Views
{
    /// <summary>
    /// Tracks a dirty flag for saving and keeps related-view names in step with its own name and
    /// the design's node names.
    /// </summary>
    public sealed class ProjectView : ImageView, IDisposable, IXmlReader, IXmlReaderPostProcessing, IXmlReaderPreProcess
    {
                        #region Events

        /// <summary>
        /// Raised when UpdateRequired actually changes value, in either direction.
        /// </summary>
        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        /// <summary>
        /// Raised when the view's name, file or any related-view naming changes; also forwarded
        /// from the overlay list, in which case the sender is the list, not this view.
        /// </summary>
        public event EventHandler ViewsChanged;
        private void OnViewListChanged(EventArgs e)
        {
            if (ViewsChanged != null)
            {
                ViewsChanged(this, e);
            }
        }

        #endregion

        #region  Temp Variable

        /// <summary>
        /// Holds RelatedView entries read during Import until ReaderPostProcessing can copy them
        /// onto every overlay reference; it is never written back out by WriteXml.
        /// </summary>
        private RelatedHierarchyCollection TempHierarchy = new RelatedHierarchyCollection();

        #endregion

                        #region Private Members

        private int id;
        private int parentID;
        private string name;
        private string description;
        private ProjectViewClassification viewClassification;
        private MimeType mimeType;
        private string viewFilename;
        private int sortPosition;
        private int level;
        private OverlayReferenceList overlayReferenceList;
        private int pageCount;
        /// <summary>
        /// Dirty flag behind UpdateRequired; the setters below raise it only when the stored value
        /// really changes.
        /// </summary>
        private bool updateRequired;
        /// <summary>
        /// Set the first time PageCount is read for a PDF, before the file is opened, so a failed
        /// read is never retried and the count stays 0.
        /// </summary>
        private bool pageCountInitialized;
        string ownerPassword=string.Empty;
        string userPassword=string.Empty;

        #endregion



                        #region Public Properties

        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    UpdateRequired = true;
                }
            }
        }

        public int ParentID
        {
            get
            {
                return this.parentID;
            }
            set
            {
                if (this.parentID != value)
                {
                    this.parentID = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one also rewrites the names held by every related-view
        /// link so they carry the new view name.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    this.name = value;

                    // Propogate through all related views and nodes
                    IEnumerator references = this.OverlayReferenceList.GetReferenceEnumerator();
                    try
                    {
                        while (references.MoveNext())
                        {
                            OverlayReference reference = (OverlayReference)references.Current;
                            if (reference.HasRelatedHierarchy)
                            {
                                IEnumerator viewLinks = reference.RelatedHierarchies.GetViewEnumerator();
                                try
                                {
                                    while (viewLinks.MoveNext())
                                    {
                                        RelatedHierarchy viewLink = (RelatedHierarchy)viewLinks.Current;
                                        string nodeName = string.Empty;
                                        // Each link is renamed with the view name and the design
                                        // node it points at; if the diagnostic, its design or the
                                        // node is missing, or the node name is empty, the node
                                        // part becomes "*unknown".
                                        if (ParentDiagnostic != null)
                                        {
                                            if (ParentDiagnostic.Design != null)
                                            {
                                                HierData nodeItem = ParentDiagnostic.Design.GetHierDataByID(viewLink.HierID);
                                                if (nodeItem != null)
                                                {
                                                    nodeName = nodeItem.Name;
                                                }
                                            }
                                        }
                                        if (string.IsNullOrEmpty(nodeName))
                                        {
                                            nodeName = "*unknown";
                                        }
                                        viewLink.SetNames(this.name, nodeName);
                                    }
                                }
                                finally
                                {
                                    IDisposable disposable = viewLinks as IDisposable;
                                    if (disposable != null)
                                    {
                                        disposable.Dispose();
                                    }
                                }
                            }
                            // Marks the view dirty once per reference, whether or not it had
                            // links; the flag only raises StateChanged on its first change.
                            UpdateRequired = true;
                        }
                    }
                    finally
                    {
                        IDisposable disposable = references as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    // Set again after the loop so a view with no overlay references is still
                    // marked dirty.
                    UpdateRequired = true;
                    OnViewListChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// The index is looked up as a hierarchy id, not a list position; the view's own name is
        /// returned when the reference is null, has no related hierarchy, or no link matches.
        /// </summary>
        public string GetViewName(OverlayReference reference, int index)
        {
            if (reference == null)
            {
                return this.name;
            }
            if (reference.HasRelatedHierarchy)
            {
                RelatedHierarchy viewLink = reference.RelatedHierarchies.FindViewByHierId(index);
                if (viewLink != null)
                {
                    return viewLink.ViewName;
                }
            }
            return this.name;
        }

        /// <summary>
        /// Writes the name field directly, so unlike the Name setter it neither renames related
        /// links nor marks the view dirty; it only raises ViewsChanged. A related reference with no
        /// matching link changes nothing and raises nothing.
        /// </summary>
        public void SetViewName(OverlayReference reference, string name, int index)
        {
            if (reference == null)
            {
                this.name = name;
                OnViewListChanged(EventArgs.Empty);
            }
            else
            {
                if (reference.HasRelatedHierarchy)
                {
                    RelatedHierarchy viewLink = reference.RelatedHierarchies.FindViewByHierId(index);
                    if (viewLink != null)
                    {
                        viewLink.ViewName = name;
                        OnViewListChanged(EventArgs.Empty);
                    }
                }
                else
                {
                    this.name = name;
                    OnViewListChanged(EventArgs.Empty);
                }
            }
        }


        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                if (this.description != value)
                {
                    this.description = value;
                    UpdateRequired = true;
                }
            }
        }

        public override ProjectViewClassification ViewClassification
        {
            get
            {
                return this.viewClassification;
            }
            set
            {
                if (this.viewClassification != value)
                {
                    this.viewClassification = value;
                    UpdateRequired = true;
                }
            }
        }

        public override MimeType MimeType
        {
            get
            {
                return this.mimeType;
            }
            set
            {
                if (this.mimeType != value)
                {
                    this.mimeType = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Read-only alias of ViewFilename, so it is the stored relative path, not the resolved
        /// one.
        /// </summary>
        public string Filename => ViewFilename;

        public override string ViewFilename
        {
            get
            {
                return this.viewFilename;
            }
            set
            {
                if (this.viewFilename != value)
                {
                    this.viewFilename = value;
                    OnViewListChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Returns the rooted path when that file exists, otherwise the stored filename unchanged.
        /// </summary>
        public override string ResolvedFilename
        {
            get
            {
                return this.ResolvePath(viewFilename);
            }
        }

        public override OverlayReferenceList OverlayReferenceList
        {
            get
            {
                return this.overlayReferenceList;
            }
        }

        public int SortPosition
        {
            get
            {
                return this.sortPosition;
            }
            set
            {
                if (this.sortPosition != value)
                {
                    this.sortPosition = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Only RecalculateLevel sets this; it stays 0 until that runs.
        /// </summary>
        public int Level
        {
            get
            {
                return this.level;
            }
        }

        /// <summary>
        /// Stops at the first reference with a related hierarchy; an empty reference list gives
        /// false.
        /// </summary>
        public bool HasRelatedViews
        {
            get
            {
                IEnumerator references = this.overlayReferenceList.GetReferenceEnumerator();
                try
                {
                    while (references.MoveNext())
                    {
                        if (((OverlayReference)references.Current).HasRelatedHierarchy)
                        {
                            return true;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = references as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Mirror of HasRelatedViews: true as soon as one reference has no related hierarchy, false
        /// for an empty list, so both can be true at once.
        /// </summary>
        public bool HasNonRelatedViews
        {
            get
            {
                IEnumerator references = this.overlayReferenceList.GetReferenceEnumerator();
                try
                {
                    while (references.MoveNext())
                    {
                        if (!((OverlayReference)references.Current).HasRelatedHierarchy)
                        {
                            return true;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = references as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                return false;
            }
        }

        public ProjectView Parent { get; set; }

        public bool UpdateRequired
        {
            get
            {
                return this.updateRequired;
            }
            set
            {
                if (this.updateRequired != value)
                {
                    this.updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clears the flag through the field, bypassing the setter, so StateChanged is not raised.
        /// </summary>
        public void MarkUpdateRequired()
        {
            this.updateRequired = false;
        }

        public WorkbenchDiagnostic ParentDiagnostic { get; set; }

        /// <summary>
        /// With no owning diagnostic the root is empty, and ResolvePath then checks the filename as
        /// given.
        /// </summary>
        public override string RootPath
        {
            get
            {
                if (ParentDiagnostic != null)
                {
                    return ParentDiagnostic.RootPath;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string PDFPassword
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion
        
                        #region constructor

        public ProjectView()
        {
            this.InitializeDefaults();
        }

        /// <summary>
        /// Replaces the overlay list with a fresh one and subscribes to its three events; the last
        /// step sets UpdateRequired, so a new view starts dirty.
        /// </summary>
        public void InitializeDefaults()
        {
            // The id starts at int.MinValue; Import or the full constructor overwrite it.
            this.id = int.MinValue;
            this.parentID = 0;
            this.name = string.Empty;
            this.description = string.Empty;
            this.viewClassification = ProjectViewClassification.None;
            this.mimeType = MimeType.Unknown;
            this.viewFilename = string.Empty;
            this.sortPosition = 0;
            this.overlayReferenceList = new OverlayReferenceList();
            this.pageCount = 0;
            this.ParentDiagnostic = null;
            this.Parent = null;
            this.pageCountInitialized = false;
            overlayReferenceList.ItemsChanged += new EventHandler(overlayReferenceList_ViewListChanged);
            overlayReferenceList.ViewListUpdated += new EventHandler(overlayReferenceList_ViewListChanged);
            overlayReferenceList.StateChanged += new EventHandler(Overlays_UpdateStateChanged);
            this.UpdateRequired = true;
        }

        /// <summary>
        /// Both ItemsChanged and ViewListUpdated of the overlay list arrive here and are passed on
        /// with the list as sender.
        /// </summary>
        private void overlayReferenceList_ViewListChanged(object sender, EventArgs e)
        {
            if (ViewsChanged != null)
            {
                ViewsChanged(sender, e);
            }
        }

        /// <summary>
        /// Only a dirty overlay list marks the view dirty; the list becoming clean never clears the
        /// view's flag.
        /// </summary>
        private void Overlays_UpdateStateChanged(object sender, EventArgs e)
        {
            if (this.overlayReferenceList.UpdateRequired)
            {
                this.UpdateRequired = true;
            }
        }

        /// <summary>
        /// Fields are set directly after InitializeDefaults, so the view stays dirty and no change
        /// events fire; parentID is copied from the parent's id at this moment and does not follow
        /// later changes to it.
        /// </summary>
        public ProjectView(int viewID, string viewName, string viewFilename, MimeType viewMimeType, ProjectView viewParent, WorkbenchDiagnostic thisDiagnostic)
        {
            this.InitializeDefaults();
            this.id = viewID;
            this.name = viewName;
            this.viewFilename = viewFilename;
            this.mimeType = viewMimeType;
            if (viewParent != null)
            {
                this.parentID = viewParent.id;
                this.Parent = viewParent;
            }
            this.ParentDiagnostic = thisDiagnostic;
        }

        #endregion

        #region Object desposal

        /// <summary>
        /// Runs base disposal first, then detaches every handler from both events by walking their
        /// invocation lists so subscribers are no longer referenced.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (StateChanged != null)
                {
                    Delegate[] clients = StateChanged.GetInvocationList();
                    for (int i = 0; i < clients.Length; i++)
                    {
                        EventHandler handler = (EventHandler)clients[i];
                        this.StateChanged -= handler;
                    }
                }

                if (ViewsChanged != null)
                {
                    Delegate[] clients = ViewsChanged.GetInvocationList();
                    for (int i = 0; i < clients.Length; i++)
                    {
                        EventHandler handler = (EventHandler)clients[i];
                        this.ViewsChanged -= handler;
                    }
                }

                // Removing a freshly created delegate works because delegates with the same target
                // and method compare equal to the ones added in InitializeDefaults.
                this.overlayReferenceList.StateChanged -= new EventHandler(Overlays_UpdateStateChanged);
                this.overlayReferenceList.ItemsChanged -= new EventHandler(overlayReferenceList_ViewListChanged);
                this.overlayReferenceList.ViewListUpdated -= new EventHandler(overlayReferenceList_ViewListChanged);
                this.overlayReferenceList.ReloadAll();
                this.Parent = null;
                this.ParentDiagnostic = null;
            }
        }

        #endregion

        public override string ToString()
        {
            return this.Name;
        }


        /// <summary>
        /// Path.Combine returns the filename itself when it is already rooted or the root is empty.
        /// Example: root "C:\Proj" and "docs\a.pdf" give "C:\Proj\docs\a.pdf" if that file exists,
        /// else "docs\a.pdf".
        /// </summary>
        public override string ResolvePath(string filename)
        {
            string fullname = Path.Combine(this.RootPath, filename);
            if (File.Exists(fullname))
            {
                return fullname;
            }
            else
            {
                return filename;
            }
        }


        #region Import

        /// <summary>
        /// Returns true when the element name is one this view handles, so the reader knows it was
        /// consumed; unknown names return false.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == XMLConstants.ViewID)
            {
                this.id = reader.GetUniqueElementInt(NodeName);
                return true;
            }
            else if (NodeName == XMLConstants.ParentID)
            {
                this.parentID = reader.GetUniqueElementInt(NodeName);
                return true;
            }
            else if (NodeName == XMLConstants.ViewName)
            {
                // The name goes through the Name setter, so it raises ViewsChanged and marks the
                // view dirty, while the other fields are set directly without touching the flag.
                this.Name = reader.GetUniqueElementString(NodeName);
                return true;
            }
            else if (NodeName == XMLConstants.ViewDescription)
            {
                this.description = reader.GetUniqueElementString(NodeName);
                return true;
            }
            else if (NodeName == XMLConstants.ViewClassification)
            {
                this.viewClassification = ProjectViewClassificationClass.Parse(reader.GetUniqueElementString(NodeName));
                return true;
            }
            else if (NodeName == XMLConstants.ViewMimeType)
            {
                this.mimeType = MimeTypeClass.FromStringValue(reader.GetUniqueElementString(NodeName));
                return true;
            }
            else if (NodeName == XMLConstants.ViewFile)
            {
                this.viewFilename = reader.GetUniqueElementString(NodeName);
                return true;
            }
            else if (NodeName == XMLConstants.ViewHierarchy)
            {
                // Each ViewHierarchy element adds one overlay reference to the list.
                this.overlayReferenceList.ReadReference(reader, NodeName);
                return true;
            }
            else if (NodeName == XMLConstants.ViewSortPosition)
            {
                this.sortPosition = reader.GetUniqueElementInt(NodeName);
                return true;
            }
            else if (NodeName == XMLConstants.RelatedView)
            {
                // RelatedView entries are only buffered here; they are attached to references in
                // ReaderPostProcessing.
                TempHierarchy.ReadHierarchy(reader, NodeName);
                return true;
            }
            return false;
        }

        #endregion

        #region Export
        /// <summary>
        /// Writes one View element whose child names match those Import accepts, so a written view
        /// can be read back.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter w)
        {
            w.WriteStartElement(XMLConstants.View);

            w.WriteElementString(XMLConstants.ViewID, this.id.ToString());
            w.WriteElementString(XMLConstants.ParentID, this.parentID.ToString());

            w.WriteElementString(XMLConstants.ViewName, this.name);

            // An empty or whitespace-only description is left out, and Import then keeps the empty
            // default.
            if (this.Description.Trim().Length > 0)
            {
                w.WriteElementString(XMLConstants.ViewDescription, this.description);
            }

            w.WriteElementString(XMLConstants.ViewClassification, this.viewClassification.GetStringValue());

            // The MIME type is written only together with a non-blank filename, so a view with no
            // file loses its MIME type on reload and comes back as Unknown.
            if (this.viewFilename.Trim().Length > 0)
            {
                w.WriteElementString(XMLConstants.ViewMimeType, this.mimeType.GetStringValue());
                w.WriteElementString(XMLConstants.ViewFile, this.viewFilename);
            }

            this.overlayReferenceList.WriteReferences(w);

            w.WriteElementString(XMLConstants.ViewSortPosition, this.sortPosition.ToString());
            w.WriteEndElement();
        }
        #endregion


        #region IXmlReaderPostProcessing Members

        /// <summary>
        /// Counts ancestors by following Parent links; root, child, grandchild give levels 0, 1 and
        /// 2. The count stops at Int16.MaxValue, which bounds the loop if the Parent links form a
        /// cycle.
        /// </summary>
        public void RecalculateLevel()
        {
            ProjectView view = this;
            view.level = 0;
            while (view.Parent != null && this.level < Int16.MaxValue)
            {
                this.level++;
                view = view.Parent;
            }
        }

        /// <summary>
        /// Pairs every buffered RelatedView entry with every overlay reference, each getting its
        /// own clone: two entries and three references add six links. Because this runs after
        /// import, references read after a RelatedView element also receive it.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
        {
            IEnumerator entries = TempHierarchy.GetViewEnumerator();
            try
            {
                while (entries.MoveNext())
                {
                    RelatedHierarchy entry = (RelatedHierarchy)entries.Current;
                    IEnumerator references = OverlayReferenceList.GetReferenceEnumerator();
                    try
                    {
                        while (references.MoveNext())
                        {
                            OverlayReference overlayReference = (OverlayReference)references.Current;
                            overlayReference.RelatedHierarchies.AddView(entry.Clone());
                        }
                    }
                    finally
                    {
                        IDisposable disposable = references as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = entries as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        #endregion

        #region IXmlReaderPreProcess Members
        public void InitializeReader(MlReader reader)
        {
            // Expects the reader's parameters to hold at least one item; the first is cast with
            // as, so an item of another type leaves ParentDiagnostic null and RootPath empty.
            object[] parameters = reader.Parameters;
            this.ParentDiagnostic = parameters[0] as WorkbenchDiagnostic;
        }
        #endregion

        /// <summary>
        /// For PDFs the count is read from the file once, lazily, on first access; other view types
        /// just return the stored value.
        /// </summary>
        public override int PageCount
        {
            get
            {
                if (this.ViewType == ProjectViewType.Pdf)
                {
                    if (!this.pageCountInitialized)
                    {
                        this.pageCountInitialized = true;
                        O2S.Components.PDFRender4NET.PDFFile items = null;
                        try
                        {
                            // Opening or counting errors are swallowed, leaving pageCount at its
                            // previous value (0 for a new view); the document is disposed in the
                            // inner finally whether counting worked or not.
                            items = Pdf.OpenDocument(this.ResolvedFilename);
                            try
                            {
                                // Assigning through the property is safe here because the setter
                                // only stores the field.
                                this.PageCount = PdfHelpers.GetActualPageCount(items);
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                if (items != null)
                                {
                                    items.Dispose();
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return this.pageCount;
                }
                else
                {
                    return this.pageCount;
                }
            }
            set
            {
                this.pageCount = value;
            }
        }

        /// <summary>
        /// Design items for a reference are found by searching the supplied design data.
        /// </summary>
        protected override IItemObject GetDesignObjectForReference(ItemReference reference, ProjectData design)
        {
            return design.FindItemByReference(reference);
        }

        /// <summary>
        /// Renames the view's file on disk into subPath under RootPath and stores the new relative
        /// path. Example: stored "a\old.PDF", newName "plan", subPath "docs" gives extension
        /// ".pdf", name "plan.pdf", and ViewFilename "docs\plan.pdf" after the move.
        /// </summary>
        public void ImportFile(string newName, string subPath)
        {
            string oldName = this.ResolvedFilename;
            string extension = Path.GetExtension(this.viewFilename).ToLower();
            // The extension is compared case-insensitively; when the stored file has no extension,
            // nothing is appended, and a newName without one ends the method.
            if (!newName.ToLower().EndsWith(extension))
            {
                newName = newName + extension;
            }
            if (!Path.HasExtension(newName))
            {
                return;
            }

            string relativeFilename = Path.Combine(subPath, newName);
            string newFilename = Path.Combine(this.RootPath, relativeFilename);
            // Renaming to the same full path does nothing.
            if (oldName == newFilename)
            {
                return;
            }

            // The move happens only when the source exists and the target is free; otherwise the
            // method returns and ViewFilename stays as it was.
            if (File.Exists(oldName) && (!File.Exists(newFilename)))
            {
                File.Move(oldName, newFilename);
            }
            else
            {
                return;
            }
            // Assigning through the property raises ViewsChanged and marks the view dirty.
            ViewFilename = relativeFilename;    //set it to be stored as relative to the root
        }

        public void OpenView()
        {
            try
            {
                // Hands the resolved path to the operating system to open with its associated
                // program; any failure is shown in a message box instead of being thrown.
                System.Diagnostics.Process.Start(ResolvePath(ViewFilename));
            }
            catch (Exception ex)
            {
                EVRALIX.Common.MessageBoxEVRALIX.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// used for cloning an entire tree structure
        /// </summary>
        /// <param name="currentView"></param>
        private ProjectView(ProjectView currentView)
            : base()
        {
            // Does not call InitializeDefaults, so the clone has no subscriptions on the overlay
            // list and its dirty flag starts false.
            this.Parent = currentView.Parent;
            this.id = currentView.id;
            this.parentID = currentView.parentID;
            this.name = currentView.name;
            this.description = currentView.Description;
            this.viewClassification = currentView.viewClassification;
            this.mimeType = currentView.mimeType;
            this.viewFilename = currentView.viewFilename;
            this.sortPosition = currentView.sortPosition;
            this.level = currentView.level;
            // The overlay list and TempHierarchy are the same instances as the source's, so
            // changing links through either view changes both.
            this.overlayReferenceList = currentView.overlayReferenceList; //re-use the related hierarchies pointing to this node
            this.pageCount = currentView.pageCount;
            this.ParentDiagnostic = currentView.ParentDiagnostic;

            this.pageCountInitialized = currentView.pageCountInitialized;
            // Rotations get a new list, but the same Rotation items are added to it, so adding or
            // removing entries on one view does not affect the other.
            this.Rotations = new List<Rotation>(currentView.Rotations.Count);
            foreach (Rotation rot in currentView.Rotations)
            {
                this.Rotations.Add(rot);
            }

            this.TempHierarchy = currentView.TempHierarchy;
            this.userPassword = currentView.userPassword;
            this.ownerPassword = currentView.ownerPassword;
        }

        /// <summary>
        /// Produces a clone with the same id, parent and diagnostic, and with the overlay list
        /// shared as noted in the copy constructor.
        /// </summary>
        public override IProjectView Clone()
        {
            return new ProjectView(this);
        }


        static readonly short FILEVER = 5;
    }
}
