namespace DesignViewer.DesignProperties
{
    partial class TestDetailsPanel
    {
        /// <summary>
        /// The test tree above two pages: the selected test's description and attributes
        /// (attribute, value), and its coverage tree.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.covrImages = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new Telerik.WinControls.UI.RadSplitContainer { Name = "splitContainer1", Dock = System.Windows.Forms.DockStyle.Fill, Orientation = System.Windows.Forms.Orientation.Horizontal };
            this.panel1 = new Telerik.WinControls.UI.SplitPanel { Name = "panel1" };
            this.panel2 = new Telerik.WinControls.UI.SplitPanel { Name = "panel2" };
            this.TreeView_Tests = new Telerik.WinControls.UI.RadTreeView { Name = "TreeView_Tests", Dock = System.Windows.Forms.DockStyle.Fill, HideSelection = false };
            this.tabControl1 = new Telerik.WinControls.UI.RadPageView { Name = "tabControl1", Dock = System.Windows.Forms.DockStyle.Fill };
            this.TabPage_TestAttributes = new Telerik.WinControls.UI.RadPageViewPage { Name = "TabPage_TestAttributes", Text = "Test Details" };
            this.TabPage_TestCoverage = new Telerik.WinControls.UI.RadPageViewPage { Name = "TabPage_TestCoverage", Text = "Test Coverage" };
            this.testCoverageTree1 = new Telerik.WinControls.UI.RadTreeView { Name = "testCoverageTree1", Dock = System.Windows.Forms.DockStyle.Fill, ImageList = this.covrImages };
            this.splitContainer2 = new Telerik.WinControls.UI.RadSplitContainer { Name = "splitContainer2", Dock = System.Windows.Forms.DockStyle.Fill, Orientation = System.Windows.Forms.Orientation.Horizontal };
            this.panel3 = new Telerik.WinControls.UI.SplitPanel { Name = "panel3" };
            this.panel4 = new Telerik.WinControls.UI.SplitPanel { Name = "panel4" };
            this.Label_TestDetails = new Telerik.WinControls.UI.RadLabel { Name = "Label_TestDetails", Text = "Test Details", Dock = System.Windows.Forms.DockStyle.Top };
            this.radTextBoxControl1 = new Telerik.WinControls.UI.RadTextBoxControl { Name = "radTextBoxControl1", Dock = System.Windows.Forms.DockStyle.Fill, ReadOnly = true, Multiline = true, ScrollBars = System.Windows.Forms.ScrollBars.Vertical };
            this.attributesTable1 = new Telerik.WinControls.UI.RadGridView { Name = "attributesTable1", Dock = System.Windows.Forms.DockStyle.Fill, AllowAddNewRow = false, AllowEditRow = false, ShowRowHeaderColumn = false };
            this.EDVTheme = new DesignViewer.Themes.EDVTheme { ThemeName = "EDVTheme" };
            this.SuspendLayout();
            this.TreeView_Tests.SelectedNodeChanged += this.testTree1_SelectedNodeChanged;
            this.TreeView_Tests.NodeExpandedChanged += this.TreeView_Tests_NodeExpandedChanged;
            this.testCoverageTree1.NodeExpandedChanged += this.TestCoverageTree1_NodeExpandedChanged;
            this.attributesTable1.Columns.AddRange(
                new Telerik.WinControls.UI.GridViewTextBoxColumn("Attribute", "Attribute"),
                new Telerik.WinControls.UI.GridViewTextBoxColumn("Value", "Value"));
            this.panel3.Controls.Add(this.radTextBoxControl1);
            this.panel3.Controls.Add(this.Label_TestDetails);
            this.panel4.Controls.Add(this.attributesTable1);
            this.splitContainer2.SplitPanels.Add(this.panel3);
            this.splitContainer2.SplitPanels.Add(this.panel4);
            this.TabPage_TestAttributes.Controls.Add(this.splitContainer2);
            this.TabPage_TestCoverage.Controls.Add(this.testCoverageTree1);
            this.tabControl1.Pages.Add(this.TabPage_TestAttributes);
            this.tabControl1.Pages.Add(this.TabPage_TestCoverage);
            this.panel1.Controls.Add(this.TreeView_Tests);
            this.panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.SplitPanels.Add(this.panel1);
            this.splitContainer1.SplitPanels.Add(this.panel2);
            this.Controls.Add(this.splitContainer1);
            this.Name = "TestDetailsPanel";
            this.Size = new System.Drawing.Size(300, 400);
            this.ResumeLayout(false);
        }
    }
}
