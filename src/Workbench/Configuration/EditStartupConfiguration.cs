/*
 * Edits a diagnostic's startup settings in a WinForms user control: the startup mode, the default
 * layout, which panels open and where they dock, two feature flags, pane proportions and
 * resolution history options. Assigning Diagnostic subscribes to the model's layout-change event
 * and calls BindValues. BindValues blanks every control and then copies the model's values in, and
 * each control's change handler writes a new value straight back into the model. Two flags,
 * clearingValues and settingValues, are raised while the code itself fills controls, and the field
 * and panel handlers return before touching the model while either is set, so programmatic fills
 * are not written back as edits. Choosing a startup mode by hand resets the panel defaults and
 * feature flags, seeds mode-specific panels, and then re-reads the panel checkboxes from the
 * model. InitializeComponent creates the controls and InitializeLayout positions them by hand on
 * load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EVRALIX.Project.Scripting;

using EVRALIX.Project.Views;
using EVRALIX.Enums;
namespace EVRALIX.Workbench.Configuration 
{
    internal partial class EditStartupConfiguration : UserControl
    {
        /// <summary>
        /// The model being edited; when it is null, BindValues leaves every control blank.
        /// </summary>
        WorkbenchDiagnostic diagnostic;
        /// <summary>
        /// Raised while controls are being reset to empty, so that the resets don't reach the model
        /// through the change handlers.
        /// </summary>
        bool clearingValues;
        /// <summary>
        /// Raised while controls are filled from the model (in BindValues and in the layout list
        /// rebuild); handlers check it together with clearingValues.
        /// </summary>
        bool settingValues;
        /// <summary>
        /// Set only around the ClearCustomPanelValues call in the startup mode handler; while it is
        /// set, BindValues keeps the current startup mode selection instead of nulling it.
        /// </summary>
        bool ChangingStartupMode;

        /// <summary>
        /// Assigning the same instance does nothing. Otherwise the LayoutChanged subscription moves
        /// from the old model to the new one before rebinding, so later layout changes on a
        /// detached model no longer refresh this control's list.
        /// </summary>
        public WorkbenchDiagnostic Diagnostic
        {
            get { return diagnostic; }
            set 
            {
                if (diagnostic == value) return;

                if (diagnostic != null) diagnostic.Layouts.LayoutChanged -= Layouts_CollectionChanged;
                diagnostic = value;                
                if (diagnostic != null) diagnostic.Layouts.LayoutChanged += Layouts_CollectionChanged;

                // Rebinds even when the new value is null, which leaves every control cleared.
                BindValues();
            }
        }

        /// <summary>
        /// Rebuilds the default layout list from the model's layouts when they change, then
        /// reselects the item that was selected before.
        /// </summary>
        void Layouts_CollectionChanged(object sender, EventArgs e)
        {
            settingValues = true;
            // Captured before Clear, because Clear empties the selection.
            object selected = ComboBox_DefaultLayout.SelectedItem;
            ComboBox_DefaultLayout.Items.Clear();            
            ComboBox_DefaultLayout.Items.AddRange(diagnostic.Layouts.ToArray());
            // The flag is lowered before the reselect. The default layout handler therefore treats
            // the reselect as a selection, compares IDs and writes nothing when the ID is
            // unchanged.
            settingValues = false;

            ComboBox_DefaultLayout.SelectedItem = selected;
        }

        public EditStartupConfiguration()
        {
            // The combo boxes are filled after InitializeComponent, because the controls don't
            // exist before it runs.
            InitializeComponent();
            InitializeComboBoxes();
        }

        /// <summary>
        /// Fills each list with the enum values themselves, boxed. A later assignment such as
        /// SelectedItem = diagnostic.Startup.Mode finds the matching item by value equality, and
        /// the Format handlers turn the values into text.
        /// </summary>
        void InitializeComboBoxes()
        {
            // Only this list is cleared first; the resolution history lists below are appended to,
            // and in this code this method is called only from the constructor.
            ComboBox_StartupMode.Items.Clear();

            foreach(OperatingMode mode in Enum.GetValues(typeof(OperatingMode)))
            {
                ComboBox_StartupMode.Items.Add(mode);
            }


            // Each of the nine docking combos gets the same full DockLocation list. A combo's
            // selection is set to null whenever its matching checkbox is unchecked.
            SetupDockLocationComboBox(ComboBox_DockingGuidedTroubleshooting);
            SetupDockLocationComboBox(ComboBox_TicketDocking);
            SetupDockLocationComboBox(ComboBox_DockingProperties);
            SetupDockLocationComboBox(ComboBox_DockingManualTestEntry);
            SetupDockLocationComboBox(ComboBox_DockingMonitorController);
            SetupDockLocationComboBox(ComboBox_SuspectedConnectionsList);
            SetupDockLocationComboBox(ComboBox_ResolutionHistoryDocking);
            SetupDockLocationComboBox(ComboBox_DockingSuspectList);
            SetupDockLocationComboBox(ComboBox_DockingIsolationSequence);

            foreach(ResolutionHistoryMethod method in Enum.GetValues(typeof(ResolutionHistoryMethod)))
            {
                ComboBox_ResolutionHistoryMethod.Items.Add(method);
            }

            foreach(DateRange range in Enum.GetValues(typeof(DateRange)))
            {
                ComboBox_ResolutionHistoryDateRange.Items.Add(range);
            }
        }

        /// <summary>
        /// Replaces the combo's items with every DockLocation value, in declaration order.
        /// </summary>
        void SetupDockLocationComboBox(ComboBox combobox)
        {
            combobox.Items.Clear();
            foreach (DockLocation peice in Enum.GetValues(typeof(DockLocation)))
            {
                combobox.Items.Add(peice);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs once on load. Every position it sets is derived from other controls' sizes, so
            // it runs after construction rather than in the designer code.
            InitializeLayout();      
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            LayoutControls();
            
        }

        /// <summary>
        /// Places every control by hand in pixels with 6-pixel gaps. Labels are right-aligned to
        /// one reference label in their column, input controls start 6 px past it, and each label
        /// is centred vertically on its control. Horizontal positions are set first, then rows from
        /// top to bottom, each top taken from the bottom of the row above, so reordering statements
        /// would read stale values.
        /// </summary>
        void InitializeLayout()
        {
            SuspendLayout();

            Label_DefaultLayout.Left = GroupBox_CustomPanels.Left = GroupBox_ActiveFeatures.Left = 6;
            // Right-aligns the startup label to the default layout label. For example, if
            // Label_DefaultLayout is at Left 6 with Width 90 it ends at 96, so an 80-wide startup
            // label starts at 16 and both combos start at 102.
            Label_StartupMode.Left = Label_DefaultLayout.Right - Label_StartupMode.Width;

            CheckBox_DisplayGuidedTroubleshooting.Left = CheckBox_DisplayIsolationSequence.Left = CheckBox_DisplayMonitorController.Left = CheckBox_DisplayProperties.Left = CheckBox_DisplaySuspectList.Left = CheckBox_DisplayTestEntry.Left = CheckBox_ModeMonitor.Left = CheckBox_ModeViewToolTips.Left = CheckBox_SuspectedConnectionsList.Left = CheckBox_TicketDocking.Left = CheckBox_ResolutionHistory.Left = 6;

            ComboBox_StartupMode.Left = ComboBox_DefaultLayout.Left = Label_StartupMode.Right + 6;

            // The docking combo column starts 6 px right of the guided troubleshooting checkbox,
            // so that checkbox's width sets the column for all nine rows.
            ComboBox_DockingGuidedTroubleshooting.Left = ComboBox_DockingIsolationSequence.Left = ComboBox_DockingManualTestEntry.Left = ComboBox_DockingMonitorController.Left = ComboBox_DockingProperties.Left = ComboBox_DockingSuspectList.Left = ComboBox_SuspectedConnectionsList.Left = ComboBox_TicketDocking.Left = ComboBox_ResolutionHistoryDocking.Left = CheckBox_DisplayGuidedTroubleshooting.Right + 6;

            // Centres the docking header over the combo column. For example, a 120-wide combo at
            // 200 and a 60-wide label put the label at 200 + (120 - 60) / 2 = 230.
            this.Label_PanelDocking.Left = ComboBox_DockingGuidedTroubleshooting.Left + (ComboBox_DockingGuidedTroubleshooting.Width - Label_PanelDocking.Width) / 2;

            // The custom panels box extends 25 px past its combos, not 6 px like the other boxes.
            this.GroupBox_CustomPanels.Width = ComboBox_DockingGuidedTroubleshooting.Right + 25;
            this.GroupBox_ActiveFeatures.Width = this.CheckBox_ModeMonitor.Right + 6;

            this.GroupBox_ResolutionHistoryStartup.Left = GroupBox_ActiveFeatures.Right + 6;
            this.Label_ResolutionHistoryDateRange.Left = 6;

            // The date range label fixes the right edge of the label column in the resolution
            // history box, and the method label is right-aligned to it.
            int width_labels = this.Label_ResolutionHistoryDateRange.Right;

            this.Label_ResolutionHistoryMethod.Left = width_labels - this.Label_ResolutionHistoryMethod.Width;
            this.ComboBox_ResolutionHistoryDateRange.Left = this.ComboBox_ResolutionHistoryMethod.Left = width_labels + 6;

            this.Label_ResolutionHistoryCount.Left = this.ComboBox_ResolutionHistoryMethod.Right + 6;

            this.TextBox_ResolutionHistoryCount.Left = this.Label_ResolutionHistoryCount.Right + 6;

            this.GroupBox_ResolutionHistoryStartup.Width = TextBox_ResolutionHistoryCount.Right + 6;

            // In the vertical proportion box, the left labels are right-aligned to the bottom-left
            // label and followed by a text box column; the right labels are aligned to the
            // bottom-right label and followed by a second text box column.
            Label_BottomLeft.Left = Label_RightPanels.Left = 6;
            Label_TopLeft.Left = Label_BottomLeft.Right - Label_TopLeft.Width;
            Label_MiddleLeft.Left = Label_BottomLeft.Right - Label_MiddleLeft.Width;

            TextBox_TopLeft.Left = TextBox_MiddleLeft.Left = TextBox_BottomLeft.Left = Label_TopLeft.Right + 6;

            Label_BottomRight.Left = TextBox_BottomLeft.Right + 6;
            Label_TopRight.Left = Label_BottomRight.Right - Label_TopRight.Width;
            Label_MiddleRight.Left = Label_BottomRight.Right - Label_MiddleRight.Width;

            TextBox_TopRight.Left = TextBox_MiddleRight.Left = TextBox_BottomRight.Left = Label_TopRight.Right + 6;

            GroupBox_VerticalProportions.Width = TextBox_TopRight.Right + 6;                                    
            // The horizontal proportion box sits to the right of the vertical one, and its labels
            // align to the right-panels label.
            GroupBox_HorizontalProportions.Left = GroupBox_VerticalProportions.Right + 6;
            
            Label_LeftPanels.Left = Label_RightPanels.Right - Label_LeftPanels.Width;
            Label_Views.Left = Label_RightPanels.Right - Label_Views.Width;

            TextBox_LeftPanels.Left = TextBox_Views.Left = TextBox_RightPanels.Left = Label_LeftPanels.Right + 6;

            GroupBox_HorizontalProportions.Width = TextBox_LeftPanels.Right + 6;

            // The vertical pass begins here: the startup mode row is at 6 and the default layout
            // row sits below it.
            ComboBox_StartupMode.Top = 6;
            // Centres the label on the combo. For example, a 21-high combo and a 13-high label
            // give an offset of (21 - 13) / 2 = 4.
            Label_StartupMode.Top = ComboBox_StartupMode.Top + (ComboBox_StartupMode.Height - Label_StartupMode.Height) / 2;

            ComboBox_DefaultLayout.Top = ComboBox_StartupMode.Bottom + 6;
            Label_DefaultLayout.Top = ComboBox_DefaultLayout.Top + (ComboBox_DefaultLayout.Height - Label_DefaultLayout.Height) / 2;

            GroupBox_CustomPanels.Top = ComboBox_DefaultLayout.Bottom + 6;
            // Rows inside group boxes start at 35 in the box's own coordinates, because these
            // controls are children of the box.
            Label_PanelDocking.Top = 35;
            // Each docking row sits 6 px under the previous one in a chain ending with resolution
            // history. Inserting a row means linking it into this chain.
            this.ComboBox_DockingGuidedTroubleshooting.Top = Label_PanelDocking.Bottom + 6;
            this.CheckBox_DisplayGuidedTroubleshooting.Top = ComboBox_DockingGuidedTroubleshooting.Top + (ComboBox_DockingGuidedTroubleshooting.Height - CheckBox_DisplayGuidedTroubleshooting.Height) / 2;

            this.ComboBox_DockingManualTestEntry.Top = ComboBox_DockingGuidedTroubleshooting.Bottom + 6;
            this.CheckBox_DisplayTestEntry.Top = ComboBox_DockingManualTestEntry.Top + (ComboBox_DockingManualTestEntry.Height - CheckBox_DisplayTestEntry.Height) / 2;

            this.ComboBox_DockingMonitorController.Top = ComboBox_DockingManualTestEntry.Bottom + 6;
            this.CheckBox_DisplayMonitorController.Top = ComboBox_DockingMonitorController.Top + (ComboBox_DockingMonitorController.Height - CheckBox_DisplayMonitorController.Height) / 2;

            this.ComboBox_DockingSuspectList.Top = ComboBox_DockingMonitorController.Bottom + 6;
            this.CheckBox_DisplaySuspectList.Top = ComboBox_DockingSuspectList.Top + (ComboBox_DockingSuspectList.Height - CheckBox_DisplaySuspectList.Height) / 2;

            this.ComboBox_SuspectedConnectionsList.Top = ComboBox_DockingSuspectList.Bottom + 6;
            this.CheckBox_SuspectedConnectionsList.Top = ComboBox_SuspectedConnectionsList.Top + (ComboBox_SuspectedConnectionsList.Height - CheckBox_SuspectedConnectionsList.Height) / 2;

            this.ComboBox_DockingIsolationSequence.Top = ComboBox_SuspectedConnectionsList.Bottom + 6;
            this.CheckBox_DisplayIsolationSequence.Top = ComboBox_DockingIsolationSequence.Top + (ComboBox_DockingIsolationSequence.Height - CheckBox_DisplayIsolationSequence.Height) / 2;

            this.ComboBox_DockingProperties.Top = ComboBox_DockingIsolationSequence.Bottom + 6;
            this.CheckBox_DisplayProperties.Top = ComboBox_DockingProperties.Top + (ComboBox_DockingProperties.Height - CheckBox_DisplayProperties.Height) / 2;

            this.ComboBox_TicketDocking.Top = ComboBox_DockingProperties.Bottom + 6;
            this.CheckBox_TicketDocking.Top = ComboBox_TicketDocking.Top + (ComboBox_TicketDocking.Height - CheckBox_TicketDocking.Height) / 2;

            this.ComboBox_ResolutionHistoryDocking.Top = ComboBox_TicketDocking.Bottom + 6;
            this.CheckBox_ResolutionHistory.Top = ComboBox_ResolutionHistoryDocking.Top + (ComboBox_ResolutionHistoryDocking.Height - CheckBox_ResolutionHistory.Height) / 2;

            // The box's height ends 6 px under its last row, so a new last row must replace the
            // reference here.
            GroupBox_CustomPanels.Height = ComboBox_ResolutionHistoryDocking.Bottom + 6;

            // The features box and the resolution history box share a top, and below they also
            // share a height taken from the resolution history box's last row, so they line up
            // even though the features box holds only two checkboxes.
            GroupBox_ActiveFeatures.Top = GroupBox_ResolutionHistoryStartup.Top = GroupBox_CustomPanels.Bottom + 6;  

            this.CheckBox_ModeMonitor.Top = 35;
            this.CheckBox_ModeViewToolTips.Top = CheckBox_ModeMonitor.Bottom + 6;

            this.ComboBox_ResolutionHistoryMethod.Top = this.TextBox_ResolutionHistoryCount.Top = 35;
            this.Label_ResolutionHistoryCount.Top = this.Label_ResolutionHistoryMethod.Top = ComboBox_ResolutionHistoryMethod.Top + (ComboBox_ResolutionHistoryMethod.Height - Label_ResolutionHistoryCount.Height) / 2;

            this.ComboBox_ResolutionHistoryDateRange.Top = ComboBox_ResolutionHistoryMethod.Bottom + 6;
            Label_ResolutionHistoryDateRange.Top = ComboBox_ResolutionHistoryDateRange.Top + (ComboBox_ResolutionHistoryDateRange.Height - Label_ResolutionHistoryDateRange.Height )/ 2;
            GroupBox_ActiveFeatures.Height = GroupBox_ResolutionHistoryStartup.Height = ComboBox_ResolutionHistoryDateRange.Bottom + 6;

            GroupBox_VerticalProportions.Top = GroupBox_HorizontalProportions.Top = GroupBox_ActiveFeatures.Bottom + 6;

            // The three rows of proportion text boxes are shared across both proportion boxes, so
            // each row's top is set once for all three columns.
            TextBox_TopLeft.Top = TextBox_TopRight.Top = TextBox_LeftPanels.Top = 35;

            TextBox_MiddleLeft.Top = TextBox_MiddleRight.Top = TextBox_Views.Top = TextBox_TopLeft.Bottom + 6;

            TextBox_BottomLeft.Top = TextBox_BottomRight.Top = TextBox_RightPanels.Top = TextBox_MiddleLeft.Bottom + 6;
            GroupBox_VerticalProportions.Height = GroupBox_HorizontalProportions.Height = TextBox_BottomLeft.Bottom + 6;

            // Labels are centred last, because they depend on the final tops of the text boxes.
            Label_TopLeft.Top = Label_TopRight.Top = Label_LeftPanels.Top = TextBox_TopLeft.Top + (TextBox_TopLeft.Height - Label_TopLeft.Height) / 2;

            Label_MiddleLeft.Top = Label_MiddleRight.Top = Label_Views.Top = TextBox_MiddleLeft.Top + (TextBox_MiddleLeft.Height - Label_MiddleLeft.Height) / 2;

            Label_BottomLeft.Top = Label_BottomRight.Top = Label_RightPanels.Top = TextBox_BottomLeft.Top + (TextBox_BottomLeft.Height - Label_BottomLeft.Height) / 2;

            LayoutControls();

            ResumeLayout();
        }

        void LayoutControls()
        {
            SuspendLayout();

            ResumeLayout();
        }

        /// <summary>
        /// Resets every panel, feature and layout control to empty while clearingValues is set.
        /// Unchecking a panel checkbox fires SetCheckPanelLayoutValue, which only disables the
        /// combo and returns because of the flag, so the model's default views are left untouched.
        /// The explicit disables and null selections below still cover checkboxes that were already
        /// unchecked and so raised no event.
        /// </summary>
        void ClearCustomPanelValues()
        {
            clearingValues = true;

            CheckBox_DisplayGuidedTroubleshooting.Checked = false;
            CheckBox_DisplayTestEntry.Checked = false;
            CheckBox_DisplayMonitorController.Checked = false;
            CheckBox_DisplaySuspectList.Checked = false;
            CheckBox_DisplayIsolationSequence.Checked = false;
            CheckBox_DisplayProperties.Checked = false;            
            CheckBox_TicketDocking.Checked = false;
            CheckBox_ResolutionHistory.Checked = false;


            ComboBox_DockingGuidedTroubleshooting.Enabled = false;
            ComboBox_DockingManualTestEntry.Enabled = false;
            ComboBox_DockingMonitorController.Enabled = false;
            ComboBox_DockingSuspectList.Enabled = false;
            ComboBox_DockingIsolationSequence.Enabled = false;
            ComboBox_DockingProperties.Enabled = false;            
            ComboBox_TicketDocking.Enabled = false;
            ComboBox_ResolutionHistoryDocking.Enabled = false;


            ComboBox_DockingGuidedTroubleshooting.SelectedItem = null;
            ComboBox_DockingManualTestEntry.SelectedItem = null;
            ComboBox_DockingMonitorController.SelectedItem = null;
            ComboBox_DockingSuspectList.SelectedItem = null;
            ComboBox_DockingIsolationSequence.SelectedItem = null;
            ComboBox_DockingProperties.SelectedItem = null;
            ComboBox_TicketDocking.SelectedItem = null;
            ComboBox_ResolutionHistoryDocking.SelectedItem = null;

            // diagnostic options
            CheckBox_ModeMonitor.Checked = false;
            CheckBox_ModeViewToolTips.Checked = false;

            CheckBox_SuspectedConnectionsList.Checked = false;
            ComboBox_SuspectedConnectionsList.Enabled = false;
            ComboBox_SuspectedConnectionsList.SelectedItem = null;

            // layout
            ComboBox_DefaultLayout.SelectedItem = null;
            ComboBox_DefaultLayout.Items.Clear();

            TextBox_ResolutionHistoryCount.Text = string.Empty;

            // The method ends with the flag lowered, whatever its value was on entry.
            clearingValues = false;
        }

        /// <summary>
        /// Clears everything, then fills the controls while settingValues is set, provided a
        /// diagnostic with Startup is present. Panel checkboxes aren't set here directly: assigning
        /// the startup mode raises the mode handler, which reads each panel's layout from the model
        /// through BindPanelLayoutValues.
        /// </summary>
        void BindValues()
        {
            // After disposal, a Diagnostic assignment touches no controls.
            if (IsDisposed) return;

            clearingValues = true;
            
            // Nulling the selection makes the later assignment of Startup.Mode a real change, so
            // SelectedIndexChanged fires even when the mode equals the previous one. While
            // ChangingStartupMode is set, the user's new choice is kept instead.
            if (!ChangingStartupMode)
            {
                ComboBox_StartupMode.SelectedItem = null;
            }

            TextBox_LeftPanels.Text = TextBox_Views.Text = TextBox_RightPanels.Text = TextBox_BottomRight.Text = TextBox_MiddleRight.Text = TextBox_TopRight.Text = TextBox_BottomLeft.Text = TextBox_MiddleLeft.Text = TextBox_TopLeft.Text = string.Empty;

            ComboBox_ResolutionHistoryMethod.SelectedItem = null;
            ComboBox_ResolutionHistoryDateRange.SelectedItem = null;
            TextBox_ResolutionHistoryCount.Text = string.Empty;

            ComboBox_DefaultLayout.Items.Clear();
            ComboBox_DefaultLayout.SelectedItem = null;
            // Lowered before ClearCustomPanelValues, which raises and lowers the flag itself.
            clearingValues = false;

            ClearCustomPanelValues();
            
            // With no diagnostic, or with no Startup, the controls stay blank and neither flag is
            // left raised.
            if (diagnostic == null) return;
            if (diagnostic.Startup == null) return;            
            settingValues = true;

            // Raises the startup mode handler while settingValues is set. The handler enables the
            // custom groups according to the mode, skips the reset and the Mode write, and rebinds
            // the panel checkboxes from DefaultViews.
            ComboBox_StartupMode.SelectedItem = diagnostic.Startup.Mode;

            ComboBox_DefaultLayout.Items.AddRange(diagnostic.Layouts.ToArray());
            // The stored ID is resolved to a layout object, so the combo selects the instance that
            // was just added to its items.
            ComboBox_DefaultLayout.SelectedItem = diagnostic.Layouts.GetByID(diagnostic.Startup.DefaultLayoutID);            

            CheckBox_ModeMonitor.Checked = diagnostic.Startup.MonitorModeActive;
            CheckBox_ModeViewToolTips.Checked = diagnostic.Startup.ViewToolTipsActive;

            // Proportions are shown as integer text, and the TextChanged handlers parse them back.
            TextBox_TopLeft.Text = diagnostic.Startup.StartupProportions.TopLeft.ToString();
            TextBox_MiddleLeft.Text = diagnostic.Startup.StartupProportions.MiddleLeft.ToString();
            TextBox_BottomLeft.Text = diagnostic.Startup.StartupProportions.BottomLeft.ToString();
            TextBox_TopRight.Text = diagnostic.Startup.StartupProportions.TopRight.ToString();
            TextBox_MiddleRight.Text = diagnostic.Startup.StartupProportions.MiddleRight.ToString();
            TextBox_BottomRight.Text = diagnostic.Startup.StartupProportions.BottomRight.ToString();
            TextBox_LeftPanels.Text = diagnostic.Startup.StartupProportions.LeftPanels.ToString();
            TextBox_Views.Text = diagnostic.Startup.StartupProportions.Views.ToString();
            TextBox_RightPanels.Text = diagnostic.Startup.StartupProportions.RightPanels.ToString();

            ComboBox_ResolutionHistoryMethod.SelectedItem = diagnostic.Startup.ResolutionHistoryConfiguration.ResolutionHistoryMethod;
            ComboBox_ResolutionHistoryDateRange.SelectedItem = diagnostic.Startup.ResolutionHistoryConfiguration.ResolutionStartDateRange;
            TextBox_ResolutionHistoryCount.Text = diagnostic.Startup.ResolutionHistoryConfiguration.MostRecentCount.ToString();

            settingValues = false;
        }

        /// <summary>
        /// A checkbox ends up ticked exactly when DefaultViews holds a layout for the panel type,
        /// and its combo shows that layout's location or nothing. This method sets no flags itself.
        /// Outside binding, ticking here runs SetCheckPanelLayoutValue, and the combo assignment
        /// runs SetComboBoxValue, which finds the existing layout and writes the location only if
        /// it differs.
        /// </summary>
        void BindPanelLayoutValues(CheckBox checkbox, ComboBox combobox, PanelType panelType)
        {
            if (diagnostic == null) return;
            PanelLayout panelLayout = diagnostic.DefaultViews.GetLayoutForPanelType(panelType);
            checkbox.Checked = panelLayout != null;

            if (checkbox.Checked == false)
            {
                combobox.SelectedItem = null;
                return;
            }

            combobox.SelectedItem = panelLayout.Location;
        }

        /// <summary>
        /// Runs both for the user's choices and for the programmatic selections made by BindValues.
        /// </summary>
        private void ComboBox_StartupMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, such as the one BindValues leaves while clearing, is read as the
            // enum's default value.
            OperatingMode mode = (OperatingMode)(ComboBox_StartupMode.SelectedItem ?? default(OperatingMode));
            // The panel and feature groups are enabled only in Custom mode and disabled for every
            // other mode.
            GroupBox_CustomPanels.Enabled = GroupBox_ActiveFeatures.Enabled = ((mode == OperatingMode.Custom) == true);

            if (diagnostic == null || diagnostic.Startup == null) return;

            // Only a choice made by the user resets the model: the panel controls are cleared,
            // DefaultViews returns to its defaults and both feature flags turn off before the
            // mode's own settings are applied.
            if (!clearingValues && !settingValues)
            {
                ChangingStartupMode = true;
                ClearCustomPanelValues();
                ChangingStartupMode = false;
                diagnostic.DefaultViews.SetDefaults();
                diagnostic.Startup.MonitorModeActive = false;
                diagnostic.Startup.ViewToolTipsActive = false;
            }

            if (diagnostic == null) return;

            
            // EquipmentRepair adds the Entry panel docked left and the TheReview panel docked at
            // the bottom; Monitor turns monitor mode on. Other modes add nothing beyond the
            // defaults.
            if (mode == OperatingMode.EquipmentRepair)
            {
                AddPanelOfType(PanelType.Entry, DockLocation.Left);
                AddPanelOfType(PanelType.TheReview, DockLocation.Bottom);
            }
            else if (mode == OperatingMode.Monitor)
            {
                diagnostic.Startup.MonitorModeActive = true;
            }

            // The mode is stored only for a user choice; during binding it was read from the
            // model.
            if (settingValues == false && clearingValues == false)
            {
                diagnostic.Startup.Mode = mode;
            }

            // Checkboxes and combos are re-read from the model in every case, so they show the
            // defaults and any panels added above.
            BindPanelLayoutValues(CheckBox_DisplayGuidedTroubleshooting, ComboBox_DockingGuidedTroubleshooting, PanelType.Entry);
            BindPanelLayoutValues(CheckBox_DisplayTestEntry, ComboBox_DockingManualTestEntry, PanelType.Information);
            BindPanelLayoutValues(CheckBox_DisplayMonitorController, ComboBox_DockingMonitorController, PanelType.Controller);
            BindPanelLayoutValues(CheckBox_DisplaySuspectList, ComboBox_DockingSuspectList, PanelType.TheReview);
            BindPanelLayoutValues(CheckBox_DisplayIsolationSequence, ComboBox_DockingIsolationSequence, PanelType.Resolution);
            BindPanelLayoutValues(CheckBox_DisplayProperties, ComboBox_DockingProperties, PanelType.Property);
            BindPanelLayoutValues(CheckBox_TicketDocking, ComboBox_TicketDocking, PanelType.Ticket);
            BindPanelLayoutValues(CheckBox_ResolutionHistory, ComboBox_ResolutionHistoryDocking, PanelType.ResolutionHistory);
            BindPanelLayoutValues(CheckBox_SuspectedConnectionsList, ComboBox_SuspectedConnectionsList, PanelType.ConnectionList);

            // These assignments raise the feature handlers, which return without writing because
            // the value already matches the model.
            CheckBox_ModeMonitor.Checked = diagnostic.Startup.MonitorModeActive;
            CheckBox_ModeViewToolTips.Checked = diagnostic.Startup.ViewToolTipsActive;
        }

        /// <summary>
        /// Builds a layout named after the panel type, with the given dock location and otherwise
        /// fixed constructor arguments, and adds it to the default views. With no diagnostic,
        /// nothing is added.
        /// </summary>
        void AddPanelOfType(PanelType panelType, DockLocation dockLocation)
        {
            if (diagnostic == null) return;
            diagnostic.DefaultViews.AddDefault(new PanelLayout(panelType.ToString(), 0, 0, DefaultViewType.Newest, panelType, 0, dockLocation, false, 20, false, true));
        }

        /// <summary>
        /// Handles a panel checkbox toggle. The combo is enabled or disabled on every call, even
        /// during binding, so it always follows its checkbox; the model changes only for user
        /// toggles.
        /// </summary>
        void SetCheckPanelLayoutValue(CheckBox checkbox, ComboBox combobox, PanelType panelType, DockLocation defaultDockingLocation)
        {
            combobox.Enabled = checkbox.Checked;

            if (clearingValues || settingValues) return;

            // Ticking preselects the panel's default dock location, and unticking clears it.
            // Assigning the combo raises SetComboBoxValue, which for a ticked panel with no layout
            // may already add one at that location before the lookup below.
            if (checkbox.Checked)
            {
                combobox.SelectedItem = defaultDockingLocation;
            }
            else
            {
                combobox.SelectedItem = null;
            }

            if (diagnostic == null) return;

            PanelLayout panelLayout = diagnostic.DefaultViews.GetLayoutForPanelType(panelType);
            // If no layout exists yet and the panel is ticked, one is added at the default
            // location.
            if (panelLayout == null)
            {
                if (checkbox.Checked)
                {
                    AddPanelOfType(panelType, defaultDockingLocation);
                    return;
                }                
            }

            if (panelLayout == null) return;

            // Unticking removes the panel's layout from the default views; ticking a panel that
            // already has a layout changes nothing more.
            if (!checkbox.Checked)
            {
                diagnostic.DefaultViews.RemoveDefault(panelLayout);
            }
        }

        /// <summary>
        /// Each panel checkbox maps to a panel type and a default dock side; for example,
        /// Properties docks right and resolution history docks at the top.
        /// </summary>
        private void CheckBox_DisplayGuidedTroubleshooting_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_DisplayGuidedTroubleshooting, ComboBox_DockingGuidedTroubleshooting, PanelType.Entry, DockLocation.Left);
        }

        private void CheckBox_DisplayTestEntry_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_DisplayTestEntry, ComboBox_DockingManualTestEntry, PanelType.Information, DockLocation.Left);
        }

        private void CheckBox_DisplayMonitorController_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_DisplayMonitorController, ComboBox_DockingMonitorController, PanelType.Controller, DockLocation.Left);
        }

        private void CheckBox_DisplaySuspectList_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_DisplaySuspectList, ComboBox_DockingSuspectList, PanelType.TheReview, DockLocation.Bottom);
        }

        private void CheckBox_DisplayIsolationSequence_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_DisplayIsolationSequence, ComboBox_DockingIsolationSequence, PanelType.Resolution, DockLocation.Bottom);
        }

        private void CheckBox_DisplayProperties_CheckedChanged(object sender, EventArgs e)
        {            
            SetCheckPanelLayoutValue(CheckBox_DisplayProperties, ComboBox_DockingProperties, PanelType.Property, DockLocation.Right);
        }

        private void CheckBox_TicketDocking_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_TicketDocking, ComboBox_TicketDocking, PanelType.Ticket, DockLocation.Left);
        }

        private void CheckBox_ResolutionHistory_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_ResolutionHistory, ComboBox_ResolutionHistoryDocking, PanelType.ResolutionHistory, DockLocation.Top);
        }

        /// <summary>
        /// The monitor feature flag is written straight to Startup, ignoring programmatic changes
        /// and writes that would not change the value.
        /// </summary>
        private void CheckBox_ModeMonitor_CheckedChanged(object sender, EventArgs e)
        {
            if (clearingValues || settingValues) return;
            if (diagnostic == null || diagnostic.Startup == null) return;
            if (diagnostic.Startup.MonitorModeActive == CheckBox_ModeMonitor.Checked) return;
            diagnostic.Startup.MonitorModeActive = CheckBox_ModeMonitor.Checked;
        }

        /// <summary>
        /// The view tooltips flag follows the same pattern as the monitor flag.
        /// </summary>
        private void CheckBox_ModeViewToolTips_CheckedChanged(object sender, EventArgs e)
        {
            if (clearingValues || settingValues) return;
            if (diagnostic == null || diagnostic.Startup == null) return;
            if (diagnostic.Startup.ViewToolTipsActive == CheckBox_ModeViewToolTips.Checked) return;
            diagnostic.Startup.ViewToolTipsActive = CheckBox_ModeViewToolTips.Checked;
        }

        /// <summary>
        /// The suspected connections row edits PanelType.ConnectionList and docks at the bottom by
        /// default.
        /// </summary>
        private void CheckBox_SuspectedConnectionsList_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckPanelLayoutValue(CheckBox_SuspectedConnectionsList, ComboBox_SuspectedConnectionsList, PanelType.ConnectionList, DockLocation.Bottom);
        }

        /// <summary>
        /// Writes a chosen dock location into the panel's layout. Nothing happens during binding,
        /// for an unticked panel, or for a null selection, which is what unticking and clearing
        /// assign.
        /// </summary>
        void SetComboBoxValue(CheckBox checkbox, ComboBox combobox, PanelType panelType)
        {
            if (settingValues || clearingValues) return;

            if (checkbox.Checked == false) return;

            if (combobox.SelectedItem == null) return;

            PanelLayout panelLayout = null;
            // The cast holds because the docking combos contain only DockLocation values and null
            // was excluded above.
            DockLocation dockLocation = (DockLocation)combobox.SelectedItem;

            if(diagnostic != null)
            {
                panelLayout = diagnostic.DefaultViews.GetLayoutForPanelType(panelType);
            }

            // A ticked panel with no layout gets one at the chosen location; with no diagnostic,
            // AddPanelOfType adds nothing.
            if (panelLayout == null)
            {
                AddPanelOfType(panelType, dockLocation);
                return;
            }

            // An existing layout is moved only when the chosen location differs from its current
            // one.
            if (panelLayout.Location == dockLocation) return;
            panelLayout.Location = dockLocation;
        }

        /// <summary>
        /// The nine combo handlers use the same pairing of checkbox, combo and panel type as the
        /// checkbox handlers, so both directions edit one layout per panel type.
        /// </summary>
        private void ComboBox_DockingGuidedTroubleshooting_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_DisplayGuidedTroubleshooting, ComboBox_DockingGuidedTroubleshooting, PanelType.Entry);
        }

        private void ComboBox_DockingManualTestEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_DisplayTestEntry, ComboBox_DockingManualTestEntry, PanelType.Information);
        }

        private void ComboBox_DockingMonitorController_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_DisplayMonitorController, ComboBox_DockingMonitorController, PanelType.Controller);
        }

        private void ComboBox_DockingSuspectList_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_DisplaySuspectList, ComboBox_DockingSuspectList, PanelType.TheReview);
        }

        private void ComboBox_DockingIsolationSequence_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_DisplayIsolationSequence, ComboBox_DockingIsolationSequence, PanelType.Resolution);
        }

        private void ComboBox_DockingProperties_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_DisplayProperties, ComboBox_DockingProperties, PanelType.Property);
        }

        private void ComboBox_SuspectedConnectionsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_SuspectedConnectionsList, ComboBox_SuspectedConnectionsList, PanelType.ConnectionList);   
        }

        private void ComboBox_TicketDocking_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_TicketDocking, ComboBox_TicketDocking, PanelType.Ticket);
        }

        private void ComboBox_ResolutionHistoryDocking_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetComboBoxValue(CheckBox_ResolutionHistory, ComboBox_ResolutionHistoryDocking, PanelType.ResolutionHistory);
        }

        /// <summary>
        /// Only the enum's default value is displayed through GetDescription; every other mode
        /// keeps the combo's usual text.
        /// </summary>
        private void ComboBox_StartupMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if ((OperatingMode)e.ListItem == default(OperatingMode))
            {
                e.Value = ((OperatingMode)e.ListItem).GetDescription();
            }            
        }

        /// <summary>
        /// Writes the top-left proportion. Text that doesn't parse as an Int32, such as an empty
        /// box or "12a", is ignored and the model keeps its last value; any parsed integer,
        /// including zero or a negative number, is stored.
        /// </summary>
        private void TextBox_TopLeft_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_TopLeft.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.TopLeft == val) return;

            diagnostic.Startup.StartupProportions.TopLeft = val;
        }

        /// <summary>
        /// Uses the same parse-and-compare pattern for the middle-left proportion: "30" is stored
        /// as 30 unless MiddleLeft is already 30.
        /// </summary>
        private void TextBox_MiddleLeft_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_MiddleLeft.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.MiddleLeft == val) return;

            diagnostic.Startup.StartupProportions.MiddleLeft = val;
        }

        /// <summary>
        /// Sets the bottom-left proportion. Each box is written on its own, without comparing it
        /// against the other proportions.
        /// </summary>
        private void TextBox_BottomLeft_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_BottomLeft.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.BottomLeft == val) return;

            diagnostic.Startup.StartupProportions.BottomLeft = val;
        }

        /// <summary>
        /// Sets the top-right proportion with the same pattern as the left column.
        /// </summary>
        private void TextBox_TopRight_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_TopRight.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.TopRight == val) return;

            diagnostic.Startup.StartupProportions.TopRight = val;
        }
        
        /// <summary>
        /// Sets the middle-right proportion; text that does not parse leaves the stored value
        /// unchanged.
        /// </summary>
        private void TextBox_MiddleRight_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_MiddleRight.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.MiddleRight == val) return;

            diagnostic.Startup.StartupProportions.MiddleRight = val;
        }

        /// <summary>
        /// Sets the bottom-right proportion, writing only when the parsed value differs.
        /// </summary>
        private void TextBox_BottomRight_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_BottomRight.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.BottomRight == val) return;

            diagnostic.Startup.StartupProportions.BottomRight = val;
        }

        /// <summary>
        /// Sets the left-panels share in the horizontal proportions, with the same
        /// parse-and-compare rule.
        /// </summary>
        private void TextBox_LeftPanels_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_LeftPanels.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.LeftPanels == val) return;

            diagnostic.Startup.StartupProportions.LeftPanels = val;
        }

        /// <summary>
        /// Sets the views share; for example, "50" is stored as 50 unless Views already holds 50.
        /// </summary>
        private void TextBox_Views_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_Views.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.Views == val) return;

            diagnostic.Startup.StartupProportions.Views = val;
        }

        /// <summary>
        /// Sets the right-panels share, ignoring writes made while binding or clearing.
        /// </summary>
        private void TextBox_RightPanels_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || clearingValues == true) return;

            if (diagnostic == null || diagnostic.Startup == null) return;

            int val;
            if (!Int32.TryParse(TextBox_RightPanels.Text, out val)) return;

            if (diagnostic.Startup.StartupProportions.RightPanels == val) return;

            diagnostic.Startup.StartupProportions.RightPanels = val;
        }

        /// <summary>
        /// Displays method values through GetDisplayValue; the type test leaves any other item with
        /// its default text.
        /// </summary>
        private void ComboBox_ResolutionHistoryMethod_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is ResolutionHistoryMethod) e.Value = ((ResolutionHistoryMethod)e.ListItem).GetDisplayValue();
        }

        /// <summary>
        /// Displays date range values through GetDisplayValue in the same way.
        /// </summary>
        private void ComboBox_ResolutionHistoryDateRange_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.ListItem is DateRange) e.Value = ((DateRange)e.ListItem).GetDisplayValue();
        }

        /// <summary>
        /// Displays layouts by Name; items that aren't ViewPanelLayout keep their default
        /// formatting.
        /// </summary>
        private void ComboBox_DefaultLayout_Format(object sender, ListControlConvertEventArgs e)
        {
            ViewPanelLayout layout = e.ListItem as ViewPanelLayout;
            if (layout == null) return;
            e.Value = layout.Name;
        }

        /// <summary>
        /// Stores the chosen layout by ID, matching how BindValues looks the layout up with
        /// GetByID.
        /// </summary>
        private void ComboBox_DefaultLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clearingValues || settingValues == true) return;

            if (diagnostic == null) return;

            ViewPanelLayout newDefault = ComboBox_DefaultLayout.SelectedItem as ViewPanelLayout;

            int val = newDefault.ID;

            if (diagnostic.Startup.DefaultLayoutID == val) return;
            diagnostic.Startup.DefaultLayoutID = val;
        }

        private void ComboBox_ResolutionHistoryMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clearingValues || settingValues == true) return;

            if (diagnostic == null) return;

            // A null selection, such as the one left after clearing, fails the type test and is
            // ignored.
            if (!(ComboBox_ResolutionHistoryMethod.SelectedItem is ResolutionHistoryMethod)) return;

            ResolutionHistoryMethod val = (ResolutionHistoryMethod)ComboBox_ResolutionHistoryMethod.SelectedItem;

            ResolutionHistoryConfiguration config = diagnostic.Startup.ResolutionHistoryConfiguration;
            if (config.ResolutionHistoryMethod == val) return;
            config.ResolutionHistoryMethod = val;
        }

        private void ComboBox_ResolutionHistoryDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (clearingValues || settingValues == true) return;

            if (diagnostic == null) return;

            // As with the method combo, a null selection fails the type test and writes nothing.
            if (!(ComboBox_ResolutionHistoryDateRange.SelectedItem is DateRange)) return;

            DateRange val = (DateRange)ComboBox_ResolutionHistoryDateRange.SelectedItem;

            ResolutionHistoryConfiguration config = diagnostic.Startup.ResolutionHistoryConfiguration;
            if (config.ResolutionStartDateRange == val) return;
            config.ResolutionStartDateRange = val;
        }

        /// <summary>
        /// Stores MostRecentCount from the text; for example, "25" becomes 25, while text that
        /// isn't an Int32 leaves the old count.
        /// </summary>
        private void TextBox_ResolutionHistoryCount_TextChanged(object sender, EventArgs e)
        {
            if (clearingValues || settingValues == true) return;

            if (diagnostic == null) return;

            int val;

            if (!Int32.TryParse(TextBox_ResolutionHistoryCount.Text, out val)) return;

            ResolutionHistoryConfiguration config = diagnostic.Startup.ResolutionHistoryConfiguration;
            if (config.MostRecentCount == val) return;
            config.MostRecentCount = val;
        }

        /// <summary>
        /// Disposes the components container when disposing and when it exists, then lets the base
        /// control dispose itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, nests them in their group boxes and wires every event; it sets no
        /// positions or sizes, which InitializeLayout computes on load. AutoScaleMode.None means
        /// those pixel values aren't scaled by the form's font or DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupBox_CustomPanels = new GroupBox();
            this.ComboBox_ResolutionHistoryDocking = new ComboBox();
            this.CheckBox_ResolutionHistory = new CheckBox();
            this.ComboBox_TicketDocking = new ComboBox();
            this.CheckBox_TicketDocking = new CheckBox();
            this.ComboBox_SuspectedConnectionsList = new ComboBox();
            this.CheckBox_SuspectedConnectionsList = new CheckBox();
            this.Label_PanelDocking = new Label();
            this.CheckBox_DisplayMonitorController = new CheckBox();
            this.ComboBox_DockingMonitorController = new ComboBox();
            this.CheckBox_DisplayGuidedTroubleshooting = new CheckBox();
            this.ComboBox_DockingProperties = new ComboBox();
            this.CheckBox_DisplayTestEntry = new CheckBox();
            this.ComboBox_DockingIsolationSequence = new ComboBox();
            this.ComboBox_DockingSuspectList = new ComboBox();
            this.CheckBox_DisplaySuspectList = new CheckBox();
            this.CheckBox_DisplayIsolationSequence = new CheckBox();
            this.ComboBox_DockingManualTestEntry = new ComboBox();
            this.CheckBox_DisplayProperties = new CheckBox();
            this.ComboBox_DockingGuidedTroubleshooting = new ComboBox();
            this.CheckBox_ModeMonitor = new CheckBox();
            this.ComboBox_StartupMode = new ComboBox();
            this.Label_StartupMode = new Label();
            this.GroupBox_ActiveFeatures = new GroupBox();
            this.CheckBox_ModeViewToolTips = new CheckBox();
            this.GroupBox_VerticalProportions = new GroupBox();
            this.Label_BottomRight = new Label();
            this.TextBox_BottomRight = new TextBox();
            this.Label_MiddleRight = new Label();
            this.TextBox_MiddleRight = new TextBox();
            this.Label_TopRight = new Label();
            this.TextBox_TopRight = new TextBox();
            this.Label_BottomLeft = new Label();
            this.TextBox_BottomLeft = new TextBox();
            this.Label_MiddleLeft = new Label();
            this.TextBox_MiddleLeft = new TextBox();
            this.Label_TopLeft = new Label();
            this.TextBox_TopLeft = new TextBox();
            this.Label_LeftPanels = new Label();
            this.GroupBox_HorizontalProportions = new GroupBox();
            this.Label_RightPanels = new Label();
            this.TextBox_RightPanels = new TextBox();
            this.Label_Views = new Label();
            this.TextBox_Views = new TextBox();
            this.TextBox_LeftPanels = new TextBox();
            this.ComboBox_DefaultLayout = new ComboBox();
            this.Label_DefaultLayout = new Label();
            this.GroupBox_ResolutionHistoryStartup = new GroupBox();
            this.TextBox_ResolutionHistoryCount = new TextBox();
            this.Label_ResolutionHistoryCount = new Label();
            this.ComboBox_ResolutionHistoryDateRange = new ComboBox();
            this.Label_ResolutionHistoryDateRange = new Label();
            this.ComboBox_ResolutionHistoryMethod = new ComboBox();
            this.Label_ResolutionHistoryMethod = new Label();
            this.GroupBox_CustomPanels.SuspendLayout();
            this.GroupBox_ActiveFeatures.SuspendLayout();
            this.GroupBox_VerticalProportions.SuspendLayout();
            this.GroupBox_HorizontalProportions.SuspendLayout();
            this.GroupBox_ResolutionHistoryStartup.SuspendLayout();
            this.SuspendLayout();

            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_ResolutionHistoryDocking);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_ResolutionHistory);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_TicketDocking);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_TicketDocking);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_SuspectedConnectionsList);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_SuspectedConnectionsList);
            this.GroupBox_CustomPanels.Controls.Add(this.Label_PanelDocking);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_DisplayMonitorController);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_DockingMonitorController);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_DisplayGuidedTroubleshooting);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_DockingProperties);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_DisplayTestEntry);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_DockingIsolationSequence);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_DockingSuspectList);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_DisplaySuspectList);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_DisplayIsolationSequence);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_DockingManualTestEntry);
            this.GroupBox_CustomPanels.Controls.Add(this.CheckBox_DisplayProperties);
            this.GroupBox_CustomPanels.Controls.Add(this.ComboBox_DockingGuidedTroubleshooting);
            this.GroupBox_CustomPanels.Margin = new Padding(4, 5, 4, 5);
            this.GroupBox_CustomPanels.Name = "GroupBox_CustomPanels";
            this.GroupBox_CustomPanels.Padding = new Padding(4, 5, 4, 5);
            this.GroupBox_CustomPanels.TabStop = false;

            this.ComboBox_ResolutionHistoryDocking.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_ResolutionHistoryDocking.FormattingEnabled = true;
            this.ComboBox_ResolutionHistoryDocking.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_ResolutionHistoryDocking.Name = "ComboBox_ResolutionHistoryDocking";
            this.ComboBox_ResolutionHistoryDocking.SelectedIndexChanged += new EventHandler(this.ComboBox_ResolutionHistoryDocking_SelectedIndexChanged);

            this.CheckBox_ResolutionHistory.AutoSize = true;
            this.CheckBox_ResolutionHistory.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_ResolutionHistory.Name = "CheckBox_ResolutionHistory";
            this.CheckBox_ResolutionHistory.UseVisualStyleBackColor = true;
            this.CheckBox_ResolutionHistory.CheckedChanged += new EventHandler(this.CheckBox_ResolutionHistory_CheckedChanged);

            this.ComboBox_TicketDocking.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_TicketDocking.FormattingEnabled = true;
            this.ComboBox_TicketDocking.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_TicketDocking.Name = "ComboBox_TicketDocking";
            this.ComboBox_TicketDocking.SelectedIndexChanged += new EventHandler(this.ComboBox_TicketDocking_SelectedIndexChanged);

            this.CheckBox_TicketDocking.AutoSize = true;
            this.CheckBox_TicketDocking.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_TicketDocking.Name = "CheckBox_TicketDocking";
            this.CheckBox_TicketDocking.UseVisualStyleBackColor = true;
            this.CheckBox_TicketDocking.CheckedChanged += new EventHandler(this.CheckBox_TicketDocking_CheckedChanged);

            this.ComboBox_SuspectedConnectionsList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_SuspectedConnectionsList.FormattingEnabled = true;
            this.ComboBox_SuspectedConnectionsList.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_SuspectedConnectionsList.Name = "ComboBox_SuspectedConnectionsList";
            this.ComboBox_SuspectedConnectionsList.SelectedIndexChanged += new EventHandler(this.ComboBox_SuspectedConnectionsList_SelectedIndexChanged);

            this.CheckBox_SuspectedConnectionsList.AutoSize = true;
            this.CheckBox_SuspectedConnectionsList.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_SuspectedConnectionsList.Name = "CheckBox_SuspectedConnectionsList";
            this.CheckBox_SuspectedConnectionsList.UseVisualStyleBackColor = true;
            this.CheckBox_SuspectedConnectionsList.CheckedChanged += new EventHandler(this.CheckBox_SuspectedConnectionsList_CheckedChanged);

            this.Label_PanelDocking.AutoSize = true;
            this.Label_PanelDocking.Margin = new Padding(4, 0, 4, 0);
            this.Label_PanelDocking.Name = "Label_PanelDocking";

            this.CheckBox_DisplayMonitorController.AutoSize = true;
            this.CheckBox_DisplayMonitorController.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_DisplayMonitorController.Name = "CheckBox_DisplayMonitorController";
            this.CheckBox_DisplayMonitorController.UseVisualStyleBackColor = true;
            this.CheckBox_DisplayMonitorController.CheckedChanged += new EventHandler(this.CheckBox_DisplayMonitorController_CheckedChanged);

            this.ComboBox_DockingMonitorController.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_DockingMonitorController.FormattingEnabled = true;
            this.ComboBox_DockingMonitorController.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_DockingMonitorController.Name = "ComboBox_DockingMonitorController";
            this.ComboBox_DockingMonitorController.SelectedIndexChanged += new EventHandler(this.ComboBox_DockingMonitorController_SelectedIndexChanged);

            this.CheckBox_DisplayGuidedTroubleshooting.AutoSize = true;
            this.CheckBox_DisplayGuidedTroubleshooting.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_DisplayGuidedTroubleshooting.Name = "CheckBox_DisplayGuidedTroubleshooting";
            this.CheckBox_DisplayGuidedTroubleshooting.UseVisualStyleBackColor = true;
            this.CheckBox_DisplayGuidedTroubleshooting.CheckedChanged += new EventHandler(this.CheckBox_DisplayGuidedTroubleshooting_CheckedChanged);

            this.ComboBox_DockingProperties.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_DockingProperties.FormattingEnabled = true;
            this.ComboBox_DockingProperties.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_DockingProperties.Name = "ComboBox_DockingProperties";
            this.ComboBox_DockingProperties.SelectedIndexChanged += new EventHandler(this.ComboBox_DockingProperties_SelectedIndexChanged);

            this.CheckBox_DisplayTestEntry.AutoSize = true;
            this.CheckBox_DisplayTestEntry.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_DisplayTestEntry.Name = "CheckBox_DisplayTestEntry";
            this.CheckBox_DisplayTestEntry.UseVisualStyleBackColor = true;
            this.CheckBox_DisplayTestEntry.CheckedChanged += new EventHandler(this.CheckBox_DisplayTestEntry_CheckedChanged);

            this.ComboBox_DockingIsolationSequence.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_DockingIsolationSequence.FormattingEnabled = true;
            this.ComboBox_DockingIsolationSequence.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_DockingIsolationSequence.Name = "ComboBox_DockingIsolationSequence";
            this.ComboBox_DockingIsolationSequence.SelectedIndexChanged += new EventHandler(this.ComboBox_DockingIsolationSequence_SelectedIndexChanged);

            this.ComboBox_DockingSuspectList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_DockingSuspectList.FormattingEnabled = true;
            this.ComboBox_DockingSuspectList.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_DockingSuspectList.Name = "ComboBox_DockingSuspectList";
            this.ComboBox_DockingSuspectList.SelectedIndexChanged += new EventHandler(this.ComboBox_DockingSuspectList_SelectedIndexChanged);

            this.CheckBox_DisplaySuspectList.AutoSize = true;
            this.CheckBox_DisplaySuspectList.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_DisplaySuspectList.Name = "CheckBox_DisplaySuspectList";
            this.CheckBox_DisplaySuspectList.UseVisualStyleBackColor = true;
            this.CheckBox_DisplaySuspectList.CheckedChanged += new EventHandler(this.CheckBox_DisplaySuspectList_CheckedChanged);

            this.CheckBox_DisplayIsolationSequence.AutoSize = true;
            this.CheckBox_DisplayIsolationSequence.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_DisplayIsolationSequence.Name = "CheckBox_DisplayIsolationSequence";
            this.CheckBox_DisplayIsolationSequence.UseVisualStyleBackColor = true;
            this.CheckBox_DisplayIsolationSequence.CheckedChanged += new EventHandler(this.CheckBox_DisplayIsolationSequence_CheckedChanged);

            this.ComboBox_DockingManualTestEntry.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_DockingManualTestEntry.FormattingEnabled = true;
            this.ComboBox_DockingManualTestEntry.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_DockingManualTestEntry.Name = "ComboBox_DockingManualTestEntry";
            this.ComboBox_DockingManualTestEntry.SelectedIndexChanged += new EventHandler(this.ComboBox_DockingManualTestEntry_SelectedIndexChanged);

            this.CheckBox_DisplayProperties.AutoSize = true;
            this.CheckBox_DisplayProperties.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_DisplayProperties.Name = "CheckBox_DisplayProperties";
            this.CheckBox_DisplayProperties.UseVisualStyleBackColor = true;
            this.CheckBox_DisplayProperties.CheckedChanged += new EventHandler(this.CheckBox_DisplayProperties_CheckedChanged);

            this.ComboBox_DockingGuidedTroubleshooting.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_DockingGuidedTroubleshooting.FormattingEnabled = true;
            this.ComboBox_DockingGuidedTroubleshooting.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_DockingGuidedTroubleshooting.Name = "ComboBox_DockingGuidedTroubleshooting";
            this.ComboBox_DockingGuidedTroubleshooting.SelectedIndexChanged += new EventHandler(this.ComboBox_DockingGuidedTroubleshooting_SelectedIndexChanged);

            this.CheckBox_ModeMonitor.AutoSize = true;
            this.CheckBox_ModeMonitor.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_ModeMonitor.Name = "CheckBox_ModeMonitor";
            this.CheckBox_ModeMonitor.UseVisualStyleBackColor = true;
            this.CheckBox_ModeMonitor.CheckedChanged += new EventHandler(this.CheckBox_ModeMonitor_CheckedChanged);

            this.ComboBox_StartupMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_StartupMode.FormattingEnabled = true;
            this.ComboBox_StartupMode.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_StartupMode.Name = "ComboBox_StartupMode";
            this.ComboBox_StartupMode.SelectedIndexChanged += new EventHandler(this.ComboBox_StartupMode_SelectedIndexChanged);
            this.ComboBox_StartupMode.Format += new ListControlConvertEventHandler(this.ComboBox_StartupMode_Format);

            this.Label_StartupMode.AutoSize = true;
            this.Label_StartupMode.Margin = new Padding(4, 0, 4, 0);
            this.Label_StartupMode.Name = "Label_StartupMode";

            this.GroupBox_ActiveFeatures.Controls.Add(this.CheckBox_ModeViewToolTips);
            this.GroupBox_ActiveFeatures.Controls.Add(this.CheckBox_ModeMonitor);
            this.GroupBox_ActiveFeatures.Margin = new Padding(4, 5, 4, 5);
            this.GroupBox_ActiveFeatures.Name = "GroupBox_ActiveFeatures";
            this.GroupBox_ActiveFeatures.Padding = new Padding(4, 5, 4, 5);
            this.GroupBox_ActiveFeatures.TabStop = false;

            this.CheckBox_ModeViewToolTips.AutoSize = true;
            this.CheckBox_ModeViewToolTips.Margin = new Padding(4, 5, 4, 5);
            this.CheckBox_ModeViewToolTips.Name = "CheckBox_ModeViewToolTips";
            this.CheckBox_ModeViewToolTips.UseVisualStyleBackColor = true;
            this.CheckBox_ModeViewToolTips.CheckedChanged += new EventHandler(this.CheckBox_ModeViewToolTips_CheckedChanged);

            this.GroupBox_VerticalProportions.Controls.Add(this.Label_BottomRight);
            this.GroupBox_VerticalProportions.Controls.Add(this.TextBox_BottomRight);
            this.GroupBox_VerticalProportions.Controls.Add(this.Label_MiddleRight);
            this.GroupBox_VerticalProportions.Controls.Add(this.TextBox_MiddleRight);
            this.GroupBox_VerticalProportions.Controls.Add(this.Label_TopRight);
            this.GroupBox_VerticalProportions.Controls.Add(this.TextBox_TopRight);
            this.GroupBox_VerticalProportions.Controls.Add(this.Label_BottomLeft);
            this.GroupBox_VerticalProportions.Controls.Add(this.TextBox_BottomLeft);
            this.GroupBox_VerticalProportions.Controls.Add(this.Label_MiddleLeft);
            this.GroupBox_VerticalProportions.Controls.Add(this.TextBox_MiddleLeft);
            this.GroupBox_VerticalProportions.Controls.Add(this.Label_TopLeft);
            this.GroupBox_VerticalProportions.Controls.Add(this.TextBox_TopLeft);
            this.GroupBox_VerticalProportions.Name = "GroupBox_VerticalProportions";
            this.GroupBox_VerticalProportions.TabStop = false;

            this.Label_BottomRight.AutoSize = true;
            this.Label_BottomRight.Name = "Label_BottomRight";

            this.TextBox_BottomRight.Name = "TextBox_BottomRight";
            this.TextBox_BottomRight.TextChanged += new EventHandler(this.TextBox_BottomRight_TextChanged);

            this.Label_MiddleRight.AutoSize = true;
            this.Label_MiddleRight.Name = "Label_MiddleRight";

            this.TextBox_MiddleRight.Name = "TextBox_MiddleRight";
            this.TextBox_MiddleRight.TextChanged += new EventHandler(this.TextBox_MiddleRight_TextChanged);

            this.Label_TopRight.AutoSize = true;
            this.Label_TopRight.Name = "Label_TopRight";

            this.TextBox_TopRight.Name = "TextBox_TopRight";
            this.TextBox_TopRight.TextChanged += new EventHandler(this.TextBox_TopRight_TextChanged);

            this.Label_BottomLeft.AutoSize = true;
            this.Label_BottomLeft.Name = "Label_BottomLeft";

            this.TextBox_BottomLeft.Name = "TextBox_BottomLeft";
            this.TextBox_BottomLeft.TextChanged += new EventHandler(this.TextBox_BottomLeft_TextChanged);

            this.Label_MiddleLeft.AutoSize = true;
            this.Label_MiddleLeft.Name = "Label_MiddleLeft";

            this.TextBox_MiddleLeft.Name = "TextBox_MiddleLeft";
            this.TextBox_MiddleLeft.TextChanged += new EventHandler(this.TextBox_MiddleLeft_TextChanged);

            this.Label_TopLeft.AutoSize = true;
            this.Label_TopLeft.Name = "Label_TopLeft";

            this.TextBox_TopLeft.Name = "TextBox_TopLeft";
            this.TextBox_TopLeft.TextChanged += new EventHandler(this.TextBox_TopLeft_TextChanged);

            this.Label_LeftPanels.AutoSize = true;
            this.Label_LeftPanels.Name = "Label_LeftPanels";

            this.GroupBox_HorizontalProportions.Controls.Add(this.Label_RightPanels);
            this.GroupBox_HorizontalProportions.Controls.Add(this.TextBox_RightPanels);
            this.GroupBox_HorizontalProportions.Controls.Add(this.Label_Views);
            this.GroupBox_HorizontalProportions.Controls.Add(this.TextBox_Views);
            this.GroupBox_HorizontalProportions.Controls.Add(this.Label_LeftPanels);
            this.GroupBox_HorizontalProportions.Controls.Add(this.TextBox_LeftPanels);
            this.GroupBox_HorizontalProportions.Name = "GroupBox_HorizontalProportions";
            this.GroupBox_HorizontalProportions.TabStop = false;

            this.Label_RightPanels.AutoSize = true;
            this.Label_RightPanels.Name = "Label_RightPanels";

            this.TextBox_RightPanels.Name = "TextBox_RightPanels";
            this.TextBox_RightPanels.TextChanged += new EventHandler(this.TextBox_RightPanels_TextChanged);

            this.Label_Views.AutoSize = true;
            this.Label_Views.Name = "Label_Views";

            this.TextBox_Views.Name = "TextBox_Views";
            this.TextBox_Views.TextChanged += new EventHandler(this.TextBox_Views_TextChanged);

            this.TextBox_LeftPanels.Name = "TextBox_LeftPanels";
            this.TextBox_LeftPanels.TextChanged += new EventHandler(this.TextBox_LeftPanels_TextChanged);

            this.ComboBox_DefaultLayout.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_DefaultLayout.FormattingEnabled = true;
            this.ComboBox_DefaultLayout.Margin = new Padding(4, 5, 4, 5);
            this.ComboBox_DefaultLayout.Name = "ComboBox_DefaultLayout";
            this.ComboBox_DefaultLayout.SelectedIndexChanged += new EventHandler(this.ComboBox_DefaultLayout_SelectedIndexChanged);
            this.ComboBox_DefaultLayout.Format += new ListControlConvertEventHandler(this.ComboBox_DefaultLayout_Format);

            this.Label_DefaultLayout.AutoSize = true;
            this.Label_DefaultLayout.Margin = new Padding(4, 0, 4, 0);
            this.Label_DefaultLayout.Name = "Label_DefaultLayout";

            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.TextBox_ResolutionHistoryCount);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.Label_ResolutionHistoryCount);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.ComboBox_ResolutionHistoryDateRange);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.Label_ResolutionHistoryDateRange);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.ComboBox_ResolutionHistoryMethod);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.Label_ResolutionHistoryMethod);
            this.GroupBox_ResolutionHistoryStartup.Name = "GroupBox_ResolutionHistoryStartup";
            this.GroupBox_ResolutionHistoryStartup.TabStop = false;

            this.TextBox_ResolutionHistoryCount.Name = "TextBox_ResolutionHistoryCount";
            this.TextBox_ResolutionHistoryCount.TextChanged += new EventHandler(this.TextBox_ResolutionHistoryCount_TextChanged);

            this.Label_ResolutionHistoryCount.AutoSize = true;
            this.Label_ResolutionHistoryCount.Name = "Label_ResolutionHistoryCount";

            this.ComboBox_ResolutionHistoryDateRange.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_ResolutionHistoryDateRange.FormattingEnabled = true;
            this.ComboBox_ResolutionHistoryDateRange.Name = "ComboBox_ResolutionHistoryDateRange";
            this.ComboBox_ResolutionHistoryDateRange.SelectedIndexChanged += new EventHandler(this.ComboBox_ResolutionHistoryDateRange_SelectedIndexChanged);
            this.ComboBox_ResolutionHistoryDateRange.Format += new ListControlConvertEventHandler(this.ComboBox_ResolutionHistoryDateRange_Format);

            this.Label_ResolutionHistoryDateRange.AutoSize = true;
            this.Label_ResolutionHistoryDateRange.Name = "Label_ResolutionHistoryDateRange";

            this.ComboBox_ResolutionHistoryMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboBox_ResolutionHistoryMethod.FormattingEnabled = true;
            this.ComboBox_ResolutionHistoryMethod.Name = "ComboBox_ResolutionHistoryMethod";
            this.ComboBox_ResolutionHistoryMethod.SelectedIndexChanged += new EventHandler(this.ComboBox_ResolutionHistoryMethod_SelectedIndexChanged);
            this.ComboBox_ResolutionHistoryMethod.Format += new ListControlConvertEventHandler(this.ComboBox_ResolutionHistoryMethod_Format);

            this.Label_ResolutionHistoryMethod.AutoSize = true;
            this.Label_ResolutionHistoryMethod.Name = "Label_ResolutionHistoryMethod";

            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.GroupBox_ResolutionHistoryStartup);
            this.Controls.Add(this.ComboBox_DefaultLayout);
            this.Controls.Add(this.Label_DefaultLayout);
            this.Controls.Add(this.GroupBox_HorizontalProportions);
            this.Controls.Add(this.GroupBox_VerticalProportions);
            this.Controls.Add(this.GroupBox_ActiveFeatures);
            this.Controls.Add(this.GroupBox_CustomPanels);
            this.Controls.Add(this.ComboBox_StartupMode);
            this.Controls.Add(this.Label_StartupMode);
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "EditStartupConfiguration";
            this.GroupBox_CustomPanels.ResumeLayout(false);
            this.GroupBox_CustomPanels.PerformLayout();
            this.GroupBox_ActiveFeatures.ResumeLayout(false);
            this.GroupBox_ActiveFeatures.PerformLayout();
            this.GroupBox_VerticalProportions.ResumeLayout(false);
            this.GroupBox_VerticalProportions.PerformLayout();
            this.GroupBox_HorizontalProportions.ResumeLayout(false);
            this.GroupBox_HorizontalProportions.PerformLayout();
            this.GroupBox_ResolutionHistoryStartup.ResumeLayout(false);
            this.GroupBox_ResolutionHistoryStartup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Designer container, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Control fields created in InitializeComponent. Each Display checkbox and its Docking
        /// combo together edit the layout of one PanelType.
        /// </summary>
        private GroupBox GroupBox_CustomPanels;
        private CheckBox CheckBox_DisplayGuidedTroubleshooting;
        private ComboBox ComboBox_DockingProperties;
        private CheckBox CheckBox_DisplayTestEntry;
        private ComboBox ComboBox_DockingIsolationSequence;
        private CheckBox CheckBox_ModeMonitor;
        private ComboBox ComboBox_DockingSuspectList;
        private CheckBox CheckBox_DisplaySuspectList;
        private CheckBox CheckBox_DisplayIsolationSequence;
        private ComboBox ComboBox_DockingManualTestEntry;
        private CheckBox CheckBox_DisplayProperties;
        private ComboBox ComboBox_DockingGuidedTroubleshooting;
        private ComboBox ComboBox_StartupMode;
        private Label Label_StartupMode;
        private Label Label_PanelDocking;
        private CheckBox CheckBox_DisplayMonitorController;
        private ComboBox ComboBox_DockingMonitorController;
        private GroupBox GroupBox_ActiveFeatures;
        private CheckBox CheckBox_ModeViewToolTips;
        private ComboBox ComboBox_SuspectedConnectionsList;
        private CheckBox CheckBox_SuspectedConnectionsList;
        private ComboBox ComboBox_ResolutionHistoryDocking;
        private CheckBox CheckBox_ResolutionHistory;
        private ComboBox ComboBox_TicketDocking;
        private CheckBox CheckBox_TicketDocking;
        /// <summary>
        /// Holds the top, middle and bottom proportion boxes for the left and right columns.
        /// </summary>
        private GroupBox GroupBox_VerticalProportions;
        private Label Label_BottomRight;
        private TextBox TextBox_BottomRight;
        private Label Label_MiddleRight;
        private TextBox TextBox_MiddleRight;
        private Label Label_TopRight;
        private TextBox TextBox_TopRight;
        private Label Label_BottomLeft;
        private TextBox TextBox_BottomLeft;
        private Label Label_MiddleLeft;
        private TextBox TextBox_MiddleLeft;
        private Label Label_TopLeft;
        private TextBox TextBox_TopLeft;
        private Label Label_LeftPanels;
        /// <summary>
        /// Holds the proportion boxes for the left panels, the views and the right panels.
        /// </summary>
        private GroupBox GroupBox_HorizontalProportions;
        private Label Label_RightPanels;
        private TextBox TextBox_RightPanels;
        private Label Label_Views;
        private TextBox TextBox_Views;
        private TextBox TextBox_LeftPanels;
        private ComboBox ComboBox_DefaultLayout;
        private Label Label_DefaultLayout;
        /// <summary>
        /// Holds the method, date range and count controls that edit
        /// Startup.ResolutionHistoryConfiguration.
        /// </summary>
        private GroupBox GroupBox_ResolutionHistoryStartup;
        private TextBox TextBox_ResolutionHistoryCount;
        private Label Label_ResolutionHistoryCount;
        private ComboBox ComboBox_ResolutionHistoryDateRange;
        private Label Label_ResolutionHistoryDateRange;
        private ComboBox ComboBox_ResolutionHistoryMethod;
        private Label Label_ResolutionHistoryMethod;
    }
}
