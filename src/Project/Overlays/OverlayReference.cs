using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using EVRALIX.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.Views;
using EVRALIX.Project;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Workbench;

namespace EVRALIX.Project.Overlays
{
    /// <summary>
    /// Describes an overlay stored within a project.
    /// </summary>
    public partial class OverlayReference : IXmlReader
    {
        private const string RELATED_OVERLAY_WRITE_ELEMENT_ROOT = "OverlayReference";
        private const string RELATED_PAGE = "page";
        private const string PATH_ELEMENT_NAME = "filename";
        private const string OverlayXConnection_SaveFileAs_4 = "Save overlay as";
        private const string OverlayXConnection_SaveFileAs_5 = "Rename overlay";

        #region Private Fields
        /// <summary>
        /// The hash of the filename stored in this overlay reference
        /// </summary>
        private int filenameHash;

        /// <summary>
        /// A flag to cache whether we need to update the overlay or not.
        /// </summary>
        private bool updateRequired;
        #endregion

        #region Delegates
        /// <summary>
        /// Method used to translate a filename
        /// </summary>
        /// <param name="FileName">to parse</param>
        /// <returns>translated filename</returns>
        public delegate String FilenameTransformer(String FileName);
        #endregion

        #region Events
        /// <summary>
        /// An event to fire when the update state, has changed.
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// An event to fire when the view list has changed.
        /// </summary>
        private EventHandler ViewListChanged;

