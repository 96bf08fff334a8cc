using System;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Docking;
using System.Xml;
using EVRALIX.Project.Diagnostics;


namespace EVRALIX.Project.Views
{
    /// <summary>
    /// Panel layout options.
    /// </summary>
    public sealed class PanelLayout : IDSISerializer, IXmlReader, IXmlReaderPostProcessing
    {
        /// <summary>
        /// Written as the first value of every binary record so the format can be told apart later.
        /// </summary>
        private static readonly Int16 FILEVER = 0;

        public event EventHandler StateChanged;

        #region Member Variables

        /// <summary>
        /// Graphical name.
        /// </summary>
        private string name;

        /// <summary>
        /// Panel type ID.
        /// </summary>
        private int id;

        /// <summary>
        /// Panel type hier ID.
        /// </summary>
        private int hierID;

        /// <summary>
        /// View type.
        /// </summary>
        private DefaultViewType viewType;

        /// <summary>
        /// Panel type.
        /// </summary>
        private PanelType panelType;

        /// <summary>
        /// Screen.
        /// </summary>
        private int screen;

        /// <summary>
        /// Panel location.
        /// </summary>
        private DockLocation location;

        /// <summary>
        /// Auto hide state.
        /// </summary>
        private bool autoHide;

        /// <summary>
        /// If this control can be closed.
        /// </summary>
        private bool canClose;

        /// <summary>
        /// Proportion.
        /// </summary>
        private double proportion;

        /// <summary>
        /// If all succeeding nodes should be selected.
        /// </summary>
        private bool allSucceedingNodes;

        /// <summary>
        /// Diagnostic view modes view can open graphics in.
        /// </summary>
        private DiagnosticOpenMode availableModes;

        /// <summary>
        /// Update required state.
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// View state.
        /// </summary>
        private DockState viewState;

        /// <summary>
        /// View alignment.
        /// </summary>
        private DockAlignment viewAlignment;

        #endregion

        #region Events

