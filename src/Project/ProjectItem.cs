using System;
using System.Linq;
using EVRALIX.DataConverters.DependencyMatrix;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using System.Xml;
using System.IO;
using EVRALIX.Xml;
using EVRALIX.DataConverters.ATEasyCDN;
using System.Windows.Forms;
using EVRALIX.DataConverters.DASH;
using EVRALIX.DataConverters.MSWordReports;
using EVRALIX.DataConverters.RALNERELDiagSheet;
using EVRALIX.Controls;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.References;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Configuration;

namespace EVRALIX.Project
{
    /// <summary>
    /// This class represents the basic object of the Workbench data structure
    /// </summary>
    public sealed partial class ProjectItem : IDSISerializer, IXmlReader, IComparable<ProjectItem>
    {
        #region Events
        /// <summary>
        /// Fires when the update state of this object changes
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
        /// Fires when the thumbnail image of this object changes
        /// </summary>
        public event EventHandler ThumbnailChanged;
        private void OnThumbnailImageChanged(EventArgs e)
        {
            if (ThumbnailChanged != null)
            {
                ThumbnailChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the status of the ThumbnailImage visibility changes
        /// </summary>
        public event EventHandler DisplayThumbnailModeChanged;
         private void OnDisplayThumbnailChanged(EventArgs e)
        {
            if (DisplayThumbnailModeChanged != null)
            {
                DisplayThumbnailModeChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the name of this object changes
        /// </summary>
        public event EventHandler ItemNameChanged;
        private void OnNameChanged(EventArgs e)
        {
            if (ItemNameChanged != null)
            {
                ItemNameChanged(this, e);
            }
        }

        /// <summary>
        /// Fires when the diagnostic file on this object changes
        /// </summary>
        public event EventHandler DiagnosticPathChanged;
        private void OnDiagnosticFileChanged(EventArgs e)
        {
            if (DiagnosticPathChanged != null)
            {
                DiagnosticPathChanged(this, e);
            }
        }
        #endregion

        #region Member variables
        private int projectItem_ID;
        private string name;
        private string subDirectory;
        private string description;
        private DiagMLVersion version;
        private string thumbnailImage;
        private bool displayThumbnail;
        private bool useTopAsThumbnail;
        private string diagnosticFile;
        private int parent_ID;
        private string category;
        private string testResultsFile;
        private bool promptForResultsFile;
        private ATEasyCDNConverter _aTEasyCDNConverter;
        private DependencyMatrixConverterCollection _dependencyMatrixes;
        private TRDDefinitionCollection _trdDefinitions;
        private DASHConverter _dashConverter;
        private RALNERELDiagnosticSpreadsheetOptions _RALNERELDiagSheetOptions;
        private int sortPosition;
        private int level;
        private bool overwriteAll;
        private bool updateRequired;
        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the project ID
        /// </summary>
        public int ProjectItem_ID 
        {
            get { return projectItem_ID; }
            set 
            {
                if (projectItem_ID != value)
                {
                    projectItem_ID = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets the name of the item
        /// </summary>
        public string Name 
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    UpdateRequired = true;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets/sets the directory relative to the root path
        /// </summary>
        public string SubDirectory 
        {
            get { return subDirectory; }
            set
            {
                if (subDirectory != value)
                {
                    subDirectory = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Checks whether the item's full path actually exists
        /// </summary>
        /// <returns>Whether or not the item actually exists, if not gives user an option to create it</returns>
        public bool ConfirmDiagnosticFile()
        {
            //get full path
            string fullDir = Path.Combine(RootPath, FullPath);

            // Returns false only if the folder is missing and the user cancels. Choosing OK
            // creates the folder.
            if (Directory.Exists(fullDir) == false)
            {                
                //prompt with option to create folder now.
                DialogResult result = MessageBox.Show(FORMAT_ITEM_DIR_NOT_EXISTS + name,
                                        CAP_ITEM_DIR_NOT_EXISTS, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.OK)
                {
                    Directory.CreateDirectory(fullDir);
                }
                else
                {
                    //they chose cancel; we still can't open this item.
                    return false;
                }
            }

            //we have a dir, all good.
            return true;
        }

        /// <summary>
        /// Gets/sets the beginning description of the item
        /// </summary>
        public string Description 
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets the diagml version 
        /// </summary>
        public DiagMLVersion Version
        {
            get { return version; }
            set 
            {
                if (version != value)
                {
                    // The handler is moved from the old version to the new one so that a replaced
                    // version no longer marks this item.
                    if (version != null)
                    {
                        version.StateChanged -= new EventHandler(version_UpdateStateChanged);
                    }
                    version = value;
                    UpdateRequired = true;

                    if (version != null)
                    {
                        version.StateChanged += new EventHandler(version_UpdateStateChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the image of the item
        /// </summary>
        public string ThumbnailImage 
        {
            get { return thumbnailImage; }
            set
            {
                thumbnailImage = value;
                UpdateRequired = true;
                OnThumbnailImageChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets/sets whether or not thumbnail should be displayed in the tree
        /// </summary>
        public bool DisplayThumbnail
        {
            get { return displayThumbnail; }
            set
            {
                if (displayThumbnail != value)
                {
                    displayThumbnail = value;
                    UpdateRequired = true;
                    OnDisplayThumbnailChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets/sets whether the entire top view image of the diagnostic is used for the thumbnail
        /// </summary>
        public bool UseTopAsThumbnail
        {
            get { return useTopAsThumbnail; }
            set
            {
                if (useTopAsThumbnail != value)
                {
                    useTopAsThumbnail = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets the diagnostic associated with this item
        /// </summary>
        public string DiagnosticFile 
        {
            get { return diagnosticFile; }
            set
            {
                if (diagnosticFile != value)
                {
                    diagnosticFile = value;
                    UpdateRequired = true;
                    OnDiagnosticFileChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets/sets the ID of the parent item
        /// </summary>
        public int Parent_ID 
        {
            get { return parent_ID; }
            set
            {
                if (parent_ID != value)
                {
                    parent_ID = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets the category associated with this item
        /// </summary>
        public string Category 
        {
            get { return category; }
            set
            {
                if (category != value)
                {
                    category = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets the test results file name
        /// </summary>
        public string TestResultsFile 
        {
            get { return testResultsFile; }
            set
            {
                if (testResultsFile != value)
                {
                    testResultsFile = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets whether or not user should be prompted for test results when loading diagnostic
        /// </summary>
        public bool PromptForResultsFile 
        {
            get { return promptForResultsFile; }
            set
            {
                if (promptForResultsFile != value)
                {
                    promptForResultsFile = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets the currently associated AT Easy CDN file
        /// </summary>
        public ATEasyCDNConverter ATEasyCDNConverter 
        {
            get { return _aTEasyCDNConverter;}
        }

        /// <summary>
        /// Gets the currently associated DASH root cause
        /// </summary>
        public DASHConverter DASHConverter
        {
            get { return _dashConverter; }
        }

        /// <summary>
        /// Gets the currently associated dependency matrix
        /// </summary>
        public DependencyMatrixConverterCollection DependencyMatrices 
        {
            get { return _dependencyMatrixes; }
        }

        /// <summary>
        /// Gets the currently associated TRD Defs
        /// </summary>
        public TRDDefinitionCollection TRDDefinitions
        {
            get { return _trdDefinitions; }
        }

        /// <summary>
        /// Gets associated RALNEREL Diag Sheet Options for this diagnostic folder.
        /// </summary>
        public RALNERELDiagnosticSpreadsheetOptions RALNERELDiagSheetOptions
        {
            get { return _RALNERELDiagSheetOptions;}
        }

        /// <summary>
        /// Gets/sets the position to be used when sorting this item
        /// </summary>
        public int SortPosition 
        {
            get { return sortPosition; }
            set
            {
                if (sortPosition != value)
                {
                    sortPosition = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The level of this item in the tree (based 0)
        /// </summary>
        public int Level 
        {
            get { return level; }
        }

        /// <summary>
        /// Gets the parent of this item
        /// </summary>
        public ProjectItem Parent
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets the parent for this object (only used during initial import and cut operations)
        /// </summary>
        /// <param name="item">The new parent for this object</param>
        /// <param name="force">Whether the item is marked as needing an update</param>
        public void SetParent(ProjectItem item,bool force)
        {
            // Parent_ID follows the new parent, or becomes 0 for the root. Level is not
            // recalculated here.
            Parent = item;
            if (item == null)
            {
                parent_ID = 0;
            }
            else
            {
                parent_ID = Parent.ProjectItem_ID;
            }

            if (force)
            {
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Gets the parent project object of this item
        /// </summary>
        public DiagnosticProject ParentProject { get; set; }

        /// <summary>
        /// Gets the sub items associated with this item
        /// </summary>
        public ProjectItemCollection SubItems { get; private set; }

        /// <summary>
        /// Gets/sets whether it is necessary to update the saved version of this object
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clears the update state of this item for using when a save is performed successfully
        /// </summary>
        public void MarkForUpdate()
        {
            // The field is cleared directly so that no StateChanged event fires during a save. A
            // version is required here.
            updateRequired = false;
            version.MarkRequiresUpdate();
        }

        /// <summary>
        /// Gets the root path
        /// </summary>
        public string RootPath
        {
            get
            {
                // ParentProject must be set, otherwise this throws a NullReferenceException.
                return ParentProject.RootPath;
            }
        }
        /// <summary>
        /// Gets the full directory of this object related to the root path
        /// </summary>
        public string FullPath
        {
            get
            {
                // Parent subdirectories are prepended walking upward, so "B" under "A" gives
                // "A\B". The path stays relative to RootPath.
                string path = subDirectory;
                ProjectItem current = Parent;
                while (current != null)
                {
                    path = Path.Combine(current.SubDirectory, path);
                    current = current.Parent;
                }
                return path;
            }
        }

        /// <summary>
        /// Gets the path of the directory containing the item
        /// </summary>
        public string FullParentPath
        {
            get
            {
                string path = "";
                ProjectItem current = Parent;
                while (current != null)
                {
                    path = Path.Combine(current.SubDirectory, path);
                    current = current.Parent;
                }
                return path;
            }
        }

        /// <summary>
        /// Gets the full physical path to item
        /// </summary>
        public string FullSubdirectoryPath
        {
            get
            {
                // This uses only this item's own subdirectory. Parent directories are not
                // included.
                return Path.Combine(RootPath, subDirectory);
            }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Gets the path of a file relative to the parent project
        /// </summary>
        /// <param name="filename">The original filename</param>
        /// <returns>the filename relative to the parent project</returns>
        public string ResolveProjectPath(string filename)
        {
            return ParentProject.GetRelativePath(filename);
        }

        /// <summary>
        /// Handles the case where the version object changes state
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Empty Event Data</param>
        private void version_UpdateStateChanged(object sender, EventArgs e)
        {
            // Only a change that turns the version's update flag on is passed up to the item. A
            // change that clears it is ignored.
            if (version.UpdateRequired)
            {
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Overrides the assigment of the diagnostic file if there is a more valid path to look for
        /// </summary>
        /// <param name="filename">The unvalidated diagnostic file</param>
        /// <returns>The fully qualified diagnostic filename if it exists under the root path, otherwise the original filename</returns>
        public string ResolveRelativePath(string filename)
        {
            string combinedFile = Path.Combine(RootPath, filename);
            // The rooted path is returned only if a file actually exists there. Otherwise the
            // input is returned unchanged.
            if (File.Exists(combinedFile))
            {
                return combinedFile;
            }
            return filename;
        } 
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor for project items
        /// </summary>
        public ProjectItem()
        {
            InitializeItem();
        }

        /// <summary>
        /// Initializes all of the variables associated with the item
        /// </summary>
        public void InitializeItem()
        {
            projectItem_ID = 0;
            // A sort position of -1 means none has been assigned yet. Fields are set directly, so
            // a new item is not marked for update.
            sortPosition = -1;
            promptForResultsFile = false;
            name = String.Empty;
            subDirectory = String.Empty;
            description = String.Empty;
            version = null;
            thumbnailImage = String.Empty;
            displayThumbnail = true;
            diagnosticFile = String.Empty;
            parent_ID = 0;
            category = String.Empty;
            testResultsFile = String.Empty;
            updateRequired = false;
            SubItems = new ProjectItemCollection();
            _dependencyMatrixes = new DependencyMatrixConverterCollection();
            _trdDefinitions = new TRDDefinitionCollection();
            _aTEasyCDNConverter = new ATEasyCDNConverter();
            _dashConverter = new DASHConverter();
            _RALNERELDiagSheetOptions = new RALNERELDiagnosticSpreadsheetOptions();
            level = 0;
            Parent = null;

            //Subscribe to events

            SubItems.ItemsChanged += new EventHandler(SubItems_CollectionChanged);
            // Both membership changes and state changes in any child collection or converter mark
            // this item for update.
            SubItems.StateChanged += new EventHandler(SubItems_CollectionChanged);
            _dependencyMatrixes.StateChanged += new EventHandler(SubItems_CollectionChanged);
            _trdDefinitions.StateChanged += new EventHandler(SubItems_CollectionChanged);
            _aTEasyCDNConverter.StateChanged += new EventHandler(SubItems_CollectionChanged);
            _dashConverter.StateChanged += new EventHandler(SubItems_CollectionChanged);
            _RALNERELDiagSheetOptions.StateChanged += new EventHandler(SubItems_CollectionChanged);

            ParentProject = null;
        }

        /// <summary>
        /// Handles the case where a collection changes.  This effectively prevents
        /// changes to sub items of the item from going unnoticed
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Empty event data</param>
        private void SubItems_CollectionChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Creates a new project item using the specified options
        /// </summary>
        /// <param name="projID">The ID of the new item</param>
        /// <param name="projName">Display name of the new item</param>
        /// <param name="projParent">Parent of the new item</param>
        /// <param name="projDiag">Parent project of the new item, should only be used to for root items</param>
        /// <returns>A new project item with the specified properties</returns>
        public static ProjectItem Create(int projID, string projName, ProjectItem projParent, DiagnosticProject projDiag)
        {
            ProjectItem item = new ProjectItem();
            item.name = projName;
            item.projectItem_ID = projID;
            // Level is only recalculated when there is a parent. Root items stay at level 0.
            if (projParent != null)
            {
                item.parent_ID = projParent.projectItem_ID;
                item.Parent = projParent;
                item.UpdateLevel();
            }
            // Fields are set directly, so the new item starts with UpdateRequired false and no
            // version subscription.
            item.version = new DiagMLVersion();
            item.version.Date = DateTime.Now;
            item.ParentProject = projDiag;

            return item;
        }

        /// <summary>
        /// Creates a copy of this item with a new ID and parent
        /// </summary>
        /// <param name="newID">The ID of the copy</param>
        /// <param name="newParent">The parent of the copy</param>
        /// <returns>The copied item</returns>
        public ProjectItem Clone(int newID, ProjectItem newParent)
        {
            ProjectItem item = new ProjectItem();
            item.projectItem_ID = newID;
            item.name = name;
            item.description = description;
            // The version object is shared with the source rather than copied, and the clone does
            // not subscribe to its StateChanged event. The subdirectory, sort position and level
            // are not copied.
            item.version = version;
            item.thumbnailImage = thumbnailImage;
            item.displayThumbnail = displayThumbnail;
            item.diagnosticFile = diagnosticFile;
            item.category = category;
            item.testResultsFile = testResultsFile;
            item.promptForResultsFile = promptForResultsFile;
            item.Parent = newParent;
            if (newParent != null)
            {
                item.parent_ID = newParent.projectItem_ID;
            }
            item.ATEasyCDNConverter.CopyFrom(_aTEasyCDNConverter);
            item.DependencyMatrices.CopyFrom(_dependencyMatrixes);
            item.TRDDefinitions.ReplaceWith(_trdDefinitions);
            item.DASHConverter.CopyFrom(_dashConverter);
            item.RALNERELDiagSheetOptions.CopyFrom(_RALNERELDiagSheetOptions);
            return item;
        }

        /// <summary>
        /// Recalculates the level of this item from its parents
        /// </summary>
        public void UpdateLevel()
        {
            level = 0;
            ProjectItem current = Parent;
            // MAX_LEVEL caps the walk, so the loop ends even if the parent chain forms a cycle.
            // Level is counted from 0 at the root, so a grandchild is 2.
            while (current != null && level < MAX_LEVEL)
            {
                level = level + 1;
                current = current.Parent;
            }
        }
        #endregion

        #region Destructors
        /// <summary>
        /// Releases resources used by this object, including resources used by sub items
        /// </summary>
        public void Dispose()
        {
            DisposeResources(true);
            GC.SuppressFinalize(this);
        }

        private bool _isDisposed;

        /// <summary>
        /// Gets whether this instance has been disposed
        /// </summary>
        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <summary>
        /// Releases the handlers and resources held by this object.
        /// </summary>
        /// <param name="disposing"></param>
        public void DisposeResources(bool disposing)
        {
            // Each handler is removed from every event and from every child, so nothing keeps
            // calling into a disposed item. A second call does nothing.
            if (disposing && !_isDisposed)
            {
                if (StateChanged != null)
                {
                    Delegate[] dels = StateChanged.GetInvocationList();
                    for (int i = 0; i < dels.Length; i++)
                    {
                        StateChanged -= (EventHandler)dels[i];
                    }
                }
                if (ThumbnailChanged != null)
                {
                    Delegate[] dels = ThumbnailChanged.GetInvocationList();
                    for (int i = 0; i < dels.Length; i++)
                    {
                        ThumbnailChanged -= (EventHandler)dels[i];
                    }
                }
                if (DisplayThumbnailModeChanged != null)
                {
                    Delegate[] dels = DisplayThumbnailModeChanged.GetInvocationList();
                    for (int i = 0; i < dels.Length; i++)
                    {
                        DisplayThumbnailModeChanged -= (EventHandler)dels[i];
                    }
                }
                if (ItemNameChanged != null)
                {
                    Delegate[] dels = ItemNameChanged.GetInvocationList();
                    for (int i = 0; i < dels.Length; i++)
                    {
                        ItemNameChanged -= (EventHandler)dels[i];
                    }
                }
                if (DiagnosticPathChanged != null)
                {
                    Delegate[] dels = DiagnosticPathChanged.GetInvocationList();
                    for (int i = 0; i < dels.Length; i++)
                    {
                        DiagnosticPathChanged -= (EventHandler)dels[i];
                    }
                }
                if (version != null)
                {
                    version.Dispose();
                }
                if (_aTEasyCDNConverter != null)
                {
                    _aTEasyCDNConverter.StateChanged -= new EventHandler(SubItems_CollectionChanged);
                    _aTEasyCDNConverter.ResetState();
                }
                if (_dependencyMatrixes != null)
                {
                    _dependencyMatrixes.StateChanged -= new EventHandler(SubItems_CollectionChanged);
                    _dependencyMatrixes.Dispose();
                }
                if (_trdDefinitions != null)
                {
                    _trdDefinitions.StateChanged -= new EventHandler(SubItems_CollectionChanged);
                    _trdDefinitions.Reset();
                }
                if(_dashConverter != null)
                {
                    _dashConverter.StateChanged -= new EventHandler(SubItems_CollectionChanged);
                    _dashConverter.Dispose();
                }
                if (_RALNERELDiagSheetOptions != null)
                {
                    _RALNERELDiagSheetOptions.StateChanged -= new EventHandler(SubItems_CollectionChanged);
                    _RALNERELDiagSheetOptions.Dispose();
                }

                Parent = null;
                ParentProject = null;
                SubItems.Dispose();

                _isDisposed = true;
            }
        }


        /// <summary>
        /// Returns the name of this item
        /// </summary>
        public override string ToString()
        {
            return name;
        }
        #endregion

        #region IXmlReader

        private static readonly short FILEVER = 5;

        /// <summary>
        /// Each known node name fills one field. Returning false tells the caller the node was not
        /// handled by this item.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (String.Equals(NodeName, NODE_PROJECT_ID))
                this.projectItem_ID = reader.ReadInt32(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_NAME))
                this.name = reader.ReadString(NodeName);
            else if (String.Equals(NodeName, NODE_SUBDIR))
                this.subDirectory = reader.ReadString(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_DESCRIPTION))
                this.description = reader.ReadMemo(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_VERSION))
            {
                this.version = reader.ReadClassData<DiagMLVersion>(NodeName);
                // Subscribing here lets changes to the version mark this item for update. The
                // setter is bypassed, so no old handler is removed.
                this.version.StateChanged += new EventHandler(version_UpdateStateChanged);
            }
            else if (String.Equals(NodeName, NODE_ITEM_THUMBNAIL))
                this.thumbnailImage = reader.ReadString(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_DISPLAYTHUMBNAIL))
                this.displayThumbnail = reader.ReadBoolean(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_DIAGNOSTICFILE))
                this.diagnosticFile = reader.ReadString(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_PARENTID))
                this.parent_ID = reader.ReadInt32(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_CATEGORY))
                this.category = reader.ReadString(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_TESTRESULTSFILE))
                this.testResultsFile = reader.ReadString(NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_PROMPTFORRESULTSFILE))
                this.promptForResultsFile = reader.ReadBoolean(NodeName);
            else if (String.Equals(NodeName, ATEasyCDNConverter.ClassName))
                reader.ReadObjectData<ATEasyCDNConverter>(ATEasyCDNConverter, NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_DIAGMATRIX))
                reader.ReadObjectData<DependencyMatrixConverterCollection>(DependencyMatrices, NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_TRDDEFINITIONS))
                reader.ReadObjectData<TRDDefinitionCollection>(TRDDefinitions, NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_DASH))
                reader.ReadObjectData<DASHConverter>(_dashConverter, NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_BAEDIAGSHEET))
                reader.ReadObjectData<RALNERELDiagnosticSpreadsheetOptions>(_RALNERELDiagSheetOptions, NodeName);
            else if (String.Equals(NodeName, NODE_ITEM_SORTPOSITION))
                this.sortPosition = reader.ReadInt32(NodeName);
            else
                return false;
            return true;
        }

        /// <summary>
        /// Writes the xml data for this item
        /// </summary>
        /// <param name="writer">The xml writer</param>
        /// <param name="excludeConverters">whether the data converter settings are left out</param>
        public void WriteXml(XmlWriter writer, bool excludeConverters)
        {
            // The node order here is the order Import expects to see. Description and thumbnail
            // are left out when empty, so on load they keep their empty defaults.
            DSIXMLWriter.EVRALIXStartWriteEndNode(writer, NODE_ITEM_OBJECT);
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_PROJECTID, DSIXMLWriter.EVRALIXConvertInt32(ref projectItem_ID));
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_NAME, name);
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_SUBDIR, subDirectory);
                if (Description.Length > 0)
                {
                    DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_DESCRIPTION, description);
                }
                if (version != null)
                {
                    // The version is written together with this item's pending-update state.
                    version.WriteXml(writer, NODE_ITEM_VERSION, updateRequired);
                }
                if (ThumbnailImage.Length > 0)
                {
                    DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_THUMBNAIL, thumbnailImage);
                }
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_DISPLAYTHUMBNAIL, DSIXMLWriter.EVRALIXConvertBoolean(ref displayThumbnail));

                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_DIAGNOSTICFILE, diagnosticFile);
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_PARENTID, DSIXMLWriter.EVRALIXConvertInt32(ref parent_ID));
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_CATEGORY, category);
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_TESTRESULTSFILE, testResultsFile);
                DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_PROMPTFORRESULTSFILE, DSIXMLWriter.EVRALIXConvertBoolean(ref promptForResultsFile));

            //only write out the converter data when requested
            if (!excludeConverters)
            {
                ATEasyCDNConverter.WriteXml(writer);
            }
            if (!excludeConverters)
            {
                DependencyMatrices.WriteXml(writer);
            }
            if (!excludeConverters)
            {
                TRDDefinitions.WriteXml(writer);
            }
            if (!excludeConverters)
            {
                _dashConverter.Write(writer);
            }
            if (!excludeConverters)
            {
                _RALNERELDiagSheetOptions.SaveToXml(writer);
            }
            DSIXMLWriter.EVRALIXWriteNode(writer, NODE_ITEM_SORTPOSITION, DSIXMLWriter.EVRALIXConvertInt32(ref sortPosition));
            DSIXMLWriter.EVRALIXEndNode(writer);
        }
        #endregion IXmlReader

        #region IDSISerializer

        /// <summary>
        /// Reads this object from a project reader stream
        /// </summary>
        /// <param name="reader">Workbench reader instance</param>
        public void Read(ProjectReader reader)
        {
            //What version of stream writer was this written to
            reader.ReadShort();

            projectItem_ID = reader.ReadInt32();
            name = reader.ReadString();
            subDirectory = reader.ReadString();
            description = reader.ReadString();
            // The version loaded here does not get a StateChanged subscription, unlike the Version
            // setter and the XML import.
            version = reader.ReadObject<DiagMLVersion>();
            thumbnailImage = reader.ReadString();
            displayThumbnail = reader.ReadBoolean();
            useTopAsThumbnail = reader.ReadBoolean();
            diagnosticFile = reader.ReadString();
            parent_ID = reader.ReadInt32();
            testResultsFile = reader.ReadString();
            promptForResultsFile = reader.ReadBoolean();
            sortPosition = reader.ReadInt32();
        }

        /// <summary>
        /// Writes this object to a project writer stream
        /// </summary>
        /// <param name="writer">Workbench writer instance</param>
        public int Write(ProjectWriter writer)
        {
            // The update flag is written ahead of FILEVER. Read starts at the version short, so
            // this leading value has to be consumed by the caller's reader or elsewhere, not by
            // Read.
            writer.Write((Object)updateRequired);

            int length = 0;

            // The field order here must match Read exactly. Category is not written in binary
            // form, and Read does not read it either.
            writer.Write(FILEVER);
            writer.Write(projectItem_ID);
            length += writer.Write(name);
            length += writer.Write(subDirectory);
            length += writer.Write(description);
            // Version must not be null here. Items built by Create or loaded through Read have
            // one, but a default-constructed item does not.
            length += version.Write(writer);
            length += writer.Write(thumbnailImage);
            writer.Write(displayThumbnail);
            writer.Write(useTopAsThumbnail);
            length += writer.Write(diagnosticFile);
            writer.Write(parent_ID);
            length += writer.Write(testResultsFile);
            writer.Write(promptForResultsFile);
            writer.Write(sortPosition);

            //sizeof(int) plus total length in string bytes plus one byte for string length
            return length + 4;
        }
        #endregion IDSISerializer

        #region Comparison

        /// <summary>
        /// Compares two items
        /// </summary>
        /// <param name="other">The second item</param>
        /// <returns>An integer greater than 0 if this item sorts after the second item,
        /// 0 if equal, less than 0 if before</returns>
        public int CompareTo(ProjectItem other)
        {
            // Items are ordered by parent ID first and then by sort position, so siblings stay
            // grouped together. Equal values on both give 0.
            int comp = parent_ID.CompareTo(other.parent_ID);
            if (comp == 0)
            {
                comp = sortPosition.CompareTo(other.sortPosition);
            }
                return comp;
        }
        #endregion Comparison

        #region Tree operations

        /// <summary>
        /// Removes this item from its parent item or from the project root
        /// </summary>
        public void RemoveFromParent()
        {
            if (Parent != null)
            {
                // Detaching from the parent resets parent_ID to 0. Removal from the project root
                // leaves the IDs as they are.
                Parent.SubItems.RemoveItem(this);
                SetParent(null, true);
            }
            else
            {
                if (ParentProject != null)
                {
                    ParentProject.ProjectItems.RemoveItem(this);
                }
            }
        }

        /// <summary>
        /// Updates the parent for this item
        /// </summary>
        public void MoveTo(ProjectItem newParent)
        {
            //remove from the current parent sub items
            RemoveFromParent();

            //re-add to the new parent sub items
            if (newParent != null)
            {
                newParent.SubItems.AddItem(this);
            }
            else
            {
                if (ParentProject != null)
                {
                    ParentProject.ProjectItems.AddItem(this);
                }
            }

            //reset the actual parent and id values
            SetParent(newParent, true);
        }

        /// <summary>
        /// Updates the parent for this item, placing it in the position slot
        /// </summary>
        ///<param name="newParent">The new parent item</param>
        /// <param name="position">The position to move it to</param>
        public void MoveToPosition(ProjectItem newParent, int position)
        {
            //remove from the current parent sub items
            RemoveFromParent();

            //re-add to the new parent sub items
            if (newParent != null)
            {
                // The item is placed through SetItem at the given position, not appended to the
                // end of the list.
                newParent.SubItems.SetItem(position, this);
            }
            else
            {
                if (ParentProject != null)
                {
                    ParentProject.ProjectItems.SetItem(position, this);
                }
            }

            //reset the actual parent and id values
            SetParent(newParent, true);
        }

        /// <summary>
        /// Replaces text in the paths of this item and its sub items
        /// </summary>
        /// <param name="oldValue">The text to replace</param>
        /// <param name="newValue">The replacement text</param>
        public void ReplaceInPaths(string oldValue, string newValue)
        {
            // This is a plain substring replace, not a path-aware one. Subitems are updated
            // through RenameItems, and no update flag is raised.
            thumbnailImage = thumbnailImage.Replace(oldValue, newValue);
            testResultsFile = testResultsFile.Replace(oldValue, newValue);
            subDirectory = subDirectory.Replace(oldValue, newValue);
            diagnosticFile = diagnosticFile.Replace(oldValue, newValue);
            SubItems.RenameItems(oldValue, newValue);
        }

        /// <summary>
        /// Creates a new diagnostic for this item from a design
        /// </summary>
        /// <param name="design">The design of the new diagnostic</param>
        /// <param name="publishLocation">The publish location relative to the root path</param>
        /// <param name="newSubDirectory">The directory of this item relative to the root path</param>
        /// <returns>The new diagnostic, or null if there is no design</returns>
        public WorkbenchDiagnostic CreateWorkbenchDiagnostic(ProjectData design, string publishLocation, string newSubDirectory)
        {
            if (design == null)
            {
                return null;
            }

            // The field is set directly, so no update flag is raised here. The later
            // DiagnosticFile and ThumbnailImage assignments mark the item for update.
            subDirectory = newSubDirectory;
            string fullDirectory = Path.Combine(RootPath, newSubDirectory);
            if (!Directory.Exists(fullDirectory))
            {
                Directory.CreateDirectory(fullDirectory);
            }

            WorkbenchDiagnostic diagnostic = new WorkbenchDiagnostic(true);
            diagnostic.Guid = Guid.NewGuid();
            diagnostic.Name = Name;
            diagnostic.RootPath = RootPath;
            diagnostic.Design = design;
            diagnostic.ParentItem = this;
            // The design file name is taken from the design's current file name with its extension
            // replaced, and it is placed under this item's directory.
            diagnostic.DesignFile = Path.Combine(subDirectory, ResolveProjectPath(Path.GetFileNameWithoutExtension(diagnostic.Design.Filename) + DESIGN_FILE_EXTENSION));
            string designFilename = Path.Combine(RootPath, diagnostic.DesignFile);

            // The design's file name is assigned before ResetWebOptionsAndSetFilename. If that
            // call throws, the error is only shown to the user and the diagnostic is still built
            // and saved.
            design.Filename = designFilename;
            try
            {
                design.ResetWebOptionsAndSetFilename(designFilename, false, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CAP_CREATE_DIAGNOSTIC_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            diagnostic.WebPublishOptions.PublishLoc = Path.Combine(RootPath, publishLocation);
            diagnostic.WebPublishOptions.ProjectName = design.ProjectName;
            string baseName = Path.GetFileNameWithoutExtension(diagnostic.DesignFile);
            diagnostic.WebPublishOptions.HtmlFilename = baseName;
            diagnostic.WebPublishOptions.DataFilename = baseName;

            // The diagnostic file shares its base name with the design file but uses the
            // diagnostic extension, in the same directory.
            string diagnosticFilename = Path.Combine(RootPath, Path.Combine(subDirectory, Path.GetFileNameWithoutExtension(diagnostic.DesignFile) + DIAGNOSTIC_FILE_EXTENSION));
            diagnostic.Filename = diagnosticFilename;
            // The item stores the diagnostic path relative to the project, while the diagnostic
            // object keeps the absolute path.
            DiagnosticFile = ResolveProjectPath(diagnosticFilename);
            diagnostic.GenerateThumbnail();
            ThumbnailImage = diagnostic.Thumbnail_Image;

            // A secondary-procedures results reference is added only when the design's first
            // strategy has secondary procedures.
            if (design.FirstStrategy != null && design.FirstStrategy.SecondaryProcedures.Count > 0)
            {
                ProcedureEntryReference reference = new ProcedureEntryReference();
                reference.Name = SECONDARY_PROCEDURES_REFERENCE_NAME;
                diagnostic.TestResultsConfiguration.TestResultsReferences.Add(reference);
            }

            diagnostic.Startup.Mode = OperatingMode.Troubleshoot;

            PanelType panelType = PanelType.Procedures;
            diagnostic.DefaultViews.Add(new PanelLayout(panelType.ToString(), 0, 0, DefaultViewType.Docked, panelType, 0, DockLocation.Right, true, DEFAULT_PANEL_SIZE, true, false));
            panelType = PanelType.TestResults;
            diagnostic.DefaultViews.Add(new PanelLayout(panelType.ToString(), 0, 0, DefaultViewType.Docked, panelType, 0, DockLocation.Bottom, true, DEFAULT_PANEL_SIZE, true, false));

            // The diagnostic is written to disk before it is returned.
            diagnostic.SaveAs(diagnosticFilename, false, true);
            return diagnostic;
        }

        /// <summary>
        /// Changes the relative directory for all associated files
        /// </summary>
        /// <param name="subDirectory">The new directory of this item relative to the root path</param>
        /// <param name="diagnostic">The diagnostic whose files are moved</param>
        public void RelocateFiles(string subDirectory, WorkbenchDiagnostic diagnostic)
        {
            if (diagnostic == null)
            {
                return;
            }

            // Nothing is done when the directory is unchanged, so a same-path move never prompts
            // or touches any files.
            if (String.Equals(SubDirectory, subDirectory))
            {
                return;
            }

            // CreateDirectory does nothing if the folder already exists, so this is fine to call
            // on every relocation.
            Directory.CreateDirectory(Path.Combine(RootPath, subDirectory));

            // Reset the overwrite-all choice so an "All" answer from an earlier relocation does
            // not carry over to this one.
            overwriteAll = false;
            // Every file must be moved while SubDirectory still holds the old directory, because
            // MoveRelativeFileAsNeeded picks files by that old prefix. SubDirectory is only
            // updated afterwards, further down.
            DiagnosticFile = MoveRelativeFileAsNeeded(DiagnosticFile, subDirectory, RootPath);
            diagnostic.Filename = Path.Combine(RootPath, DiagnosticFile);
            diagnostic.DesignFile = MoveRelativeFileAsNeeded(diagnostic.DesignFile, subDirectory, RootPath);
            // The moved thumbnail path is written straight to the field, so this step raises no
            // ThumbnailChanged event.
            thumbnailImage = diagnostic.Thumbnail_Image = MoveRelativeFileAsNeeded(diagnostic.Thumbnail_Image, subDirectory, RootPath);

            foreach (ProjectView projectView in diagnostic.Views)
            {
                projectView.ViewFilename = MoveRelativeFileAsNeeded(projectView.ViewFilename, subDirectory, RootPath);
                foreach (OverlayReference overlay in projectView.OverlayReferenceList)
                {
                    overlay.Filename = MoveRelativeFileAsNeeded(overlay.Filename, subDirectory, RootPath);
                }
            }

            //Links need not apply
            foreach (ObjectReference reference in diagnostic.References)
            {
                //only move it if reference is actually stored.  might only be a link.
                if (reference.IsLink == false)
                {
                    // Link references are left alone because they point at files outside this item
                    // rather than stored copies.
                    reference.Filename = MoveRelativeFileAsNeeded(reference.Filename, subDirectory, RootPath);
                }
            }

            // Assigning through the property marks the item for update. The diagnostic is then
            // saved so it holds the new file paths.
            SubDirectory = subDirectory;
            diagnostic.Save(true, false);
        }


        /// <summary>
        /// Moves a file that lies in this item's directory into a new directory
        /// </summary>
        /// <param name="filename">The file relative to the root path</param>
        /// <param name="newDirectory">The new directory relative to the root path</param>
        /// <param name="rootPath">The root path</param>
        /// <returns>The new filename relative to the root path, or the original filename if it was not moved</returns>
        private string MoveRelativeFileAsNeeded(string filename, string newDirectory, string rootPath)
        {        
            //only files in this item's directory are moved
            if (!Path.Combine(rootPath, filename).StartsWith(Path.Combine(rootPath, subDirectory)))
            {
                // Only files under this item's current directory are moved; anything elsewhere
                // under the root keeps its path. The test is a plain string prefix, so with a
                // subDirectory of "A" a file in "AB\x.png" also counts as inside.
                return filename;
            }

            //fully qualfified filename for the file we're dealing with
            string oldAbsolute = Path.Combine(rootPath, filename);

            //fully qualified filename for the new file we want to save this file
            string newAbsolutePathname = Path.Combine(Path.Combine(rootPath, newDirectory), Path.GetFileName(filename));

            //the new filename, relative to the rootpath
            string newRelative = newAbsolutePathname.Substring(rootPath.Length).TrimStart(new char[] { Path.DirectorySeparatorChar });

            // When the source file is absent, nothing is moved, but the relocated relative path is
            // still returned, so the caller's reference points at the new directory anyway.
            if (File.Exists(oldAbsolute))
            {
                //Don't overwrite an existing file.
                //Prompt the user for it.
                //Only do this if we're not already doing it for all items, since this could easily loop through multiple views and references
                bool skipCopy = false;
                // A destination that already exists is replaced only after the user agrees. Once
                // "All" has been chosen, overwriteAll stops further prompts for the rest of this
                // relocation.
                if (File.Exists(newAbsolutePathname))
                {
                    if (overwriteAll == false)
                    {
                        OverwritePrompt prompt = new OverwritePrompt(newAbsolutePathname);
                        prompt.ShowDialog();
                        if (prompt.Result == OverwritePrompt.Overwrite.Skip)
                        {
                            skipCopy = true;
                        }
                        else if (prompt.Result == OverwritePrompt.Overwrite.All)
                        {
                            overwriteAll = true;
                        }
                    }

                    // File.Move will not replace an existing file, so the destination has to be
                    // deleted before an overwrite.
                    if (skipCopy == false)
                    {
                        //need to delete destination first or we can't overwrite
                        File.Delete(newAbsolutePathname);
                    }
                }

                // After a skip the original stays where it was, yet the returned path still names
                // the new location.
                if (skipCopy == false)
                {
                    File.Move(oldAbsolute, newAbsolutePathname);
                }
            }

            //move the companion file along with it
            oldAbsolute = oldAbsolute + COMPANION_FILE_SUFFIX;
            // The companion file is moved whenever it exists. It is never prompted for and always
            // overwrites, even when the main file was skipped or missing.
            newAbsolutePathname = newAbsolutePathname + COMPANION_FILE_SUFFIX;

            if (File.Exists(oldAbsolute))
            {
                if (File.Exists(newAbsolutePathname))
                {
                    File.Delete(newAbsolutePathname);
                }
                File.Move(oldAbsolute, newAbsolutePathname);
            }

            return newRelative;
        }

        #endregion

    }
}
