/*
 * Shows the details of one selected object (an IInfoObject) in the layout chosen by an InfoDesign.
 * A top split panel holds a name table and a description view. A bottom panel holds a property
 * grid, an info table or a fault-group tree grid, either alone or paired with a detail control in
 * a second split container. SetContext and the Design setter supply the diagnostic, session and
 * project data. ApplyInfo or SetInfoObject then pick the object and call UpdateLayout, which moves
 * child controls between panels by InfoType and InfoDisplayType, sizes the top panel, and refills
 * the rows, labels and description. Every layout pass goes through CustomLayoutEngine into
 * DoLayout and the two resize helpers, which pin children to the origin and size them to their
 * host panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;

using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Text;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Themes;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Workbench.Session;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// Every child control except the theme object is built in code in the constructor, not by
    /// InitializeComponent. Several controls (propertyGrid, infoTable, fgTreeGridView,
    /// fgSplitContainer) change parent panel at run time, so code that looks for a control must
    /// check which collection currently holds it.
    /// </summary>
    public class InfoPanel : System.Windows.Forms.UserControl
    {
        #region Class Definitions
        /// <summary>
        /// Replaces the default WinForms layout engine, so each layout pass of the panel runs
        /// DoLayout, which places and sizes the children by hand rather than relying on docking
        /// alone.
        /// </summary>
        private class CustomLayoutEngine : LayoutEngine
        {
            #region ILayoutEngine Members
            public override bool Layout(object container, LayoutEventArgs args)
            {
                // Any other container yields null from the cast, and the pass then does nothing.
                InfoPanel panel = container as InfoPanel;

                // mainContainer is still null until the constructor assigns it
                // (InitializeComponent runs first), or if the constructor's try block failed
                // before that point; DoLayout dereferences it, so such passes are skipped.
                if (panel != null && panel.mainContainer != null)
                    panel.DoLayout();

                // Returning true asks the container's parent to lay out again after every pass,
                // whether or not DoLayout ran.
                return true;
            }
            #endregion
        }
        #endregion
        #region Controls
        /// <summary>
        /// Built with a reference back to this panel. UpdateLayout moves it between Panel_Bottom
        /// and Panel_FGObject, and RefreshItemData fills it for PropertyGrid and RepairTable
        /// display.
        /// </summary>
        private InfoPanelPropertyGrid propertyGrid;
        /// <summary>
        /// Also built with a reference to this panel. It may sit in Panel_Bottom or in
        /// Panel_FGObject, and RefreshItemData clears and refills its rows for Table, GroupLayout
        /// and RepairTable display.
        /// </summary>
        private InfoTable infoTable;
        #endregion
        #region Fields
        /// <summary>
        /// The object whose data is shown; null makes the name and context properties return empty
        /// strings and makes RefreshDescription clear the view. It is replaced by SetContext, the
        /// Design setter, ApplyInfo and SetInfoObject.
        /// </summary>
        private IInfoObject infoObject;
        /// <summary>
        /// Project data taken from the diagnostic in SetContext; while it is null the repair-item
        /// lookups fall back to "N/A" or empty text, and ResolveInfoObject returns null for
        /// repair-item requests.
        /// </summary>
        private ProjectData _design;
        private WorkbenchDiagnostic _diagnostic;
        private WorkbenchSession _session;
        /// <summary>
        /// Chooses which controls are shown. It is assigned through the InfoDesign property (which
        /// rebuilds the layout) or directly by ApplyInfo; while it is null UpdateLayout hides the
        /// whole panel.
        /// </summary>
        private InfoDesign infoDesign;
        /// <summary>
        /// Label table placed at the top-left of Panel_Top; its table height after UpdateLabels
        /// decides whether labels are shown at all.
        /// </summary>
        private ObjectNameTableControl objectNameControl;
        #endregion
        #region Properties
        /// <summary>
        /// Exposes the public DescriptionView field under another name; the attributes keep it out
        /// of the designer and out of serialized designer code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DescriptionControl DescriptionControl1
        {
            get
            {
                return DescriptionView;
            }
        }
        /// <summary>
        /// The setter stores the design, passes it to the tree grid (as null when it is not a
        /// FaultGroupInfoDesign) and then runs a full UpdateLayout(true), so assigning it rebuilds
        /// the control arrangement and all shown data.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InfoDesign InfoDesign
        {
            get
            {
                return infoDesign;
            }
            set
            {
                infoDesign = value;

                // The tree grid receives the current Design, which may still be null if SetContext
                // has not yet supplied a diagnostic.
                fgTreeGridView.SetDesign(this.InfoDesign as FaultGroupInfoDesign, this.Design);
                UpdateLayout(true);
            }
        }

        /// <summary>
        /// Always returns false in this class.
        /// </summary>
        public bool IsDetailsVisible()
        {
            return false;
        }
        #endregion
        #region IInfoPanel Members
        /// <summary>
        /// Read-only here; only SetContext, the Design setter, ApplyInfo and SetInfoObject change
        /// the object behind it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IInfoObject InfoObject
        {
            get
            {
                return infoObject;
            }
        }

        /// <summary>
        /// Always returns false in this class.
        /// </summary>
        public bool IsSelectionValid()
        {
            return false;
        }
        #endregion
        #region ISessionControl Members
        /// <summary>
        /// The private setter takes the first project item as the shown object when items exist.
        /// When the data is null or empty it leaves infoObject as it was, whereas SetContext sets
        /// it to null in those cases.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProjectData Design
        {
            get { return _design; }
            private set
            {
                _design = value;

                // For a design with three items, List[0] becomes infoObject; any object chosen
                // earlier is replaced.
                if (_design != null && _design.Items.Count > 0)
                    infoObject = _design.Items.List[0];
                fgTreeGridView.SetDesign(this.InfoDesign as FaultGroupInfoDesign, this.Design);
            }
        }

        /// <summary>
        /// Set only through SetContext; RefreshDescription requires it to be non-null.
        /// </summary>
        public WorkbenchDiagnostic Diagnostic
        {
            get { return _diagnostic; }
        }

        /// <summary>
        /// Can be set directly or through SetContext. RefreshDescription clears the view while it
        /// is null, and ResolveDescriptionSource then returns the source unchanged.
        /// </summary>
        public WorkbenchSession Session
        {
            get { return _session; }
            set { _session = value; }
        } 

        /// <summary>
        /// Always returns false in this class.
        /// </summary>
        public bool IsRefreshAllowed()
        {
            return false;
        }

        /// <summary>
        /// Stores the context and derives the project data from the diagnostic, so a null
        /// diagnostic also clears the design. The shown object is reset to the first item, or to
        /// null when there is no design or no item. It does not relayout or pass the design to the
        /// tree grid, so callers follow it with ApplyInfo, SetInfoObject or UpdateLayout for the
        /// change to appear.
        /// </summary>
        public void SetContext(WorkbenchDiagnostic diagnostic, WorkbenchSession session)
        {
            _diagnostic = diagnostic;
            _session = session;
            _design = (_diagnostic == null) ? null : _diagnostic.Design;

            if (_design == null)
                infoObject = null;

            else if (_design.Items.Count > 0)
                infoObject = _design.Items.List[0];

            else
                infoObject = null;
        }
        #endregion
        #region ObjectName
        /// <summary>
        /// Name of the shown object, or an empty string when none is set.
        /// </summary>
        public string ObjectName
        {
            get
            {
                if (infoObject != null)
                    return infoObject.Name;

                return string.Empty;
            }
        }
        #endregion
        #region ObjectRepairItem
        /// <summary>
        /// An Item is resolved directly, and an ItemObject through its ParentItem, to the item the
        /// project shows for repair. The result is "N/A" when there is no design, the object is of
        /// neither type, or the resolution gives null.
        /// </summary>
        public string ObjectRepairItem
        {
            get
            {
                if (_design != null)
                {
                    Item item = null;

                    if (infoObject is Item)
                    {
                        item = _design.ResolveDisplayItem((Item)infoObject);
                    }
                    else if (infoObject is ItemObject)
                    {
                        item = _design.ResolveDisplayItem(((ItemObject)infoObject).ParentItem);
                    }

                    if (item != null)
                        return item.Name;
                }

                return "N/A";
            }
        }
        #endregion
        #region ObjectContext
        /// <summary>
        /// Uses the raw item's context without repair resolution, so it works without project data.
        /// Trim strips every leading and trailing slash, for example "//unit/board/" becomes
        /// "unit/board".
        /// </summary>
        public string ObjectContext
        {
            get
            {
                if (infoObject is Item)
                {
                    return (infoObject as Item).Context.Trim('/');
                }
                else if (infoObject is ItemObject)
                {
                    return (infoObject as ItemObject).ParentItem.Context.Trim('/');
                }

                return string.Empty;
            }
        }
        #endregion
        #region RepairObjectContext
        /// <summary>
        /// Resolves the object the same way as ObjectRepairItem but returns the resolved item's
        /// context with slashes trimmed. When nothing resolves it returns an empty string rather
        /// than "N/A".
        /// </summary>
        public string RepairObjectContext
        {
            get
            {
                if (_design != null)
                {
                    Item item = null;

                    if (infoObject is Item)
                    {
                        item = _design.ResolveDisplayItem((Item)infoObject);
                    }
                    else if (infoObject is ItemObject)
                    {
                        item = _design.ResolveDisplayItem(((ItemObject)infoObject).ParentItem);
                    }

                    if (item != null)
                    {
                        return item.Context.Trim('/');
                    }
                }

                return string.Empty;
            }
        }
        #endregion
        #region ObjectDescription
        /// <summary>
        /// Full switch to a new design, object and description source. The tree grid gets the
        /// object only when it is a FaultGroup (otherwise null) and its theme is set.
        /// UpdateLayout(true) then reparents and resizes the controls before the grid is made
        /// visible.
        /// </summary>
        public void ApplyInfo(InfoDesign infoDesign, IInfoObject obj, DescriptionSource descriptionSource)
        {
            // Cleared first so that RefreshDescription, which UpdateLayout may call, does not skip
            // reloading on the assumption that the view already shows this source.
            InitializedSource = false;

            this.infoDesign = infoDesign;
            infoObject = obj;
            fgTreeGridView.FaultGroup = obj as FaultGroup;
            fgTreeGridView.ThemeName = "FaultGroupGridTheme";

            this.descriptionSource = descriptionSource;

            UpdateLayout(true);
            fgTreeGridView.Visible = true;
        }
        /// <summary>
        /// Changes only the shown object. The design and description source are kept, and
        /// UpdateLayout(false) skips the reparenting and sizing block but still rebuilds the tree
        /// rows, item data, labels and description.
        /// </summary>
        public void SetInfoObject(IInfoObject obj)
        {
            InitializedSource = false;
            infoObject = obj;
            fgTreeGridView.FaultGroup = obj as FaultGroup;
            UpdateLayout(false);
        }

        /// <summary>
        /// True once RefreshDescription has run for the current object and source; ApplyInfo and
        /// SetInfoObject reset it so the next refresh reloads.
        /// </summary>
        public bool InitializedSource { get; set; }
        /// <summary>
        /// Fills DescriptionView according to the TextSourceType of descriptionSource
        /// (MaintPlanningView when it is null). Planning view text comes from object descriptions,
        /// repair scripts, test defaults or fault-group suspect lists. Attribute text comes from a
        /// named attribute of a Test or FaultGroup. TestOutput and StepOutput text is resolved
        /// against the current test through ResolveDescriptionSource.
        /// </summary>
        public void RefreshDescription()
        {
            // Skips the reload when the view already holds this panel's source and nothing has
            // reset InitializedSource since the last load.
            if (DescriptionControl1.Source != null && InitializedSource && DescriptionControl1.Source == this.descriptionSource)
                return;

            string infoText = null;
            bool displayOutput = false;
            bool descriptionCreated = false;

            // Set before the checks below, so even a call that only clears the view counts as done
            // until ApplyInfo or SetInfoObject resets the flag.
            InitializedSource = true;

            // Without the diagnostic, project data and session there is nothing to build text
            // from, so the view is emptied.
            if (_diagnostic == null || _design == null || Session == null)
            {
                this.DescriptionView.ClearText();
                return;
            }

            if (this.infoObject == null)
            {
                this.DescriptionView.ClearText();
                return;
            }

            // A panel given no description source is treated as the planning view.
            TextSourceType sourceType = (this.descriptionSource == null) ? TextSourceType.MaintPlanningView : this.descriptionSource.TextSource;

            if (sourceType == TextSourceType.MaintPlanningView)
            {
                // Starting text is the object's own description; the Test and FaultGroup cases
                // below may replace it.
                infoText = this.infoObject.Description;

                DiagnosticDefaults diagnosticDefaultsToUse;

                // Defaults are chosen in order of specificity: those of the current main
                // diagnosis's procedure when one is running, otherwise the diagnostic's general
                // defaults.
                if (this.Session.CurrentMainDiagnosis != null)
                {
                    diagnosticDefaultsToUse = this._diagnostic.GetProcedureDefaults(this.Session.CurrentMainDiagnosis.DiagnosticProcedure);
                }

                else if (this._diagnostic != null)
                {
                    diagnosticDefaultsToUse = this._diagnostic.GetDefaults();
                }

                else
                {
                    diagnosticDefaultsToUse = new DiagnosticDefaults();
                }

                if ((this.infoObject is Test) || (this.infoObject is FaultGroup))
                {
                    // Repair details from the object's scripts take priority; only when they are
                    // null or empty is generated text used instead.
                    infoText = IScriptedObjectExtensions.GetRepairDetails((IScriptedObject)this.infoObject, this._design, this.infoDesign);

                    if (string.IsNullOrEmpty(infoText))
                    {
                        if (this.infoObject is Test)
                        {
                            // For a test with no repair details, the test defaults generate the
                            // text, and displayOutput asks LoadDescription to show output as well.
                            infoText = diagnosticDefaultsToUse.TestDefaults.GetTestDescription(this._design, (Test)this.infoObject);
                            displayOutput = true;
                        }

                        else if (this.infoObject is FaultGroup)
                        {
                            // Without a session there is no current step, so the location built
                            // below has a null step.
                            AbstractStep activeStep = (this._session == null) ? null : this._session.CurrentStep;
                            SuspectedFailures suspectedFailureList = this._session.AllSuspectedFailures;

                            // With a description source, the text is the suspect list from the
                            // fault-group defaults for the current strategy, procedure and step,
                            // any of which may be null when no diagnosis or step is active.
                            if (this.descriptionSource != null)
                            {
                                DiagnosticStrategy strategy = null;
                                DiagnosticProcedure procedure = null;

                                if (this.Session.CurrentMainDiagnosis != null)
                                {
                                    procedure = this.Session.CurrentMainDiagnosis.DiagnosticProcedure;
                                    strategy = this.Session.CurrentMainDiagnosis.DiagnosticProcedure.ParentStrategy;
                                }

                                DiagnosticStep step = (activeStep == null) ? null : activeStep.GetDiagnosticStep();
                                displayOutput = true;
                                FaultGroupLocation location = new FaultGroupLocation(strategy, procedure, step);
                                infoText = diagnosticDefaultsToUse.FaultGroupDefaults.GetSuspectsDescription(this._diagnostic, location, suspectedFailureList);
                                // The text is still loaded into the view by the block below.
                                descriptionCreated = false;
                            }
                            else
                            {
                                // Without a description source the fault group writes its
                                // description into DescriptionView itself, and descriptionCreated
                                // stops the block below from clearing and overwriting it.
                                FaultGroup faultGroup = (FaultGroup)this.infoObject;
                                faultGroup.CreateDescription(this._diagnostic, this.DescriptionView, faultGroup.DescriptionSource);
                                descriptionCreated = true;
                            }
                        }
                    }
                }

                // Any exception from clearing or loading is discarded, so a failed load leaves the
                // view as far as ClearText got rather than ending the refresh.
                try
                {
                    if (!descriptionCreated)
                    {
                        this.DescriptionView.ClearText();
                        this.DescriptionView.LoadDescription(this.Diagnostic, this.descriptionSource, infoText, displayOutput);
                    }
                }
                catch
                {
                }

                // Ends the planning-view case so none of the other source types below run.
                return;
            }

            // Reads the attribute named by the source's TextReference from a Test or FaultGroup; a
            // missing value or any other object type gives an empty string. displayOutput stays
            // false here.
            if (sourceType == TextSourceType.Attribute)
            {
                if (this.infoObject is Test)
                {
                    object value = ((Test)this.infoObject).Attributes.GetValueByName(descriptionSource.TextReference);
                    infoText = (value != null) ? value.ToString() : string.Empty;
                }
                else if (this.infoObject is FaultGroup)
                {
                    object value = ((FaultGroup)this.infoObject).Attributes.GetValueByName(descriptionSource.TextReference);
                    infoText = (value != null) ? value.ToString() : string.Empty;
                }
                else
                {
                    infoText = string.Empty;
                }
                this.DescriptionView.LoadDescription(this.Diagnostic, this.descriptionSource, infoText, displayOutput);
            }

            else if (sourceType == TextSourceType.OutputFileTemplate)
            {
                // infoText is still null here, so only the diagnostic and the unchanged source are
                // given to LoadDescription.
                this.DescriptionView.LoadDescription(this.Diagnostic, this.descriptionSource, infoText, displayOutput);

            }

            else if (
                (sourceType == TextSourceType.TestOutput) ||
                (sourceType == TextSourceType.StepOutput)
                )
            {
                // The source may be swapped for the current test's own definition, and for
                // TestOutput the text is filled from that test's attribute; for StepOutput the
                // text stays null.
                DescriptionSource newSource = this.ResolveDescriptionSource(this.descriptionSource, ref infoText);
                this.DescriptionView.LoadDescription(this.Diagnostic, newSource, infoText, displayOutput);
            }

            else
            {
                // Remaining source types are loaded with null text and the source as given.
                this.DescriptionView.LoadDescription(this.Diagnostic, this.descriptionSource, infoText, displayOutput);
            }
        }

        /// <summary>
        /// Finds the test currently in play. If the main diagnosis uses the Test detection
        /// approach, that is its procedure's detection test. Otherwise it is the test executed by
        /// the nearest detection ancestor of the current step. That test's own description source
        /// with the same SourceDefinitionID replaces the given one. Whenever no test or matching
        /// source is found, the given source is returned and descriptionText is left as passed in.
        /// </summary>
        public DescriptionSource ResolveDescriptionSource(DescriptionSource source, ref string descriptionText)
        {
            Test test = null;

            if (this.Session != null &&
                this.Session.CurrentMainDiagnosis != null &&
                this.Session.CurrentMainDiagnosis.Procedure.GetDiagnosticProcedure().DetectionApproach == DetectionApproach.Test)
            {
                DiagnosticProcedure procedure = this.Session.CurrentMainDiagnosis.Procedure.GetDiagnosticProcedure();

                // Without project data the detection test cannot be looked up, so test stays null
                // and the given source is returned.
                if (this.Design != null)
                {
                    test = this.Design.Tests.GetTestByID(procedure.DetectionTest_ID);
                }
            }
            else if (this.Session != null)
            {
                if (this.Session.CurrentStep != null)
                {
                    // Walks up from the current step to the nearest step that performs detection;
                    // only a TestExecution there yields a test.
                    DiagnosticStep activeStep = this.Session.CurrentStep.GetDiagnosticStep().FindDetectionAncestor();

                    if (activeStep == null)
                        return source;

                    TestExecution execution = (activeStep.Execution as TestExecution);
                    if (execution == null)
                        return source;

                    test = execution.Test;
                }
            }

            if (test == null)
                return source;

            // Only TestOutput reads text here, from the test attribute named by TextReference; a
            // null value gives an empty string.
            if (source.TextSource == TextSourceType.TestOutput)
            {
                object value = test.Attributes.GetValueByName(source.TextReference);
                descriptionText = (value == null) ? string.Empty : value.ToString();
            }

            DescriptionSource src;

            // Matching is by SourceDefinitionID within the test's own description sources, so the
            // returned object carries the test's settings for the same definition.
            if ((src = test.TestDetails.DescriptionSources.GetSourceByID(source.SourceDefinitionID)) == null)
                return source;

            return src;
        }

        /// <summary>
        /// Non-fault-group designs always get the object's description. For FaultGroupTable
        /// designs, repair details are used only when the object has no Description scripts;
        /// otherwise, or when the details are empty, the object's description is returned.
        /// </summary>
        public string ObjectDescription
        {
            get
            {
                if (infoObject == null)
                    return string.Empty;

                string description = string.Empty;

                if (infoDesign == null || infoDesign.InfoType != InfoType.FaultGroupTable)
                    return infoObject.Description;

                // The list collects the scripts whose action type is Description; its count
                // decides whether repair details are computed.
                List<ObjectScript> scripts = new List<ObjectScript>();
                IScriptedObject scriptedObject = infoObject as IScriptedObject;

                if (scriptedObject != null)
                    scriptedObject.Scripts.GetScripts(scripts, ScriptActionType.Description);

                if (scripts.Count == 0)
                    description = IScriptedObjectExtensions.GetRepairDetails(scriptedObject, _design, infoDesign);

                // A null or empty result from GetRepairDetails falls back; scripts being found
                // leaves description empty and falls back too.
                if (string.IsNullOrEmpty(description))
                    return infoObject.Description;

                return description;
            }
        }

        #endregion
        #region ObjectTestGroup
        /// <summary>
        /// Only a Test has a group here: its TestGroup_ID is looked up in the project's test
        /// groups. Other objects, missing project data or an unknown ID give an empty string.
        /// </summary>
        public string TestGroup
        {
            get
            {
                if (infoObject is Test)
                {
                    if (_design != null)
                    {
                        TestGroup testGroup = _design.TestGroups.GetTestGroupByID(((Test)this.infoObject).TestGroup_ID);

                        if (testGroup != null)
                            return testGroup.Name;
                    }
                }

                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Builds the control tree: mainContainer holds Panel_Top (name table and description) and
        /// Panel_Bottom (property grid, info table and fgSplitContainer). fgSplitContainer holds
        /// Panel_FGTable with the tree grid and an initially empty Panel_FGObject. The detail
        /// controls start hidden, and UpdateLayout later decides which stay and where.
        /// </summary>
        public InfoPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Any exception here is discarded, leaving the remaining controls null. UpdateLayout's
            // Panel_Bottom check and the layout engine's mainContainer check stop later calls from
            // using them.
            try
            {
                // Hidden until UpdateLayout decides that a description is to be shown.
                this.DescriptionView = new DescriptionControl();
                this.DescriptionView.Visible = false;
                this.DescriptionView.ThemeName = "TranslucentWhiteColors";
                /*
            * New Controls. 
            */
                this.fgTreeGridView = new FaultGroupTreeGridView();
                this.fgTreeGridView.ThemeName = "TranslucentWhiteColors";
                // Selection changes in the tree grid refill the repair grid or group table for
                // FaultGroupTable designs.
                this.fgTreeGridView.SelectionChanged += this.fgTreeGridView_SelectionChanged;
                // Labels are computed once now so the table has a size before the first
                // UpdateLayout reads its height.
                this.objectNameControl = new ObjectNameTableControl(this);
                this.objectNameControl.Visible = false;
                this.objectNameControl.ItemSelected += new System.EventHandler(this.objectNameControl_ItemSelected);
                this.objectNameControl.UpdateLabels();
                this.propertyGrid = new InfoPanelPropertyGrid(this);
                this.propertyGrid.ThemeName = "TranslucentWhiteColors";
                this.propertyGrid.Dock = DockStyle.Fill;
                this.propertyGrid.Visible = false;
                this.infoTable = new InfoTable(this);
                this.infoTable.Dock = DockStyle.Fill;
                this.infoTable.Visible = false;
                // Main Container.
                this.mainContainer = new RadSplitContainer();
                this.mainContainer.ThemeName = "TranslucentWhiteColors";
                this.mainContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
                // Main objects box.
                this.Panel_Top = new SplitPanel();
                // Top and bottom panels share one handler, which refits the name table and
                // description to Panel_Top.
                this.Panel_Top.Resize += this.Panel_Main_Resize;
                this.Panel_Top.ThemeName = "TranslucentWhiteColors";
                this.Panel_Top.Controls.Add(this.objectNameControl);
                this.Panel_Top.Controls.Add(this.DescriptionView);
                // Main box.
                this.Panel_Bottom = new SplitPanel();
                this.Panel_Bottom.Resize += this.Panel_Main_Resize;
                this.Panel_Bottom.ThemeName = "TranslucentWhiteColors";
                this.Panel_Bottom.Controls.Add(this.propertyGrid);
                this.Panel_Bottom.Controls.Add(this.infoTable);
                this.mainContainer.SplitPanels.Add(this.Panel_Top);
                this.mainContainer.SplitPanels.Add(this.Panel_Bottom);
                // Fault Group Split Container
                this.fgSplitContainer = new RadSplitContainer();
                this.fgSplitContainer.ThemeName = "TranslucentWhiteColors";
                // Fault Group Tree Panel. 
                this.Panel_FGTable = new SplitPanel();
                // Both fault-group panels share one handler, which refits the tree grid and any
                // hosted mainContainer.
                this.Panel_FGTable.Resize += this.Panel_FGTable_Resize;
                this.Panel_FGTable.ThemeName = "TranslucentWhiteColors";
                this.Panel_FGTable.Controls.Add(this.fgTreeGridView);
                // Fault Group Objects Panel.
                this.Panel_FGObject = new SplitPanel();
                this.Panel_FGObject.Resize += this.Panel_FGTable_Resize;
                this.Panel_FGObject.ThemeName = "TranslucentWhiteColors";
                this.fgSplitContainer.SplitPanels.Add(this.Panel_FGTable);
                this.fgSplitContainer.SplitPanels.Add(this.Panel_FGObject);
                // The split container starts inside Panel_Bottom next to the property grid and the
                // table; UpdateLayout removes whichever of these the design does not use.
                this.Panel_Bottom.Controls.Add(this.fgSplitContainer);
                // 
                // InfoPanel
                // 
                this.Controls.Add(this.mainContainer);

                // One white background is applied to every panel and to the control itself.
                Color backColor = Color.White;
                this.Panel_FGObject.BackColor = backColor;
                this.Panel_FGTable.BackColor = backColor;
                this.Panel_Bottom.BackColor = backColor;
                this.Panel_Top.BackColor = backColor;
                this.BackColor = backColor;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// resizing1 makes a resize event raised while ResizeFaultGroupPanels is running return at
        /// once instead of calling it again.
        /// </summary>
        private void Panel_FGTable_Resize(object sender, EventArgs e)
        {
            if (resizing1) 
                return;

            resizing1 = true;

            ResizeFaultGroupPanels();

            resizing1 = false;
        }

        /// <summary>
        /// Same guard as the fault-group handler, with its own flag, so the main panel resize and
        /// the fault-group resize can each run once at a time.
        /// </summary>
        private void Panel_Main_Resize(object sender, EventArgs e)
        {
            if (resizing2)
                return;

            resizing2 = true;

            ResizeMainContainerPanels();

            resizing2 = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// The first selection switches the split container to its own theme; later selections see
        /// the theme already set. For FaultGroupTable designs, RepairTable refills the property
        /// grid and GroupLayout refills the info table; other designs are not refilled here.
        /// </summary>
        private void fgTreeGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (this.fgSplitContainer.ThemeName != "SplitContainerTheme")
                this.fgSplitContainer.ThemeName = "SplitContainerTheme";

            if (infoDesign != null && infoDesign.InfoType == InfoType.FaultGroupTable)
            {
                if (this.infoDesign.InfoDisplayType == InfoDisplayType.RepairTable)
                {
                    propertyGrid.FillInfoByType(this.infoDesign.InfoDisplayType);
                    return;
                }

                if (this.infoDesign.InfoDisplayType == InfoDisplayType.GroupLayout)
                    infoTable.FillInfoByType();
            }
        }

        /// <summary>
        /// Current selection of the tree grid; ResolveInfoObject uses it to find the repair item
        /// under FaultGroupTable designs.
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                return fgTreeGridView.SelectedItem;
            }
        }

        /// <summary>
        /// Only a FaultGroup object triggers a relayout, and UpdateLayout(false) keeps the current
        /// arrangement while refreshing rows, labels and description.
        /// </summary>
        private void objectNameControl_ItemSelected(object sender, System.EventArgs e)
        {
            if (infoObject is FaultGroup)
            {
                UpdateLayout(false);
            }
        }

        /// <summary>
        /// Label refresh needs both a design and an object; with either missing the labels keep
        /// their previous values.
        /// </summary>
        private void FillObjectData()
        {
            if (infoDesign == null)
                return;

            if (infoObject == null)
                return;

            objectNameControl.UpdateLabels();
        }

        /// <summary>
        /// Removes only controls the collection currently holds, so callers can pass a fixed list
        /// whatever the current placement of each control.
        /// </summary>
        private void RemoveAsRequired(Control.ControlCollection controlCollection, Control[] controls)
        {
            foreach (Control control in controls)
            {
                if (controlCollection.Contains(control))
                    controlCollection.Remove(control);
            }
        }

        /// <summary>
        /// Re-entry guards for the two resize handlers; each is true only while its handler's
        /// resize helper runs.
        /// </summary>
        private bool resizing1 = false, resizing2 = false;

        /// <summary>
        /// Arranges the panel for the current design. With refreshInfoData true it reparents the
        /// bottom controls by InfoType and InfoDisplayType, collapses or expands the panels, and
        /// sizes the top panel for labels and description. In every case it rebuilds the tree rows
        /// for fault-group designs, refills item data, labels and description where the design
        /// shows them unlabeled, and ends with a layout pass.
        /// </summary>
        public void UpdateLayout(bool refreshInfoData)
        {
            // Panel_Bottom is null when the constructor failed before creating it, and nothing
            // below can run without it.
            if (Panel_Bottom == null)
                return;

            // refreshInProcess is set while the reparenting and sizing block below runs, so a
            // nested call made from inside that block returns at once.
            if (refreshInProcess)
                return;

            // The whole panel is hidden while there is no design and shown as soon as one is set.
            this.Visible = this.infoDesign != null;

            if (this.infoDesign == null)
                return;

            if (this.InfoDesign == null)
            {
                this.DescriptionView.Visible = this.objectNameControl.Visible = this.propertyGrid.Visible = this.objectNameControl.Visible = this.DescriptionView.Visible = true;

                if (this.Controls.Contains(this.fgSplitContainer))
                    this.Controls.Remove(this.fgSplitContainer);

                if (this.Panel_FGObject.Contains(this.mainContainer))
                    this.Panel_FGObject.Controls.Remove(this.mainContainer);

                if (!this.Controls.Contains(mainContainer))
                    this.Controls.Add(mainContainer);
                return;
            }

            InfoType infoType = InfoDesign.InfoType;
            InfoDisplayType infoDisplayType = InfoDesign.InfoDisplayType;

            this.refreshInProcess = true;

            float fi_width = 0, fi_height = 0;
            int pixelWidth = 0, pixelHeight = 0;

            // fi_height from the font metrics is the unit for the top panel heights computed
            // below; DoLayout reads the same metrics.
            LayoutMetricsProvider.GetFontMetricInches(this, ref fi_width, ref fi_height, LayoutMetricsProvider.DefaultFontSize, ref pixelWidth, ref pixelHeight);

            if (!this.Controls.Contains(mainContainer))
                this.Controls.Add(mainContainer);

            // With refreshInfoData false, this block is skipped entirely and the current
            // arrangement and sizes are kept.
            if (refreshInfoData)
            {
                if (infoType == InfoType.FaultGroupTable)
                {
                    // In these two modes the tree grid goes into Panel_FGTable and the detail
                    // control into Panel_FGObject, both inside fgSplitContainer, which sits in
                    // Panel_Bottom.
                    if (infoDisplayType == InfoDisplayType.RepairTable || infoDisplayType == InfoDisplayType.GroupLayout)
                    {
                        Control.ControlCollection bottomControls = this.Panel_Bottom.Controls;
                        // The tree grid is removed from Panel_Bottom too, because a previous
                        // single-grid arrangement may have placed it there directly.
                        Control[] controlsToRemove = new Control[3] { this.propertyGrid, this.infoTable, this.fgTreeGridView };
                        RemoveAsRequired(bottomControls, controlsToRemove);

                        if (!this.Panel_FGTable.Controls.Contains(this.fgTreeGridView))
                            this.Panel_FGTable.Controls.Add(this.fgTreeGridView);

                        if (!this.Panel_Bottom.Controls.Contains(this.fgSplitContainer))
                            this.Panel_Bottom.Controls.Add(this.fgSplitContainer);

                        // GroupLayout pairs the tree with the info table and RepairTable pairs it
                        // with the property grid; each case removes the other control from
                        // Panel_FGObject first.
                        switch (infoDisplayType)
                        {
                            case InfoDisplayType.GroupLayout:

                                if (this.Panel_FGObject.Controls.Contains(this.propertyGrid))
                                    this.Panel_FGObject.Controls.Remove(this.propertyGrid);

                                if (!this.Panel_FGObject.Controls.Contains(this.infoTable))
                                    this.Panel_FGObject.Controls.Add(this.infoTable);

                                break;
                            case InfoDisplayType.RepairTable:

                                if (this.Panel_FGObject.Controls.Contains(this.infoTable))
                                    this.Panel_FGObject.Controls.Remove(this.infoTable);

                                if (!this.Panel_FGObject.Controls.Contains(this.propertyGrid))
                                    this.Panel_FGObject.Controls.Add(this.propertyGrid);

                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Any other fault-group display type shows only the tree grid, placed
                        // directly in Panel_Bottom with the split container and detail controls
                        // removed.
                        Control.ControlCollection bottomControls = this.Panel_Bottom.Controls;
                        Control[] controlsToRemove = new Control[3] { this.propertyGrid, this.infoTable, this.fgSplitContainer };
                        RemoveAsRequired(bottomControls, controlsToRemove);

                        if (!this.Panel_Bottom.Controls.Contains(this.fgTreeGridView))
                            this.Panel_Bottom.Controls.Add(this.fgTreeGridView);
                    }
                }
                else
                {
                    // Designs that are not fault-group tables never show the tree grid.
                    // PropertyGrid uses the property grid; Table, GroupLayout and RepairTable all
                    // use the info table.
                    Control.ControlCollection bottomControls = this.Panel_Bottom.Controls;
                    Control[] controlsToRemove = new Control[2] { this.fgTreeGridView, this.fgSplitContainer };
                    RemoveAsRequired(bottomControls, controlsToRemove);

                    switch (infoDisplayType)
                    {
                        case InfoDisplayType.DoNotDisplay:
                            break;
                        case InfoDisplayType.PropertyGrid:
                            if (!this.Panel_Bottom.Controls.Contains(this.propertyGrid))
                                this.Panel_Bottom.Controls.Add(this.propertyGrid);
                            break;
                        case InfoDisplayType.Table:
                        case InfoDisplayType.GroupLayout:
                        case InfoDisplayType.RepairTable:
                            if (!this.Panel_Bottom.Controls.Contains(this.infoTable))
                                this.Panel_Bottom.Controls.Add(this.infoTable);
                            break;
                        default:
                            break;
                    }
                }

                // DoNotDisplay empties Panel_Bottom of all four controls and collapses it; every
                // other display type makes sure the bottom panel is expanded again.
                if (this.InfoDesign.InfoDisplayType == InfoDisplayType.DoNotDisplay)
                {
                    Control.ControlCollection bottomControls = this.Panel_Bottom.Controls;
                    Control[] controlsToRemove = new Control[4] { this.propertyGrid, this.infoTable, this.fgTreeGridView, this.fgSplitContainer };
                    RemoveAsRequired(bottomControls, controlsToRemove);

                    if (!this.Panel_Bottom.Collapsed)
                        this.Panel_Bottom.Collapsed = true;
                }
                else
                {
                    if (this.Panel_Bottom.Collapsed)
                        this.Panel_Bottom.Collapsed = false;
                }

                // These are set on every full refresh; RefreshItemData later hides the info table
                // again when the property grid is used.
                this.fgSplitContainer.Visible = true;
                this.infoTable.Visible = true;
                this.fgTreeGridView.Dock = DockStyle.Fill;
                this.infoTable.Dock = DockStyle.Fill;
                this.fgSplitContainer.Dock = DockStyle.Fill;

                this.objectNameControl.UpdateLabels();
                // Labels count as shown when the label table has a positive height after
                // UpdateLabels. The description is shown only when the design asks for it without
                // a label.
                bool showLabels = this.objectNameControl.objectNameTable1.Size.Height > 0;
                bool showDescription = this.infoDesign.DisplayDescription && this.infoDesign.DescriptionLocation == DisplayLocation.NotLabeled;

                this.objectNameControl.ResizeToFitTable();

                // Three top-panel cases follow: description only, labels only, or both stacked.
                // With neither, Panel_Top is collapsed.
                if (showLabels || showDescription)
                {
                    this.Panel_Top.Collapsed = false;

                    if (!showLabels)
                    {
                        if (this.objectNameControl.Visible)
                            this.objectNameControl.Visible = false;

                        if (!this.DescriptionView.Visible)
                            this.DescriptionView.Visible = true;

                        // The description alone fills Panel_Top from its origin, without a border.
                        if (this.DescriptionView.Location != Point.Empty)
                            this.DescriptionView.Location = Point.Empty;

                        if (this.DescriptionView.Size != this.Panel_Top.Size)
                            this.DescriptionView.Size = this.Panel_Top.Size;

                        this.DescriptionView.BorderStyle = BorderStyle.None;

                        // Description-only height is 0.64 of fi_height for Object designs and 0.97
                        // otherwise, rounded up; with fi_height 50 that is ceil(32.0) = 32 or
                        // ceil(48.5) = 49.
                        int calculatedHeight = (this.infoDesign.InfoType == InfoType.Object) ? (int)Math.Ceiling(0.64 * fi_height) : (int)Math.Ceiling(0.97 * fi_height);
                        this.Panel_Top.SizeInfo.AbsoluteSize = new System.Drawing.Size(0, calculatedHeight);

                        // A visible splitter of width 8 separates the description from the bottom
                        // panel in this case.
                        this.mainContainer.SplitterWidth = 8;

                        if (this.mainContainer.SplitPanels.Count > 0)
                        {
                            this.mainContainer.SplitPanels[0].Collapsed = false;
                            this.mainContainer.SplitPanels[0].Visibility = ElementVisibility.Visible;
                        }
                    }

                    else if (!showDescription)
                    {
                        if (!this.objectNameControl.Visible)
                            this.objectNameControl.Visible = true;

                        if (this.DescriptionView.Visible)
                            this.DescriptionView.Visible = false;

                        if (this.objectNameControl.Location != Point.Empty)
                            this.objectNameControl.Location = Point.Empty;

                        this.objectNameControl.ResizeToFitTable();
                        int nameControlHeight = this.objectNameControl.Height;

                        // In the labels-only case the splitter width is 0 and the first split
                        // panel is collapsed. Panel_Top is given an absolute height equal to the
                        // name table's, and Panel_Bottom takes the remaining space.
                        this.mainContainer.SplitterWidth = 0;

                        if (this.mainContainer.SplitPanels.Count > 0)
                        {
                            this.mainContainer.SplitPanels[0].Collapsed = true;
                            this.mainContainer.SplitPanels[0].Visibility = ElementVisibility.Collapsed;
                        }

                        this.Panel_Top.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;
                        this.Panel_Top.SizeInfo.AbsoluteSize = new System.Drawing.Size(0, nameControlHeight);
                        this.Panel_Bottom.SizeInfo.SizeMode = SplitPanelSizeMode.Fill;
                    }
                    else
                    {
                        // Combined height is the name table height plus 0.19 of fi_height for
                        // Object designs or 0.64 otherwise, rounded up. With a table height of 40
                        // and fi_height 50, an Object design gets 40 + ceil(9.5) = 50.
                        int nameControlHeight = this.objectNameControl.Height +
                            ((this.infoDesign.InfoType == InfoType.Object) ?
                            (int)Math.Ceiling(0.19 * fi_height) :
                            (int)Math.Ceiling(0.64 * fi_height));

                        if (!this.objectNameControl.Visible)
                            this.objectNameControl.Visible = true;

                        if (!this.DescriptionView.Visible)
                            this.DescriptionView.Visible = true;

                        if (this.objectNameControl.Location != Point.Empty)
                            this.objectNameControl.Location = Point.Empty;

                        // The description starts directly under the name table, so its Top equals
                        // the table height.
                        Point descriptionPoint = new Point(0, this.objectNameControl.Location.Y + this.objectNameControl.Height);

                        if (this.DescriptionView.Location != descriptionPoint)
                            this.DescriptionView.Location = descriptionPoint;

                        // Continuing the example, the description is the panel width wide and 50 -
                        // 40 = 10 high, filling what is left under the labels.
                        Size descriptionSize = new Size(this.Panel_Top.Width, nameControlHeight - this.DescriptionView.Top);

                        if (this.DescriptionView.Size != descriptionSize)
                            this.DescriptionView.Size = descriptionSize;

                        // A single border is drawn only when the description sits under the
                        // labels; alone it has none.
                        this.DescriptionView.BorderStyle = BorderStyle.FixedSingle;

                        this.mainContainer.SplitterWidth = 8;

                        if (this.mainContainer.SplitPanels.Count > 0)
                        {
                            this.mainContainer.SplitPanels[0].Collapsed = false;
                            this.mainContainer.SplitPanels[0].Visibility = ElementVisibility.Visible;
                        }

                        this.Panel_Top.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;
                        this.Panel_Top.SizeInfo.AbsoluteSize = new System.Drawing.Size(0, nameControlHeight);
                    }
                }
                else
                {
                    // With neither labels nor description, the top panel is collapsed and the
                    // bottom panel takes the whole height.
                    this.Panel_Top.Collapsed = true;
                }
            }

            // Cleared before the data refresh, so calls made during the steps below are not
            // blocked by the guard.
            this.refreshInProcess = false;

            // Tree rows are rebuilt for every fault-group design, including calls with
            // refreshInfoData false, so a new object or selection shows current rows.
            if (infoType == InfoType.FaultGroupTable)
                this.fgTreeGridView.RebuildDataRows();

            RefreshItemData();

            bool refreshObjectData = false;

            // The labels are refilled when the name is shown unlabeled, or, for Object designs,
            // when the context or repair item is shown unlabeled.
            if (this.infoDesign.DisplayName && this.infoDesign.NameLocation == DisplayLocation.NotLabeled)
                refreshObjectData = true;

            if (!refreshObjectData && this.infoDesign.InfoType == InfoType.Object)
            {
                // An Object design is expected to be an ObjectInfoDesign here, since its context
                // and repair-item settings are read without a null check.
                ObjectInfoDesign objectInfoDesign = this.infoDesign as ObjectInfoDesign;

                if ((objectInfoDesign.DisplayContext && objectInfoDesign.ContextLocation == DisplayLocation.NotLabeled) ||
                    (objectInfoDesign.DisplayRepairItem && objectInfoDesign.RepairItemLocation == DisplayLocation.NotLabeled))
                {
                    refreshObjectData = true;
                }
            }

            if (refreshObjectData)
                this.FillObjectData();

            // The description is refreshed only when it is displayed unlabeled, and
            // RefreshDescription may still skip reloading if the same source is already loaded.
            if (this.infoDesign.DisplayDescription && this.infoDesign.DescriptionLocation == DisplayLocation.NotLabeled)
                this.RefreshDescription();

            // Forces a layout pass, which runs DoLayout through the custom layout engine to fit
            // the controls to their new panels.
            this.PerformLayout();
        }

        /// <summary>
        /// Shows and fills the control that matches the display type. PropertyGrid hides the table
        /// and clears its rows. Table fills the table without group headers or repair items.
        /// GroupLayout and RepairTable fill it with both. DoNotDisplay changes nothing.
        /// </summary>
        private void RefreshItemData()
        {
            // infoDesign must be non-null; UpdateLayout, the only caller shown, returns earlier
            // when it is null.
            InfoDisplayType type = infoDesign.InfoDisplayType;
            switch (type)
            {
                case InfoDisplayType.PropertyGrid:
                    this.infoTable.Visible = false;
                    this.propertyGrid.FillInfoByType(this.infoDesign.InfoDisplayType);
                    // The table rows are cleared after the grid is filled, so the hidden table
                    // holds no stale rows.
                    this.infoTable.Rows.Clear();
                    this.propertyGrid.Visible = true;
                    break;
                case InfoDisplayType.Table:
                    this.propertyGrid.Visible = false;
                    this.infoTable.Rows.Clear();
                    this.infoTable.ShowGroupHeaders = false;
                    this.infoTable.ShowRepairItems = false;
                    this.infoTable.FillInfoByType();
                    this.infoTable.Visible = true;
                    break;
                case InfoDisplayType.GroupLayout:
                case InfoDisplayType.RepairTable:
                    this.propertyGrid.Visible = false;
                    this.infoTable.Rows.Clear();
                    this.infoTable.ShowGroupHeaders = true;
                    this.infoTable.ShowRepairItems = true;
                    this.infoTable.FillInfoByType();
                    this.infoTable.Visible = true;
                    break;
                case InfoDisplayType.DoNotDisplay:
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns the object whose attributes belong to a given context. A null object or a Test
        /// is returned as it is, and so is any object for contexts other than RepairItem. For
        /// RepairItem it gives null without project data. Otherwise it gives the resolved item
        /// selected in the tree for fault-group tables, or the repair root item of the shown
        /// object.
        /// </summary>
        public IInfoObject ResolveInfoObject(ItemContext context)
        {
            if (infoObject == null || infoObject is Test)
                return infoObject;

            if (context != ItemContext.RepairItem)
                return infoObject;

            if (_design == null)
                return null;

            if (this.infoDesign.InfoType == InfoType.FaultGroupTable)
                return _design.ResolveDisplayItem(SelectedItem);

            return this._design.GetRepairRootItem(this.infoObject as IItemObject);
        }

        /// <summary>
        /// Looks up the attribute named by the description's source, in the description's context.
        /// </summary>
        internal object GetAttrValue(InfoDescription description)
        {
            return GetAttrValue(description.Source.Name, description.Context);
        }

        /// <summary>
        /// Scans the attributes of the object resolved for the context and takes the first whose
        /// template name matches exactly (ordinal, case-sensitive). A missing object, a missing
        /// collection, no match or a null value all give string.Empty, so callers never receive
        /// null.
        /// </summary>
        internal object GetAttrValue(string name, ItemContext context)
        {
            IInfoObject wkItem = null;
            object attrValue = null;
            wkItem = ResolveInfoObject(context);
            IInfoObject obj = wkItem;
            if (obj is null)
            {
                return string.Empty;
            }

            EVRALIX.Project.Types.AttributeCollection oc = obj.Attributes;
            if (oc is null)
            {
                return string.Empty;
            }

            foreach(Attr attr in oc)
            {
                if (string.Equals(attr.Template.Name, name))
                {
                    attrValue = attr.Value.AttrValue;
                    break;
                }
            }
            return (attrValue == null) ? string.Empty : attrValue;
        }
        #region fields      
        /// <summary>
        /// Public description control placed in Panel_Top; RefreshDescription loads its text and
        /// UpdateLayout and ResizeMainContainerPanels set its position and size.
        /// </summary>
        public DescriptionControl DescriptionView;
        /// <summary>
        /// Tree grid that lives either in Panel_FGTable or directly in Panel_Bottom, depending on
        /// the fault-group display type.
        /// </summary>
        private FaultGroupTreeGridView fgTreeGridView;
        /// <summary>
        /// Root split container added to the panel itself; DoLayout sizes it to the whole control.
        /// </summary>
        private RadSplitContainer mainContainer;
        private SplitPanel Panel_Top;
        private SplitPanel Panel_Bottom;
        /// <summary>
        /// Pairs the tree grid with a detail control; it is inside Panel_Bottom only for
        /// fault-group tables shown as RepairTable or GroupLayout.
        /// </summary>
        private RadSplitContainer fgSplitContainer;
        private SplitPanel Panel_FGTable;
        private SplitPanel Panel_FGObject;
        /// <summary>
        /// Set only by ApplyInfo; null makes RefreshDescription use the planning view source type.
        /// </summary>
        private DescriptionSource descriptionSource;
        private bool refreshInProcess;
        /// <summary>
        /// Created on first request by the LayoutEngine property and reused afterwards.
        /// </summary>
        private LayoutEngine layoutEngine;
        private System.ComponentModel.IContainer components;
        private EVRALIXWorkbenchTheme WBTheme;
        #endregion
        /// <summary>
        /// WinForms asks this property for the engine on each layout pass; creating it lazily makes
        /// it available even when asked for before the constructor body runs.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (this.layoutEngine == null)
                    this.layoutEngine = new CustomLayoutEngine();

                return this.layoutEngine;
            }
        }

        /// <summary>
        /// Pins the main controls to their parents' origin and sizes mainContainer to the whole
        /// panel. When the split container is in Panel_Bottom, it fills that panel and the
        /// fault-group panels are fitted. The top panel contents are always refitted last.
        /// </summary>
        private void DoLayout()
        {
            int pixelWidth = 0, pixelHeight = 0;
            float widthInches = 0, heightInches = 0;
            LayoutMetricsProvider.GetFontMetricInches(this, ref widthInches, ref heightInches, LayoutMetricsProvider.DefaultFontSize, ref pixelWidth, ref pixelHeight);

            if (this.mainContainer.Location != Point.Empty)
                this.mainContainer.Location = Point.Empty;

            if (this.objectNameControl.Location != Point.Empty)
                this.objectNameControl.Location = Point.Empty;

            if (this.propertyGrid.Location != Point.Empty)
                this.propertyGrid.Location = Point.Empty;

            if (this.infoTable.Location != Point.Empty)
                this.infoTable.Location = Point.Empty;

            // Only the left edge is reset because the description's top depends on whether the
            // name table sits above it.
            if (this.DescriptionView.Left != 0)
                this.DescriptionView.Left = 0;

            if (this.Controls.Contains(this.mainContainer))
            {
                if (this.Controls.Contains(this.mainContainer))
                {
                    if (this.mainContainer.Size != this.Size)
                        this.mainContainer.Size = this.Size;
                }
            }

            // The split container is present only for fault-group tables in RepairTable or
            // GroupLayout mode; otherwise the tree grid, if shown, is sized by
            // ResizeFaultGroupPanels without this step.
            if (this.Panel_Bottom.Controls.Contains(this.fgSplitContainer))
            {
                
                if (this.fgSplitContainer.Location != Point.Empty)
                    this.fgSplitContainer.Location = Point.Empty;

                if (this.fgTreeGridView.Location != Point.Empty)
                    this.fgTreeGridView.Location = Point.Empty;

                if (this.fgSplitContainer.Size != this.Panel_Bottom.Size)
                    this.fgSplitContainer.Size = this.Panel_Bottom.Size;

                this.ResizeFaultGroupPanels();
            }

            this.ResizeMainContainerPanels();
        }

        /// <summary>
        /// Fits the name table and description to Panel_Top's width. When both are visible, the
        /// description fills the height under the name table. When only the labels are visible,
        /// Panel_Top's absolute height is set to the table's bottom. When only the description is
        /// visible, it fills the panel.
        /// </summary>
        private void ResizeMainContainerPanels()
        {
            Size size = this.Panel_Top.Size;

            int newWidth = size.Width;
            if (this.objectNameControl.Width != newWidth) {
                this.objectNameControl.Width = newWidth;
            }

            if (this.DescriptionView.Width != newWidth)
            {
                this.DescriptionView.Width = newWidth;
            }

            if (this.objectNameControl.Visible)
            {
                if (this.DescriptionView.Visible)
                {
                    // With Panel_Top 300 by 120 and the name table's bottom at 40, the description
                    // gets Top 40 and Height 80.
                    int newTop = this.objectNameControl.Bottom;
                    if (this.DescriptionView.Top != newTop)
                        this.DescriptionView.Top = newTop;

                    size = this.Panel_Top.Size;
                    int newHeight = size.Height - this.DescriptionView.Top;

                    if (this.DescriptionView.Height != newHeight)
                        this.DescriptionView.Height = newHeight;
                }
                else
                {
                    if (this.Panel_Top.SizeInfo.SizeMode != SplitPanelSizeMode.Absolute)
                        this.Panel_Top.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;

                    // Setting the absolute size to the table's bottom makes the top panel exactly
                    // as tall as the labels.
                    size = new Size(this.Panel_Top.Width, this.objectNameControl.Bottom);

                    if (this.Panel_Top.SizeInfo.AbsoluteSize != size)
                        this.Panel_Top.SizeInfo.AbsoluteSize = size;
                }

                // The size is read again because changing the absolute size may have resized
                // Panel_Top.
                size = this.Panel_Top.Size;
                if (this.objectNameControl.Width != size.Width)
                {
                    ObjectNameTableControl wkControl = this.objectNameControl;
                    size = this.Panel_Top.Size;

                    wkControl.Width = size.Width;
                }
                return;
            }

            // With neither control visible there is nothing to fit.
            if (!this.DescriptionView.Visible)
                return;

            if (this.DescriptionView.Top != 0)
                this.DescriptionView.Top = 0;

            if (this.DescriptionView.Size != this.Panel_Top.Size)
                this.DescriptionView.Size = this.Panel_Top.Size;
        }

        /// <summary>
        /// Sizes the tree grid to whichever panel currently holds it, either Panel_FGTable or
        /// Panel_Bottom; a grid in neither is left alone. If mainContainer is hosted anywhere
        /// inside Panel_FGObject it is sized to that panel too.
        /// </summary>
        private void ResizeFaultGroupPanels()
        {
            if (this.Panel_FGTable.Controls.Contains(this.fgTreeGridView))
            {
                if (this.fgTreeGridView.Size != this.Panel_FGTable.Size)
                    this.fgTreeGridView.Size = this.Panel_FGTable.Size;
            }
            else if (this.Panel_Bottom.Controls.Contains(this.fgTreeGridView))
            {
                if (this.fgTreeGridView.Size != this.Panel_Bottom.Size)
                    this.fgTreeGridView.Size = this.Panel_Bottom.Size;
            }

            // Control.Contains checks all descendants, not only direct children, so a
            // mainContainer nested deeper inside Panel_FGObject is also found.
            if (this.Panel_FGObject.Contains(this.mainContainer))
            {
                if (this.mainContainer.Size != this.Panel_FGObject.Size)
                    this.mainContainer.Size = this.Panel_FGObject.Size;
            }
        }

        /// <summary>
        /// Does nothing; resizing is handled through the layout passes that run DoLayout.
        /// </summary>
        private void InfoPanel_Resize(object sender, EventArgs e)
        {
        }


        #region Dispose
        /// <summary>
        /// Empties the property grid and the table before disposing the child controls explicitly.
        /// Controls that UpdateLayout has removed from every panel are not in any Controls
        /// collection, so only these calls dispose them. The IsDisposed checks avoid disposing a
        /// control twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // release only managed resources in Dispose
            if (disposing)
            {
                if (propertyGrid != null)
                {
                    this.propertyGrid.ClearProperties();
                }

                if (infoTable != null)
                    infoTable.ClearRows();

                if (components != null)
                    components.Dispose();

                if (this.DescriptionView != null)
                {
                    if (!this.DescriptionView.IsDisposed)
                        this.DescriptionView.Dispose();
                }

                if (this.fgTreeGridView != null)
                {
                    if (!this.fgTreeGridView.IsDisposed)
                        this.fgTreeGridView.Dispose();
                }

                if (this.objectNameControl != null)
                {
                    if (!this.objectNameControl.IsDisposed)
                        this.objectNameControl.Dispose();
                }

                if (this.propertyGrid != null)
                {
                    if (!this.propertyGrid.IsDisposed)
                        this.propertyGrid.Dispose();
                }

                if (infoTable != null)
                    if (!infoTable.IsDisposed)
                        this.infoTable.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Designer Code
        /// <summary>
        /// Creates the theme object and sets the control's name and default 500 by 500 size.
        /// AutoScaleMode None keeps sizes from being scaled automatically. Layout is suspended
        /// around these settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.WBTheme = new EVRALIXWorkbenchTheme();
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "InfoPanel";
            this.Size = new System.Drawing.Size(500, 500);
            this.Resize += new System.EventHandler(this.InfoPanel_Resize);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