        /// <summary>
        /// Update state changed event.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            //Raise event
            if (StateChanged != null)
            {
                // Handlers run on the calling thread, inside the property setter that changed the
                // flag.
                StateChanged(this, e);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get or set graphical name.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                //Check if value changed
                if (name != value)
                {
                    name = value;
                    // Any real change marks the layout dirty, which raises StateChanged when the
                    // flag goes from false to true.
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set panel type ID.
        /// </summary>
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                //Check if value changed
                if (id != value)
                {
                    id = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set panel type hier ID.
        /// </summary>
        public int HierID
        {
            get
            {
                return hierID;
            }
            set
            {
                //Check if value changed
                if (hierID != value)
                {
                    hierID = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// View type type.
        /// </summary>
        public DefaultViewType ViewType
        {
            get
            {
                return viewType;
            }
            set
            {
                //Check if value changed
                if (viewType != value)
                {
                    viewType = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set screen.
        /// </summary>
        public int Screen
        {
            get
            {
                return screen;
            }
            set
            {
                //Check if value changed
                if (screen != value)
                {
                    screen = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set panel location.
        /// </summary>
        public DockLocation Location
        {
            get
            {
                return location;
            }
            set
            {
                //Check if value changed
                if (location != value)
                {
                    location = value;
                    // A new location also recomputes the view state and alignment before the
                    // layout is marked dirty.
                    SetupView();
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set auto hide state.
        /// </summary>
        public bool AutoHide
        {
            get
            {
                return autoHide;
            }
            set
            {
                //Check if value changed
                if (autoHide != value)
                {
                    autoHide = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set if this control can be closed.
        /// </summary>
        public bool CanClose
        {
            get
            {
                return canClose;
            }
            set
            {
                //Check if value changed
                if (canClose != value)
                {
                    canClose = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set proportion.
        /// </summary>
        public double Proportion
        {
            get
            {
                return proportion;
            }
            set
            {
                //Check if value changed
                if (proportion != value)
                {
                    proportion = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set panel type.
        /// </summary>
        public PanelType PanelType
        {
            get
            {
                return panelType;
            }
            set
            {
                //Check if value changed
                if (panelType != value)
                {
                    panelType = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set all succeeding nodes.
        /// </summary>
        public bool AllSucceedingNodes
        {
            get
            {
                return allSucceedingNodes;
            }
            set
            {
                //Check if value changed
                if (allSucceedingNodes != value)
                {
                    allSucceedingNodes = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set available modes.
        /// </summary>
        public DiagnosticOpenMode AvailableModes
        {
            get
            {
                return availableModes;
            }
            set
            {
                //Check if value changed
                if (availableModes != value)
                {
                    availableModes = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get or set update required state.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                //Check if value changed
                if (updateRequired != value)
                {
                    // The event fires only when the flag flips. Many edits in a row raise it once,
                    // until the flag is cleared again.
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clear the update required state without raising the update state changed event.
        /// </summary>
        public void MarkUpdateRequired()
        {
            // Clears the flag quietly, so listeners get no event for the reset.
            updateRequired = false;
        }

        #endregion

        #region Unused Properties

        public DockState ViewState
        {
            get
            {
                return viewState;
            }
            set
            {
                //Check if value changed
                if (viewState != value)
                {
                    viewState = value;
                    // A new dock state also brings its matching alignment, so both registry values
                    // stay consistent when only the state is set.
                    viewAlignment = DockStateConverter.ToDockAlignment(value);
                    // Every real change of state is written to the registry at once, under keys
                    // built from the panel name.
                    SaveLastPanelState();
                }
            }
        }

        public DockAlignment ViewAlignment
        {
            get
            {
                return viewAlignment;
            }
            set
            {
                //Check if value changed
                if (viewAlignment != value)
                {
                    viewAlignment = value;
                    // Persists the alignment together with the current state under the panel's
                    // name.
                    SaveLastPanelState();
                }
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Create a new instance of the PanelLayout class.
        /// </summary>
        public PanelLayout()
        {
            //Default setup
            Initialize();
        }

        /// <summary>
        /// Create a new instance of the PanelLayout class.
        /// </summary>
        /// <param name="name">Graphical name.</param>
        /// <param name="panelID">Panel ID</param>
        /// <param name="panelHierID">Panel hier ID</param>
        /// <param name="viewType">View type.</param>
        /// <param name="panelType">Panel type.</param>
        /// <param name="screen">Screen.</param>
        /// <param name="location">Panel location.</param>
        /// <param name="allSucceedingNodes">All succeeding nodes.</param>
        /// <param name="proportion">Proportion.</param>
        /// <param name="canClose">Can close if true.</param>
        /// <param name="autoHide">Auto hide if true.</param>
        public PanelLayout(string name,
                            int panelID,
                            int panelHierID,
                            DefaultViewType viewType,
                            PanelType panelType,
                            int screen,
                            DockLocation location,
                            bool allSucceedingNodes = true,   //Nominal here
                            double proportion = 0.5,         //Nominal here
                            bool canClose = true,
                            bool autoHide = false)
        {
            this.name = name;
            this.id = panelID;
            this.hierID = panelHierID;
            this.viewType = viewType;
            this.panelType = panelType;
            this.screen = screen;
            this.location = location;
            this.allSucceedingNodes = allSucceedingNodes;
            this.proportion = proportion;
            this.canClose = canClose;
            this.autoHide = autoHide;
            this.availableModes = DiagnosticOpenMode.All;
            // The new layout starts clean and no event is raised while it is built.
            this.updateRequired = false;
            // Derives the initial view state and alignment from the location and auto hide given.
            this.SetupView();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Clear/reset all members to default values.
        /// </summary>
        public void Initialize()
        {
            //Default setup
            Name = string.Empty;
            // Fields set directly here do not touch the update flag, unlike the properties used
            // for name, view type, screen and location.
            id = 0;
            hierID = 0;
            ViewType = DefaultViewType.Diagnostic;
            Screen = 1;
            // This goes through the property, which calls SetupView. The later SetupView call
            // still runs, because auto hide is only reset after this line.
            Location = DockLocation.LeftTop;
            allSucceedingNodes = true;
            proportion = 0.5;
            canClose = true;
            autoHide = false;
            availableModes = DiagnosticOpenMode.All;
            SetupView();
            // The property setters above may have set the flag. This clears it without raising the
            // event, so a reset layout starts clean.
            updateRequired = false;
        }

        /// <summary>
        /// Detach all state changed handlers and release the panel.
        /// </summary>
        public void ResetPanel()
        {
            // All listeners are detached first, so this layout no longer raises events to their
            // owners.
            RemoveStateHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Remove all handlers attached to the state changed event.
        /// </summary>
        /// <param name="removeAll">Remove handlers if true.</param>
        public void RemoveStateHandlers(bool removeAll)
        {
            // Passing false leaves all handlers attached.
            if (!removeAll)
            {
                return;
            }

            if (StateChanged == null)
            {
                return;
            }

            // The invocation list is copied first, so each handler can be removed while the loop
            // walks the copy.
            Delegate[] handlers = StateChanged.GetInvocationList();
            for (int i = 0; i < handlers.Length; i++)
            {
                StateChanged -= (EventHandler)handlers[i];
            }
        }

        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Export Xml Node data to object.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        /// <param name="NodeName">Node name.</param>
        /// <returns>True if import was successful.</returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            //Import from node
            if (NodeName == ("Name"))
            {
                // Imported values go straight into the fields, so loading raises no StateChanged
                // event and leaves UpdateRequired unchanged.
                name = reader.Read<string>(NodeName);
            }

            else if (NodeName == ("ID"))
            {
                id = reader.Read<int>(NodeName);
            }

            else if (NodeName == ("HierID"))
            {
                hierID = reader.Read<int>(NodeName);
            }

            else if (NodeName == ("ViewType"))
            {
                // View type, panel type and location are stored as text and parsed back by their
                // helper classes, not by enum value.
                viewType = DefaultViewTypeClass.ParseViewType(reader.Read<string>(NodeName));
            }

            else if (NodeName == ("PanelType"))
            {
                panelType = PanelTypeClass.FromDescription(reader.Read<string>(NodeName));
            }

            else if (NodeName == ("Screen"))
            {
                screen = reader.Read<int>(NodeName);
            }

            else if (NodeName == ("Location"))
            {
                location = DockLocationClass.ParseDockLocation(reader.Read<string>(NodeName));
            }

            else if (NodeName == ("AllSucceedingNodes"))
            {
                allSucceedingNodes = reader.Read<bool>(NodeName);
            }

            else if (NodeName == ("Proportion"))
            {
                proportion = reader.Read<Double>(NodeName);
            }

            else if (NodeName == ("CanClose"))
            {
                canClose = reader.Read<bool>(NodeName);
            }

            else if (NodeName == ("AutoHide"))
            {
                autoHide = reader.Read<bool>(NodeName);
            }

            else if (NodeName == ("Mode"))
            {
                // The stored integer is cast straight to the enum, with no check that it names a
                // defined mode.
                availableModes = (DiagnosticOpenMode)reader.Read<Int32>(NodeName);
            }
            else
            {
                //Not imported
                return false;
            }

            //Imported
            return true;
        }

        #endregion

        #region IXmlReaderPostProcessing

        public void ReaderPostProcessing(MlReader _reader)
        {
            // Import writes fields directly, so the derived view state and alignment are rebuilt
            // once all nodes have been read.
            SetupView();
        }

        #endregion

        #region IXmlWriter Members

        /// <summary>
        /// Writes the data members of this instance to a xml stream.
        /// </summary>
        /// <param name="_writer">The writer of the xml stream.</param>
        public void WriteXml(XmlWriter _writer)
        {
            // Each value is written as an attribute of one Panel element. Names and formats match
            // the keys that Import accepts.
            _writer.WriteStartElement("Panel");
            _writer.WriteAttributeString("Name", name);
            _writer.WriteAttributeString("ID", id.ToString());
            _writer.WriteAttributeString("HierID", hierID.ToString());
            // Enum values are written through their name helpers, which the parse helpers in
            // Import read back.
            _writer.WriteAttributeString("ViewType", DefaultViewTypeExtensions.GetViewTypeName(viewType));
            _writer.WriteAttributeString("PanelType", PanelTypeExtensions.GetStringValue(panelType));
            _writer.WriteAttributeString("Screen", screen.ToString());
            _writer.WriteAttributeString("Location", DockLocationExtensions.GetDockLocationName(location));
            _writer.WriteAttributeString("AllSucceedingNodes", allSucceedingNodes.ToString());
            _writer.WriteAttributeString("Proportion", proportion.ToString());
            _writer.WriteAttributeString("CanClose", canClose.ToString());
            _writer.WriteAttributeString("AutoHide", autoHide.ToString());
            _writer.WriteAttributeString("Mode", ((Int32)availableModes).ToString());
            _writer.WriteEndElement();
        }

        #endregion

        #region IWriteSerializer Members

        /// <summary>
        /// Read serialized data from stream.
        /// </summary>
        /// <param name="reader">Project reader.</param>
        public void Read(ProjectReader reader)
        {
            //Skip the file version (placeholder for future changes)
            reader.ReadFileVariant();

            //Load local members
            name = reader.ReadString();
            id = reader.ReadInt32();
            hierID = reader.ReadInt32();
            // The fields must be read in exactly the order and width that Write uses. The view
            // type, panel type and location travel as one byte each, so these enums must keep
            // values from 0 to 255.
            viewType = (DefaultViewType)reader.ReadByte();
            panelType = (PanelType)reader.ReadByte();
            screen = reader.ReadInt32();
            location = (DockLocation)reader.ReadByte();
            allSucceedingNodes = reader.ReadBoolean();
            proportion = reader.ReadDouble();
            canClose = reader.ReadBoolean();
            autoHide = reader.ReadBoolean();
            // The derived view state is rebuilt from the loaded location and auto hide, as after
            // an XML import.
            SetupView();
        }

        /// <summary>
        /// Write object data to the serial stream.
        /// </summary>
        /// <param name="writer">Project writer.</param>
        /// <returns>Bytes written.</returns>
        public Int32 Write(ProjectWriter writer)
        {
            // Only the bytes reported by WriteString are added up. The fixed-size fields are
            // covered by the constant below.
            Int32 count = 0;

            //Write file version (placeholder for future changes)
            writer.WriteFileVariant(FILEVER);

            //Write local members
            count += writer.WriteString(name);
            // Any field added, removed or reordered here must be matched in Read and in the fixed
            // count returned below, and FILEVER should change with it.
            writer.WriteInt32(id);                      //4 bytes
            writer.WriteInt32(hierID);                  //4 bytes
            writer.WriteByte((Byte)viewType);           //1 byte
            writer.WriteByte((Byte)panelType);          //1 byte
            writer.WriteInt32(screen);                  //4 bytes
            writer.WriteByte((Byte)location);           //1 byte
            writer.WriteBoolean(allSucceedingNodes);    //1 byte
            writer.WriteDouble(proportion);             //8 bytes
            writer.WriteBoolean(canClose);              //1 byte
            writer.WriteBoolean(autoHide);              //1 byte

            //Fixed-size members and 2 bytes for file version
            return 28 + count;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Return string representation of this object.
        /// </summary>
        public override string ToString()
        {
            //Use name
            return Name;
        }

        #endregion

        #region Static Methods

        private void SetupView()
        {
            // The dock state depends on both location and auto hide, so both fields must be set
            // before this runs.
            viewState = DockLocationExtensions.GetDockState(location, autoHide);
            viewAlignment = DockLocationExtensions.GetDockAlignment(location);
        }

        public void RestoreViewState()
        {
            // The state and alignment derived from location and auto hide are passed as defaults,
            // so a panel with nothing stored keeps its computed layout.
            LoadLastPanelState(viewState, viewAlignment);
        }

        /// <summary>
        /// Load last panel state (Load the last state the panel had for this operation)
        /// </summary>
        /// <param name="defaultState">Default panel state.</param>
        /// <param name="defaultAlignment">Default alignment state.</param>
        private void LoadLastPanelState(DockState defaultState, DockAlignment defaultAlignment)
        {
            // The stored registry text is parsed back as an enum member name. The current state is
            // passed along as the default text. Enum.Parse throws when the text is not a name or
            // number of a DockState member.
            viewState = (DockState)Enum.Parse(typeof(DockState), RegistryReader.ReadValue("", name + "_State", defaultState.ToString()));
            viewAlignment = (DockAlignment)Enum.Parse(typeof(DockAlignment), RegistryReader.ReadValue("", name + "_Alignment", defaultAlignment.ToString()));
        }

        /// <summary>
        /// Save last panel state (Save the current state of the panel for this operation, overwriting the last state).
        /// </summary>
        private void SaveLastPanelState()
        {
            // Keys are the panel name plus "_State" and "_Alignment", so two layouts with the same
            // name read and overwrite the same stored state.
            RegistryWriter.WriteValue("", name + "_State", viewState.ToString());
            RegistryWriter.WriteValue("", name + "_Alignment", viewAlignment.ToString());
        }

        /// <summary>
        /// Save last panel state (Save the current state of the panel for this operation, overwriting the last state).
        /// </summary>
        /// <param name="state">Panel state.</param>
        /// <param name="alignment">Alignment state.</param>
        private void SaveLastPanelState(DockState state, DockAlignment alignment)
        {
            RegistryWriter.WriteValue("", name + "_State", state.ToString());
            RegistryWriter.WriteValue("", name + "_Alignment", alignment.ToString());
        }

        /// <summary>        
        /// Use cached DockStates and DockAlignments to load the panel layouts.
        /// Create a new panel layout using details for a panel.
        /// </summary>
        public static PanelLayout CreateDefault(string name, PanelType panelType, DockLocation location)
        {
            // The panel type and name come from the caller. Every other setting uses the defaults
            // shown.
            PanelLayout result = new PanelLayout(name,
                                                 0,
                                                 0,
                                                 DefaultViewType.Diagnostic,
                                                 panelType,
                                                 1,
                                                 location,
                                                 true,      //Nominal here
                                                 0.5,       //Nominal here
                                                 true,
                                                 false);
            //Fix for improvement 1874: Panel state persistance within a solution.
            result.RestoreViewState();
            return result;
        }

        /// <summary>
        /// Create a new panel layout using details for a panel.
        /// Use passed DockStates and DockAlignments to load the panel layouts. Do not use cached values.
        /// </summary>
        /// <param name="name">View name.</param>
        /// <param name="location">View location.</param>
        /// <param name="panelType">Panel type.</param>
        /// <param name="viewState">View state.</param>
        /// <param name="viewAlignment">View alignment.</param>
        /// <returns>Panel layout.</returns>
        public static PanelLayout CreateWithState(string name, PanelType panelType, DockLocation location, DockState viewState, DockAlignment viewAlignment)
        {
            PanelLayout result = new PanelLayout(name,
                                                 0,
                                                 0,
                                                 DefaultViewType.Diagnostic,
                                                 panelType,
                                                 1,
                                                 location,
                                                 true,      //Nominal here
                                                 0.5,       //Nominal here
                                                 true,
                                                 false);
            // The given state and alignment are only defaults for the registry lookup, so a value
            // stored earlier under this name takes precedence.
            result.LoadLastPanelState(viewState, viewAlignment);
            return result;
        }
        #endregion
    }
}