        /// <summary>
        /// Triggered when the update required state has been changed.
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                // Update the delegates in a thread-safe manner
                EventHandler currentHandler = UpdateStateChanged;
                EventHandler eventHandlerUpdated;
                do
                {
                    eventHandlerUpdated = currentHandler;
                    // Delegates are immutable, so adding builds a new one; the loop retries if
                    // another thread replaced the field between the read and the swap, so no
                    // subscriber is lost.
                    currentHandler = Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, eventHandlerUpdated + value, eventHandlerUpdated);
                }
                while (currentHandler != eventHandlerUpdated);
            }
            remove
            {
                // Update the delegates in a thread-safe manner
                EventHandler currentHandler = UpdateStateChanged;
                EventHandler eventHandlerUpdated;
                do
                {
                    eventHandlerUpdated = currentHandler;
                    // Same retry loop as in add, so a removal racing with another change is not
                    // lost.
                    currentHandler = Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, eventHandlerUpdated - value, eventHandlerUpdated);
                }
                while (currentHandler != eventHandlerUpdated);
            }
        }

        /// <summary>
        /// Called when the update required state has been changed.
        /// </summary>
        /// <param name="e">Arguments passed with this event</param>
        private void OnUpdateStateChanged(EventArgs e)
        {

            if (UpdateStateChanged != null)
            {
                this.UpdateStateChanged(this, e);
            }
        }

        /// <summary>
        /// Triggered when a change has occured to the view list
        /// </summary>
        public event EventHandler ViewsChanged
        {
            add
            {
                // Update the delegates in a thread-safe manner
                EventHandler currentHandler = ViewListChanged;
                EventHandler eventHandlerUpdated;
                do
                {
                    eventHandlerUpdated = currentHandler;
                    // Same retry loop as for StateChanged, so no ViewsChanged subscriber is lost.
                    currentHandler = Interlocked.CompareExchange<EventHandler>(ref ViewListChanged, eventHandlerUpdated + value, eventHandlerUpdated);
                }
                while (currentHandler != eventHandlerUpdated);
            }
            remove
            {
                // Update the delegates in a thread-safe manner
                EventHandler currentHandler = ViewListChanged;
                EventHandler eventHandlerUpdated;
                do
                {
                    eventHandlerUpdated = currentHandler;
                    currentHandler = Interlocked.CompareExchange<EventHandler>(ref ViewListChanged, eventHandlerUpdated - value, eventHandlerUpdated);
                }
                while (currentHandler != eventHandlerUpdated);
            }
        }

        /// <summary>
        /// Called when the view list has been changed
        /// </summary>
        /// <param name="sender">Object that caused the change</param>
        /// <param name="e">Arguments passed with this event</param>
        private void OnViewListChanged(Object sender, EventArgs e)
        {
            if (ViewListChanged != null)
            {
                // The sender is always replaced by this reference, so subscribers see the overlay
                // reference and not the related hierarchy collection that forwarded the change.
                this.ViewListChanged(this, e);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Page number of the overlay as shown in the view
        /// </summary>
        int page;
        public int Page
        {
            get { return this.page; }
            set
            {
                if (this.page != value)
                {
                    this.page = value;
                    // Only a real change marks the overlay for update; setting the same page
                    // raises nothing.
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Filename of the overlay as stored in the project
        /// </summary>
        private string filename;
        public string Filename
        {
            get { return this.filename; }
            set 
            {
                if (this.filename != value)
                {
                    this.filename = value;
                    if (filename == null)
                        this.filenameHash = 0;
                    else
                        this.filenameHash = this.filename.GetHashCode();

                    // Since the filename has changed, update is required.
                    this.UpdateRequired = true;
                    // A new filename changes which file the views point at, so ViewsChanged is
                    // raised as well as StateChanged.
                    OnViewListChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Filename hash code of the file.
        /// </summary>
        public int FilenameHash
        {
            get { return this.filenameHash; }
        }

        public string RootFilename
        {
            get
            {
                // A null or empty filename gives an empty root name without calling the helper.
                if (String.IsNullOrEmpty(this.filename))
                    return string.Empty;
                try
                {
                    // Otherwise, use the portion after the >
                    return DASH.GroupFactory.RelatedHelper.getRootElemName(this.filename);
                }
                catch // Malformed filename containing >
                {
                    // Fail Gracefully
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Collection of related hierarchy definitions.
        /// </summary>
        public EVRALIX.Project.Views.RelatedHierarchyCollection RelatedHierarchies
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a related hierarchy.
        /// </summary>
        public bool HasRelatedHierarchy
        {
            get { return RelatedHierarchies.Count > 0; }
        }

        /// <summary>
        /// Details about the views associated with this overlay
        /// </summary>
        public List<RelatedHierarchicalViewDetails> RelatedViews
        {
            get;
            private set;
        }

        /// <summary>
        /// A flag that indicates whether we need to update this overlay. 
        /// Significance of an update required is that, overlay needs to be reset
        /// before using it. Otherwise, we may throw an exception.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return this.updateRequired;
            }
            set
            {
                // Raises StateChanged on every set, even when the value does not change.
                this.updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the update required flag without raising the state changed event.
        /// </summary>
        public void SetUpdateRequired()
        {
            this.updateRequired = false;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Items found on the overlay
        /// </summary>
        public List<ItemReference> ItemReferences
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OverlayReference" /> class.
        /// </summary>
        public OverlayReference()
        {
            this.Initialize();
        }

        /// <summary>
        /// This function resets all the overlay information
        /// </summary>
        public void Initialize()
        {
            this.page = 1;

            // Reset the filename and hash to empty
            this.filename = string.Empty;
            // Hash of the empty string, so FilenameHash matches Filename from the start.
            this.filenameHash = this.filename.GetHashCode();

            // Set up the empty list linking related hierarchies
            this.RelatedHierarchies = new RelatedHierarchyCollection();
            // Changes in any related hierarchy mark this overlay as needing an update.
            this.RelatedHierarchies.StateChanged += new EventHandler(RelatedHierarchy_UpdateStateChanged);
            // Changes to the hierarchy list and to their views are both forwarded as ViewsChanged.
            this.RelatedHierarchies.ItemsChanged += new EventHandler(RelatedHierarchies_CollectionChanged);
            this.RelatedHierarchies.ViewsChanged += new EventHandler(RelatedHierarchies_ViewListChanged);
            // Set up the empty list for items loaded with the overlay
            this.ItemReferences = new List<ItemReference>();

            // Set up the empty list for view ins the overlay
            this.RelatedViews = new List<RelatedHierarchicalViewDetails>();
        }

        private void RelatedHierarchies_ViewListChanged(object sender, EventArgs e)
        {
            OnViewListChanged(sender, e);
        }

        private void RelatedHierarchies_CollectionChanged(object sender, EventArgs e)
        {
            OnViewListChanged(sender, e);
        }

        /// <summary>
        /// Create a new instance of an Overlay reference from the info given
        /// </summary>
        /// <param name="filename">Name of file to open</param>
        /// <param name="Page">Page number to open to</param>
        public OverlayReference(string filename, int Page)
        {
            this.Initialize();
            // Fields are set directly, so no StateChanged or ViewsChanged is raised while the
            // object is built.
            this.filename = filename;
            this.filenameHash = (filename == null) ? 0 : filename.GetHashCode();
            this.page = Page;
            // Leaves the new reference with the update flag cleared and raises no event.
            this.SetUpdateRequired();
        }

        /// <summary>
        /// Releases the event handlers and the related hierarchies of this reference.
        /// </summary>
        public void Detach()
        {
            this.DetachHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Removes all subscribers and releases the related hierarchies.
        /// </summary>
        /// <param name="disposing">True to release the handlers; otherwise, false.</param>
        public void DetachHandlers(bool disposing)
        {
            if (!disposing)
                return;

            // Each subscriber goes back through the remove accessor, so the list is emptied using
            // the same retry loop.
            if (this.UpdateStateChanged != null)
            {
                foreach (EventHandler handler in this.UpdateStateChanged.GetInvocationList())
                    this.StateChanged -= handler;
            }

            if (this.ViewListChanged != null)
            {
                foreach (EventHandler handler in this.ViewListChanged.GetInvocationList())
                    this.ViewsChanged -= handler;
            }

            this.RelatedHierarchies.StateChanged -= RelatedHierarchy_UpdateStateChanged;
            this.RelatedHierarchies.ItemsChanged -= RelatedHierarchies_CollectionChanged;
            // After this the related hierarchies should not be used again.
            this.RelatedHierarchies.Dispose();
        }

        private void RelatedHierarchy_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        /// <summary>
        /// Import this Overlay Reference from XML
        /// </summary>
        /// <param name="reader">Reader to load from</param>
        /// <param name="NodeName">Name of the current node</param>
        /// <returns>True if the node was handled; otherwise, false.</returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Fields are written directly, so loading from XML raises no events and leaves
            // UpdateRequired unchanged.
            if (reader.IsName(NodeName, "page"))
            {
                // A missing or empty page value reads as 0.
                this.page = reader.Read(NodeName, 0);
            }
            else if (reader.IsName(NodeName, "filename"))
            {
                this.filename = reader.Read(NodeName, string.Empty);
                if (this.filename != null)
                    this.filenameHash = this.filename.GetHashCode();
                else this.filenameHash = 0;
            }
            else if (reader.IsName(NodeName, RelatedHierarchyCollection.ELEMENT_ROOT))
            {
                // The whole hierarchy block is handed to the collection, which reads its own
                // children.
                this.RelatedHierarchies.ReadHierarchy(reader, NodeName);
            }
            else
                return false;
            // Returning false tells the caller the node was not recognised by this reference.
            return true;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Exports the overlay reference to the Xml Writer
        /// </summary>
        /// <param name="writer">Writer to store to</param>
        public void WriteXml(XmlWriter writer)
        {
            // Write start element
            writer.WriteStartElement(RELATED_OVERLAY_WRITE_ELEMENT_ROOT);
            
            // Write page and filename.
            writer.WriteElementString(RELATED_PAGE, this.Page.ToString());
            // The stored filename is written as it stands, relative or not.
            writer.WriteElementString(PATH_ELEMENT_NAME, filename);

            // Write all related view children
            this.RelatedHierarchies.SaveViews(writer);
            
            // Write end element
            writer.WriteEndElement();
        }

        public void MergeItemReferences(Overlay overlay)
        {
            // The list is rebuilt on every call; a null overlay leaves it empty.
            this.ItemReferences.Clear();

            if (overlay == null)
                return;

            foreach (Association association in overlay.Associations)
            {
                foreach (ItemReference newRef in association.References)
                {
                    bool matchFound = false;
                    // Drops duplicates using Matches, keeping the first one seen. For example, two
                    // associations that point at the same item give one entry.
                    foreach (ItemReference oldRef in this.ItemReferences)
                    {
                        if (oldRef.Matches(newRef))
                        {
                            matchFound = true;
                            break;
                        }
                    }

                    // If there wasn't a match in this overlay, add the new ref.
                    if (!matchFound)
                    {
                        ItemReferences.Add(newRef);
                    }
                }
            }
        }

        /// <summary>
        /// This function resolves the item references of each related hierarchy 
        /// contained within this overlay.
        /// </summary>
        /// <param name="workbenchDiagnostic">Workbench diagnostic of the card</param>
        public void DiagnoseRelatedHierarchies(WorkbenchDiagnostic workbenchDiagnostic, int id)
        {
            // Iterate through each related hierarchy
            foreach (RelatedHierarchy relatedHierarchy in RelatedHierarchies)
            {
                // Every hierarchy resolves against the same merged ItemReferences, so
                // MergeItemReferences should run first.
                relatedHierarchy.ResolveReferences(workbenchDiagnostic, ItemReferences);
            }
        }

        internal static int CompareByFilename(OverlayReference ref1, OverlayReference ref2)
        {
            // Culture-sensitive comparison; a null filename sorts before any non-null one.
            return String.Compare(ref1.filename, ref2.filename);
        }

        /// <summary>
        /// This function moves the overlay file into a new folder of the project
        /// and stores the new filename.
        /// </summary>
        /// <param name="RootFileName">Name of the overlay file</param>
        /// <param name="ProjectDirectory">Directory of the project</param>
        /// <param name="NewFolder">Folder, relative to the project, to move the overlay to</param>
        public void ResolveFilename(string RootFileName, string ProjectDirectory, string NewFolder)
        {
            // Make sure the overlay extension is present
            if (Path.GetExtension(RootFileName) != OverlayReference.Extension)
                RootFileName = RootFileName + OverlayReference.Extension;

            // RootFileName is checked as given, so a relative name is looked up from the current
            // directory; if it is not there nothing is moved.
            if (!File.Exists(RootFileName))
                return;

            // This is, the current location of the overlay
            string CurrentOverlayDirectory = Path.Combine(ProjectDirectory, filename);
            // This is the connecting file
            string ConnectingFile = (File.Exists(CurrentOverlayDirectory)) ? CurrentOverlayDirectory : Filename;

            // This is the new name, relative to the project, and its full path
            string NewName = Path.Combine(NewFolder, RootFileName);
            // NewName stays relative to the project and is what gets stored; NewPath is only used
            // for the move.
            string NewPath = Path.Combine(ProjectDirectory, NewName);

            // No need to do anything
            if (String.Equals(ConnectingFile, NewPath))
                return;

            if (File.Exists(ConnectingFile))
            {
                try
                {
                    File.Move(ConnectingFile, NewPath);
                    // Set only after the move succeeds, and through the property, so the hash, the
                    // update flag and ViewsChanged all follow the new name.
                    this.Filename = NewName;
                }
                catch (Exception excep)
                {
                    // Errors are shown to the user and not rethrown; the stored filename then
                    // stays unchanged.
                    MessageBox.Show(excep.Message, OverlayXConnection_SaveFileAs_4, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// This function replaces the stored filename with its translation.
        /// </summary>
        /// <param name="fix">Translates the stored filename.</param>
        public void TransformFilename(FilenameTransformer fix)
        {
            try
            {
                // Set through the property, so the hash, the update flag and ViewsChanged all
                // follow the new name.
                this.Filename = fix(Filename);
            }
            catch (Exception excep)
            {
                // Any failure in the delegate is shown to the user and not rethrown; the stored
                // filename then stays unchanged.
                MessageBox.Show(excep.Message, OverlayXConnection_SaveFileAs_5, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Extension name of the Overlay
        /// </summary>
        public static String Extension = ".xpad";
        #endregion
    }
}
