/*
 * Shows the details of one selected design object in a read-only panel: a name table, a
 * description box, and tabs for attributes, functions, failure modes, tests and ports.
 * SetItemObject is the entry point. It fills every child control from the object, and ClearDetails
 * empties them and hides the panel. An Item supplies its collections directly, while any other
 * object has its functions and failure modes looked up by id in the global project. Tests are
 * fetched only while the tests panel is visible, and its visibility event fills them in later. The
 * panel also keeps its font size and the collapsed state of the description pane.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Controls;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Workbench.Session;
using Appearance = EVRALIX.Controls.Appearance;
using SplitContainer = System.Windows.Forms.SplitContainer;
using TabControl = EVRALIX.Controls.TabControl;
using TabPage = EVRALIX.Controls.TabPage;
using TextBox = System.Windows.Forms.TextBox;
using VisualStyle = EVRALIX.Common.VisualStyle;

namespace DesignViewer.DesignProperties
{
    /// <summary>
    /// Hidden whenever no object is shown, so callers can pass null to clear and hide it in one
    /// step.
    /// </summary>
    public class ObjectPanel : UserControl
    {
        #region Private fields

        private DesignViewerController _controller;
        /// <summary>
        /// Set only through SetItemObject; the tests visibility handler reads it to fetch tests
        /// after the object was assigned.
        /// </summary>
        private FunctionalObject itemObject;
        /// <summary>
        /// Toggled by clicks on the description title bar; true means the description pane is
        /// expanded.
        /// </summary>
        bool MiddlePanelOpen = true;
        /// <summary>
        /// Holds the splitter distance saved at collapse so expanding restores the size the user
        /// had; the initial 25 matches the designer's SplitterDistance.
        /// </summary>
        int PanelCloseSize = 25;
        private System.ComponentModel.IContainer components = null;

        #endregion

        public FunctionalObject ItemObject
        {
            get { return itemObject; }
        }

        public void SetItemObject(DesignViewerController controller, FunctionalObject itemObject)
        {
            // The chained assignment stores the controller both here and in the tests panel, and
            // it must run before the session lookup below.
            testDetailsPanel1.Controller = _controller = controller;
            this.itemObject = itemObject;

            // A null controller gives a null session, which is passed on to the name table.
            WorkbenchSession session = _controller == null ? null : _controller.Session;
            objectNameTableControl1.SetItemObject(itemObject, session);
            if (itemObject != null)
            {
                TextBox_Description.Text = itemObject.Description;

                // Any object that is not an Item must be an ItemObject, or the casts below throw
                // InvalidCastException.
                if (itemObject is Item)
                {
                    attributesTable1.Attributes = ((Item)itemObject).Attributes;
                    failureModesPanel1.FailureModes = ((Item)itemObject).FailureModes;
                    functionsPanel1.Functions = ((Item)itemObject).Functions;
                    objectPortsTreeGridView1.Ports = ((Item)itemObject).Ports;
                }
                else
                {
                    attributesTable1.Attributes = ((EVRALIX.Project.Design.ItemObject)itemObject).Attributes;
                    // Only ids are stored on an ItemObject, so the failure modes and functions are
                    // resolved through the shared project instance.
                    failureModesPanel1.FailureModes = ProjectData.project.GetFailureModesByIds(((EVRALIX.Project.Design.ItemObject)itemObject).FailureModeIDs);
                    functionsPanel1.Functions = ProjectData.project.GetFunctionsByIds(((EVRALIX.Project.Design.ItemObject)itemObject).FunctionIDs);
                    objectPortsTreeGridView1.Ports = ((EVRALIX.Project.Design.ItemObject)itemObject).Ports;
                }
                // When the tests panel is hidden, an empty list is shown instead of querying the
                // project; TestDetailsPanel1_VisibleChanged loads the real list once the panel
                // appears.
                testDetailsPanel1.Tests = testDetailsPanel1.Visible ? ProjectData.project.GetTestsByObject(itemObject) : EVRALIX.Common.RootModule.EmptyTestList;
            }
            else
            {
                ClearDetails();
            }
            // A null object reaches ClearDetails, which already hides the panel, so this line only
            // changes the result for a non-null object.
            Visible = itemObject != null;
        }

        /// <summary>
        /// Resets every child control to null or empty and hides the panel; the name table still
        /// receives the current session, if there is one.
        /// </summary>
        private void ClearDetails()
        {
            WorkbenchSession workbenchSession = _controller == null ? null : _controller.Session;

            objectNameTableControl1.SetItemObject(null, workbenchSession);
            TextBox_Description.Text = "";
            attributesTable1.Attributes = null;
            failureModesPanel1.FailureModes = null;
            functionsPanel1.Functions = null;
            objectPortsTreeGridView1.Ports = null;
            testDetailsPanel1.Tests = null;

            Visible = false;
        }

        #region Visual properties

        /// <summary>
        /// The font size used for scaling the font and title bar text.
        /// </summary>
        [DefaultValue(8.25f),
        Description("The font size used for scaling the font and title bar text.")]
        public float FontSize
        {
            get { return Font.Size; }
            set
            {
                // Layout is suspended so the many font and height changes below cause a single
                // relayout at ResumeLayout(true).
                SuspendLayout();
                Font = new Font(Font.FontFamily, value, Font.Style);
                // Title bars use the body size plus a shared adjustment, so they stay
                // proportionally larger when the user steps the size up or down.
                float titleSize = value + EVRALIX.Project.MainPanelForm.textSizeAdjust;
                TitleBar_ObjectDetails.Font = new Font(TitleBar_ObjectDetails.Font.FontFamily, titleSize, TitleBar_ObjectDetails.Font.Style);
                // Bar height follows the new font plus 8 pixels of padding; a 13-pixel font height
                // gives a 21-pixel bar.
                TitleBar_ObjectDetails.Height = TitleBar_ObjectDetails.Font.Height + 8;
                objectNameTableControl1.FontSize = value;
                TitleBar_Description.Font = new Font(TitleBar_Description.Font.FontFamily, titleSize, TitleBar_Description.Font.Style);
                TitleBar_Description.Height = TitleBar_Description.Font.Height + 8;
                TextBox_Description.Font = new Font(TextBox_Description.Font.FontFamily, value, TextBox_Description.Font.Style);
                // FontSize already returns value here, because Font was replaced at the start of
                // this setter.
                attributesTable1.FontSize = FontSize;
                functionsPanel1.FontSize = value;
                failureModesPanel1.FontSize = value;
                objectPortsTreeGridView1.FontSize = value;        // resizes row height for DataGridView
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// Restores the 8.25 default declared on FontSize; the constructor calls it to apply the
        /// scaling to all children.
        /// </summary>
        private void ResetFontSize()
        {
            FontSize = 8.25f;
        }

        /// <summary>
        /// Only the description title and the tab headers get the new size; bar heights are left as
        /// they are, unlike in FontSize.
        /// </summary>
        public float TitleFontSize
        {
            get { return TitleBar_Description.Font.Size; }
            set
            {
                System.Drawing.FontStyle fontStyle = TitleBar_Description.Font.Style;
                TitleBar_Description.Font = new Font(TitleBar_Description.Font.FontFamily, value, fontStyle);
                tabControl1.Font = new Font(tabControl1.Font.FontFamily, value, tabControl1.Font.Style);
            }
        }

        #endregion

        #region Constructor
        public ObjectPanel()
        {
            InitializeComponent();
            // Lets the tests list load lazily when the Tests tab is shown.
            testDetailsPanel1.VisibleChanged += new EventHandler(TestDetailsPanel1_VisibleChanged);
            Color Color = Appearance.GetColor(VisualStyle.Professional);
            this.splitContainer1.BackColor = Color;
            this.splitContainer2.BackColor = Color;
            // _controller is still null here, so the panel starts empty and hidden with a null
            // session.
            this.ClearDetails();
            this.ResetFontSize();
            this.TextBox_Description.BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
            this.BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
        }
        #endregion

        #region Tests event handler

        /// <summary>
        /// Updates the tests list (requires all tests to be laoded), only if test tab visible
        /// </summary>
        private void TestDetailsPanel1_VisibleChanged(object sender, EventArgs e)
        {
            // An empty list is the only case that gets refilled, so once tests are loaded,
            // toggling the tab does not query the project again.
            if (testDetailsPanel1.Tests.Count == 0)
            {
                testDetailsPanel1.Tests = testDetailsPanel1.Visible ? ProjectData.project.GetTestsByObject(itemObject) : EVRALIX.Common.RootModule.EmptyTestList;
            }
        }

        #endregion

        private void splitContainer2_Panel1_Resize(object sender, EventArgs e)
        {
        }

        #region Splitter Collapse and Expand

        /// <summary>
        /// Clicking the description title toggles between a collapsed pane showing only the title
        /// bar and the saved expanded size.
        /// </summary>
        private void TitleBar_Description_MouseClick(object sender, MouseEventArgs e)
        {
            if (MiddlePanelOpen)
            {
                TitleBar_Description.Lid_Closer = ArrowButton.Down;
                // The current distance is saved before collapsing; for example 120 is stored, the
                // pane shrinks to the title height, and the next click restores 120.
                PanelCloseSize = splitContainer2.SplitterDistance;
                splitContainer2.SplitterDistance = TitleBar_Description.Height;
                // While collapsed, the splitter is fixed and thinned to 1 pixel so the pane can
                // only be reopened by clicking its title.
                splitContainer2.IsSplitterFixed = true;
                splitContainer2.SplitterWidth = 1;
                MiddlePanelOpen = false;
            }
            else
            {
                TitleBar_Description.Lid_Closer = ArrowButton.Up;
                splitContainer2.SplitterDistance = PanelCloseSize;
                splitContainer2.IsSplitterFixed = false;
                splitContainer2.SplitterWidth = 4;
                MiddlePanelOpen = true;
            }
        }
        #endregion

        #region Font Up and Font Down button actions

        /// <summary>
        /// For example, at 1.5 a click lowers the size to 0.5, and at 0.5 further clicks do
        /// nothing.
        /// </summary>
        private void TitleBar_ObjectDetails_FontDownClicked(object sender, EventArgs e)
        {
            // The size is only reduced while it stays above zero, since a value of zero
            // or less makes the Font constructor throw.
            if (this.FontSize - 1 > 0)
                this.FontSize -= 1;
        }

        /// <summary>
        /// Each click adds one point and runs the FontSize setter, which rescales every child and
        /// title bar.
        /// </summary>
        private void TitleBar_ObjectDetails_FontUpClicked(object sender, EventArgs e)
        {
            this.FontSize += 1;
        }

        #endregion

        private void objectNameTableControl1_Resize(object sender, EventArgs e)
        {
            // Keeps the fixed top pane exactly as tall as its two top-docked controls, for example
            // 21 + 81 = 102 pixels.
            splitContainer1.SplitterDistance = TitleBar_ObjectDetails.Height + objectNameTableControl1.Height;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle header = new DataGridViewCellStyle();
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            splitContainer1 = new SplitContainer();
            objectNameTableControl1 = new ObjectNameTableControl();
            TitleBar_ObjectDetails = new FontSizedTitleBar();
            splitContainer2 = new SplitContainer();
            TextBox_Description = new TextBox();
            TitleBar_Description = new TitleBar();
            tabControl1 = new TabControl();
            AttributesTab = new TabPage();
            attributesTable1 = new AttributesTable();
            ObjectFunctionsTab = new TabPage();
            functionsPanel1 = new FunctionsPanel();
            ObjectFailureModesTab = new TabPage();
            failureModesPanel1 = new FailureModesPanel();
            ObjectTestsTab = new TabPage();
            testDetailsPanel1 = new TestDetailsPanel();
            ObjectPortsTab = new TabPage();
            objectPortsTreeGridView1 = new ObjectPortsTreeGridView();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            tabControl1.SuspendLayout();
            AttributesTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(attributesTable1)).BeginInit();
            ObjectFunctionsTab.SuspendLayout();
            ObjectFailureModesTab.SuspendLayout();
            ObjectTestsTab.SuspendLayout();
            ObjectPortsTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(objectPortsTreeGridView1)).BeginInit();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.FixedPanel = FixedPanel.Panel1;
            splitContainer1.IsSplitterFixed = true;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(objectNameTableControl1);
            splitContainer1.Panel1.Controls.Add(TitleBar_ObjectDetails);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            splitContainer1.Size = new System.Drawing.Size(169, 172);
            splitContainer1.SplitterDistance = 25;
            splitContainer1.SplitterWidth = 1;
            splitContainer1.TabIndex = 0;
            // 
            // objectNameTableControl1
            // 
            objectNameTableControl1.BackColor = Color.FromArgb(109, 109, 109);
            objectNameTableControl1.ContextVisible = false;
            objectNameTableControl1.Dock = DockStyle.Top;
            objectNameTableControl1.Font = new Font("Microsoft Sans Serif", 8.25F);
            objectNameTableControl1.FontSize = 8.25F;
            objectNameTableControl1.Location = new System.Drawing.Point(0, 91);
            objectNameTableControl1.Name = "objectNameTableControl1";
            objectNameTableControl1.Size = new System.Drawing.Size(169, 81);
            objectNameTableControl1.TabIndex = 0;
            objectNameTableControl1.Resize += new EventHandler(objectNameTableControl1_Resize);
            // 
            // TitleBar_ObjectDetails
            // 
            TitleBar_ObjectDetails.Dock = DockStyle.Top;
            TitleBar_ObjectDetails.Font = new Font("Microsoft Sans Serif", 8.25F);
            TitleBar_ObjectDetails.FontSize = 8.25F;
            TitleBar_ObjectDetails.HorizontalContentAlignment = GradientColoring.Centered;
            TitleBar_ObjectDetails.Location = new System.Drawing.Point(0, 0);
            TitleBar_ObjectDetails.Lid_DownColor = Color.Empty;
            TitleBar_ObjectDetails.Name = "TitleBar_ObjectDetails";
            TitleBar_ObjectDetails.Size = new System.Drawing.Size(169, 91);
            TitleBar_ObjectDetails.SplitButtonAllignment = StringAlignment.Center;
            TitleBar_ObjectDetails.TabIndex = 1;
            TitleBar_ObjectDetails.Text = "Component Details";
            TitleBar_ObjectDetails.VisualStyle = VisualStyle.Professional;
            TitleBar_ObjectDetails.FontUpClicked += new FontUpClickedHandler(TitleBar_ObjectDetails_FontUpClicked);
            TitleBar_ObjectDetails.FontDownClicked += new FontDownClickedHandler(TitleBar_ObjectDetails_FontDownClicked);
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.FixedPanel = FixedPanel.Panel1;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(TextBox_Description);
            splitContainer2.Panel1.Controls.Add(TitleBar_Description);
            splitContainer2.Panel1.Resize += new EventHandler(splitContainer2_Panel1_Resize);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(tabControl1);
            splitContainer2.Size = new System.Drawing.Size(169, 172);
            splitContainer2.SplitterDistance = 25;
            splitContainer2.TabIndex = 0;
            // 
            // TextBox_Description
            // 
            TextBox_Description.Dock = DockStyle.Fill;
            TextBox_Description.Location = new System.Drawing.Point(0, 91);
            TextBox_Description.Multiline = true;
            TextBox_Description.Name = "TextBox_Description";
            TextBox_Description.ReadOnly = true;
            TextBox_Description.Size = new System.Drawing.Size(169, 77);
            TextBox_Description.TabIndex = 0;
            // 
            // TitleBar_Description
            // 
            TitleBar_Description.HideTitleBar = false;
            TitleBar_Description.Lid_Closer = ArrowButton.Up;
            TitleBar_Description.Dock = DockStyle.Top;
            TitleBar_Description.HorizontalContentAlignment = GradientColoring.Centered;
            TitleBar_Description.Lid_DownColor = Color.Empty;
            TitleBar_Description.Location = new System.Drawing.Point(0, 0);
            TitleBar_Description.Name = "TitleBar_Description";
            TitleBar_Description.Size = new System.Drawing.Size(169, 91);
            TitleBar_Description.SplitButtonAllignment = StringAlignment.Center;
            TitleBar_Description.TabIndex = 0;
            TitleBar_Description.Text = "Description";
            TitleBar_Description.VisualStyle = VisualStyle.Professional;
            TitleBar_Description.MouseClick += new MouseEventHandler(TitleBar_Description_MouseClick);
            // 
            // tabControl1
            // 
            tabControl1.Appearance = VisualAppearance.Standard;
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.MediaPlayerColors1 = false;
            tabControl1.OfficeColors1 = true;
            tabControl1.Professional2007Colors1 = false;
            tabControl1.MediaPlayerButtonStyle = MediaPlayerStyle.Inverted;
            tabControl1.Name = "tabControl1";
            tabControl1.ResizeControlsToFit = false;
            tabControl1.SelectedIndex = 0;
            tabControl1.ShowClose = false;
            tabControl1.ShowToolTips = false;
            tabControl1.Size = new System.Drawing.Size(169, 165);
            tabControl1.VisualStyle = VisualStyle.Professional;
            tabControl1.TabIndex = 4;
            tabControl1.TabPages.AddRange(new TabPage[] {
            AttributesTab,
            ObjectFunctionsTab,
            ObjectFailureModesTab,
            ObjectTestsTab,
            ObjectPortsTab});
            tabControl1.TabStop = true;
            // 
            // AttributesTab
            // 
            AttributesTab.Controls.Add(attributesTable1);
            AttributesTab.Image = global::DesignViewer.Properties.Resources.Component;
            AttributesTab.ImageColor = System.Drawing.Color.Empty;
            AttributesTab.LinearGradientColor2 = System.Drawing.Color.Empty;
            AttributesTab.LinearGradientColor3 = System.Drawing.Color.Empty;
            AttributesTab.Location = new System.Drawing.Point(0, 47);
            AttributesTab.Name = "AttributesTab";
            AttributesTab.RadialGradientColor1 = System.Drawing.Color.Empty;
            AttributesTab.RadialGradientColor2 = System.Drawing.Color.Empty;
            AttributesTab.RadialGradientColor3 = System.Drawing.Color.Empty;
            AttributesTab.Size = new System.Drawing.Size(169, 117);
            AttributesTab.TabIndex = 4;
            AttributesTab.Text = "Attributes";
            AttributesTab.ToolTipText = "Attributes";
            // 
            // attributesTable1
            // 
            attributesTable1.AllowUserToAddRows = false;
            attributesTable1.AllowUserToDeleteRows = false;
            attributesTable1.AllowUserToOrderColumns = true;
            attributesTable1.AllowUserToResizeColumns = false;
            attributesTable1.Attributes = null;
            attributesTable1.AllowUserToResizeRows = false;
            attributesTable1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            attributesTable1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            attributesTable1.Dock = DockStyle.Fill;
            attributesTable1.EditMode = DataGridViewEditMode.EditOnEnter;
            attributesTable1.Font = new Font("Microsoft Sans Serif", 8.25F);
            attributesTable1.Location = new System.Drawing.Point(0, 0);
            attributesTable1.MediaPlayerColors1 = MediaPlayerStyle.MediaPlayerHeader;
            attributesTable1.Name = "attributesTable1";
            attributesTable1.OfficeColors1 = OfficeStyle.Standard;
            attributesTable1.Professional2007Hot1 = false;
            attributesTable1.RowHeadersVisible = false;
            attributesTable1.RowTemplate.Height = 50;
            attributesTable1.SelectionMode = DataGridViewSelectionMode.CellSelect;
            attributesTable1.Size = new System.Drawing.Size(169, 117);
            attributesTable1.VisualStyle = VisualStyle.Professional;
            attributesTable1.TabIndex = 0;
            // 
            // ObjectFunctionsTab
            // 
            ObjectFunctionsTab.Controls.Add(functionsPanel1);
            ObjectFunctionsTab.Image = global::DesignViewer.Properties.Resources.Function;
            ObjectFunctionsTab.ImageColor = System.Drawing.Color.Empty;
            ObjectFunctionsTab.LinearGradientColor2 = System.Drawing.Color.Empty;
            ObjectFunctionsTab.LinearGradientColor3 = System.Drawing.Color.Empty;
            ObjectFunctionsTab.Location = new System.Drawing.Point(0, 47);
            ObjectFunctionsTab.Name = "ObjectFunctionsTab";
            ObjectFunctionsTab.RadialGradientColor1 = System.Drawing.Color.Empty;
            ObjectFunctionsTab.RadialGradientColor2 = System.Drawing.Color.Empty;
            ObjectFunctionsTab.RadialGradientColor3 = System.Drawing.Color.Empty;
            ObjectFunctionsTab.ScaleIndependentSize = false;
            ObjectFunctionsTab.Size = new System.Drawing.Size(169, 117);
            ObjectFunctionsTab.TabIndex = 5;
            ObjectFunctionsTab.Text = "Functions";
            ObjectFunctionsTab.ToolTipText = "Functions";
            // 
            // functionsPanel1
            // 
            functionsPanel1.Dock = DockStyle.Fill;
            functionsPanel1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            functionsPanel1.Functions = null;
            functionsPanel1.Location = new System.Drawing.Point(0, 0);
            functionsPanel1.Padding = new Padding(2, 3, 2, 3);
            functionsPanel1.Name = "functionsPanel1";
            functionsPanel1.Size = new System.Drawing.Size(169, 117);
            functionsPanel1.TabIndex = 0;
            // 
            // ObjectFailureModesTab
            // 
            ObjectFailureModesTab.Controls.Add(failureModesPanel1);
            ObjectFailureModesTab.Image = global::DesignViewer.Properties.Resources.FailureMode;
            ObjectFailureModesTab.ImageColor = System.Drawing.Color.Empty;
            ObjectFailureModesTab.LinearGradientColor2 = System.Drawing.Color.Empty;
            ObjectFailureModesTab.LinearGradientColor3 = System.Drawing.Color.Empty;
            ObjectFailureModesTab.Location = new System.Drawing.Point(0, 47);
            ObjectFailureModesTab.Name = "ObjectFailureModesTab";
            ObjectFailureModesTab.RadialGradientColor1 = System.Drawing.Color.Empty;
            ObjectFailureModesTab.RadialGradientColor2 = System.Drawing.Color.Empty;
            ObjectFailureModesTab.RadialGradientColor3 = System.Drawing.Color.Empty;
            ObjectFailureModesTab.ScaleIndependentSize = false;
            ObjectFailureModesTab.Size = new System.Drawing.Size(169, 117);
            ObjectFailureModesTab.TabIndex = 2;
            ObjectFailureModesTab.Text = "Failure Modes";
            ObjectFailureModesTab.ToolTipText = "Failure Modes";
            // 
            // failureModesPanel1
            // 
            failureModesPanel1.Dock = DockStyle.Fill;
            failureModesPanel1.FailureModes = null;
            failureModesPanel1.Font = new Font("Microsoft Sans Serif", 8.25F);
            failureModesPanel1.Location = new System.Drawing.Point(0, 0);
            failureModesPanel1.Padding = new Padding(4, 5, 4, 5);
            failureModesPanel1.Name = "failureModesPanel1";
            failureModesPanel1.Size = new System.Drawing.Size(169, 117);
            failureModesPanel1.TabIndex = 0;
            // 
            // ObjectTestsTab
            // 
            ObjectTestsTab.Controls.Add(testDetailsPanel1);
            ObjectTestsTab.Image = global::DesignViewer.Properties.Resources.Test;
            ObjectTestsTab.ImageColor = System.Drawing.Color.Empty;
            ObjectTestsTab.LinearGradientColor2 = System.Drawing.Color.Empty;
            ObjectTestsTab.LinearGradientColor3 = System.Drawing.Color.Empty;
            ObjectTestsTab.Location = new System.Drawing.Point(0, 47);
            ObjectTestsTab.Name = "ObjectTestsTab";
            ObjectTestsTab.RadialGradientColor1 = System.Drawing.Color.Empty;
            ObjectTestsTab.RadialGradientColor2 = System.Drawing.Color.Empty;
            ObjectTestsTab.RadialGradientColor3 = System.Drawing.Color.Empty;
            ObjectTestsTab.ScaleIndependentSize = false;
            ObjectTestsTab.Size = new System.Drawing.Size(169, 117);
            ObjectTestsTab.TabIndex = 6;
            ObjectTestsTab.Text = "Tests";
            ObjectTestsTab.ToolTipText = "Tests";
            // 
            // testDetailsPanel1
            // 
            testDetailsPanel1.Dock = DockStyle.Fill;
            testDetailsPanel1.Font = new Font("Microsoft Sans Serif", 13.25F);
            testDetailsPanel1.Location = new System.Drawing.Point(0, 0);
            testDetailsPanel1.Name = "testDetailsPanel1";
            testDetailsPanel1.Size = new System.Drawing.Size(169, 117);
            testDetailsPanel1.TabIndex = 0;
            testDetailsPanel1.Tests = null;
            // 
            // ObjectPortsTab
            // 
            ObjectPortsTab.Controls.Add(objectPortsTreeGridView1);
            ObjectPortsTab.Image = global::DesignViewer.Properties.Resources.Ports;
            ObjectPortsTab.ImageColor = System.Drawing.Color.Empty;
            ObjectPortsTab.LinearGradientColor2 = System.Drawing.Color.Empty;
            ObjectPortsTab.LinearGradientColor3 = System.Drawing.Color.Empty;
            ObjectPortsTab.Location = new System.Drawing.Point(0, 47);
            ObjectPortsTab.Name = "ObjectPortsTab";
            ObjectPortsTab.RadialGradientColor1 = System.Drawing.Color.Empty;
            ObjectPortsTab.RadialGradientColor2 = System.Drawing.Color.Empty;
            ObjectPortsTab.RadialGradientColor3 = System.Drawing.Color.Empty;
            ObjectPortsTab.ScaleIndependentSize = false;
            ObjectPortsTab.Size = new System.Drawing.Size(169, 117);
            ObjectPortsTab.TabIndex = 4;
            ObjectPortsTab.Text = "Ports";
            ObjectPortsTab.ToolTipText = "Ports";
            // 
            // objectPortsTreeGridView1
            // 
            objectPortsTreeGridView1.AllowUserToAddRows = false;
            objectPortsTreeGridView1.AllowUserToDeleteRows = false;
            objectPortsTreeGridView1.AllowUserToOrderColumns = true;
            objectPortsTreeGridView1.AllowUserToResizeColumns = false;
            objectPortsTreeGridView1.AllowUserToResizeRows = false;
            header.Alignment = DataGridViewContentAlignment.MiddleLeft;
            header.BackColor = SystemColors.Control;
            header.Font = new Font("Microsoft Sans Serif", 13.25F);
            header.ForeColor = SystemColors.WindowText;
            header.SelectionBackColor = SystemColors.Highlight;
            header.SelectionForeColor = SystemColors.HighlightText;
            header.WrapMode = DataGridViewTriState.True;
            objectPortsTreeGridView1.ColumnHeadersDefaultCellStyle = header;
            objectPortsTreeGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            style.BackColor = SystemColors.Window;
            style.Font = new Font("Microsoft Sans Serif", 13.25F);
            style.ForeColor = SystemColors.ControlText;
            style.SelectionBackColor = SystemColors.Highlight;
            style.SelectionForeColor = SystemColors.HighlightText;
            style.WrapMode = DataGridViewTriState.False;
            objectPortsTreeGridView1.DefaultCellStyle = style;
            objectPortsTreeGridView1.Dock = DockStyle.Fill;
            objectPortsTreeGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            objectPortsTreeGridView1.Font = new Font("Microsoft Sans Serif", 13.25F);
            objectPortsTreeGridView1.FontSize = 13.25F;
            objectPortsTreeGridView1.ImageList = null;
            objectPortsTreeGridView1.ImageSize = ImageSize._16x16;
            objectPortsTreeGridView1.Location = new System.Drawing.Point(0, 0);
            objectPortsTreeGridView1.MediaPlayerColors1 = MediaPlayerStyle.MediaPlayerHeader;
            objectPortsTreeGridView1.Name = "objectPortsTreeGridView1";
            objectPortsTreeGridView1.OfficeColors1 = OfficeStyle.Standard;
            objectPortsTreeGridView1.Professional2007Colors1 = false;
            objectPortsTreeGridView1.Ports = null;
            objectPortsTreeGridView1.Professional2007Hot1 = false;
            objectPortsTreeGridView1.RowHeadersVisible = false;
            objectPortsTreeGridView1.Size = new System.Drawing.Size(169, 117);
            objectPortsTreeGridView1.ShowLines = false;
            objectPortsTreeGridView1.ShowRowErrors = false;
            objectPortsTreeGridView1.VisualStyle = VisualStyle.Professional;
            objectPortsTreeGridView1.TabIndex = 0;
            //
            // ObjectPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(splitContainer1);
            Name = "ObjectPanel";
            Size = new System.Drawing.Size(169, 172);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel1.PerformLayout();
            splitContainer2.Panel2.ResumeLayout(false);
            splitContainer2.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            AttributesTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(attributesTable1)).EndInit();
            ObjectFunctionsTab.ResumeLayout(false);
            ObjectFailureModesTab.ResumeLayout(false);
            ObjectTestsTab.ResumeLayout(false);
            ObjectPortsTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(objectPortsTreeGridView1)).EndInit();
            ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Layout: splitContainer1 holds the details title and name table above splitContainer2,
        /// which holds the description above the five-tab control.
        /// </summary>
        private SplitContainer splitContainer1;
        private ObjectNameTableControl objectNameTableControl1;
        private SplitContainer splitContainer2;
        private TabControl tabControl1;
        private TabPage AttributesTab;
        private TabPage ObjectFunctionsTab;
        private TabPage ObjectFailureModesTab;
        private TabPage ObjectTestsTab;
        private TabPage ObjectPortsTab;
        private TextBox TextBox_Description;
        private TitleBar TitleBar_Description;
        private FunctionsPanel functionsPanel1;
        private FailureModesPanel failureModesPanel1;
        private ObjectPortsTreeGridView objectPortsTreeGridView1;
        private AttributesTable attributesTable1;
        private TestDetailsPanel testDetailsPanel1;
        private FontSizedTitleBar TitleBar_ObjectDetails;
    }
}
