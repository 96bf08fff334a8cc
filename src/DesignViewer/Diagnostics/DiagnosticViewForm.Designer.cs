namespace DesignViewer.Diagnostics
{
    partial class DiagnosticViewForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new Telerik.WinControls.UI.RadSplitContainer();
            this.panel1 = new Telerik.WinControls.UI.SplitPanel();
            this.panel2 = new Telerik.WinControls.UI.SplitPanel();
            this.splitContainer2 = new Telerik.WinControls.UI.RadSplitContainer();
            this.panel3 = new Telerik.WinControls.UI.SplitPanel();
            this.panel4 = new Telerik.WinControls.UI.SplitPanel();
            this.TitleBar_TreeView = new Telerik.WinControls.UI.RadLabel();
            this.TreeView_Diagnostics = new Telerik.WinControls.UI.RadTreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.TitleBar_StepName = new Telerik.WinControls.UI.RadLabel();
            this.PageView_DiagnosticDetails = new Telerik.WinControls.UI.RadPageView();
            this.TabPage_FaultGroups = new Telerik.WinControls.UI.RadPageViewPage();
            this.TabPage_Suspects = new Telerik.WinControls.UI.RadPageViewPage();
            this.TabPage_Statistics = new Telerik.WinControls.UI.RadPageViewPage();
            this.TabPage_TestDetails = new Telerik.WinControls.UI.RadPageViewPage();
            this.TabPage_TestParameters = new Telerik.WinControls.UI.RadPageViewPage();
            this.Grid_FaultGroupList = new Telerik.WinControls.UI.RadGridView();
            this.primarySuspectTreeGridView1 = new EVRALIX.Controls.PrimarySuspectTreeGridView();
            this.Grid_Statistics = new Telerik.WinControls.UI.RadGridView();
            this.testDetailsControl1 = new TestDetailsControl();
            this.Grid_TestParameters = new Telerik.WinControls.UI.RadGridView();
            this.CommandBar_eXpressView = new Telerik.WinControls.UI.RadCommandBar();
            this.RowElement_Row1 = new Telerik.WinControls.UI.CommandBarRowElement();
            this.ToolStrip_eXpressView = new Telerik.WinControls.UI.CommandBarStripElement();
            this.TSLabel_eXpressTree = new Telerik.WinControls.UI.CommandBarLabel();
            this.TSButton_EditConfiguration = new Telerik.WinControls.UI.CommandBarButton();
            this.eXpressDiagnosticViewPort1 = new eXpressDiagnosticViewPort();
            this.Menu_FaultGroups = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.MenuItem_ShowCost = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_ShowTime = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_ShowProbability = new Telerik.WinControls.UI.RadMenuItem();
            this.radMenuSeparatorItem1 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.MenuItem_FindInDiagnosticFlow = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_ShowIsolationSequence = new Telerik.WinControls.UI.RadMenuItem();
            this.radContextMenuManager1 = new Telerik.WinControls.UI.RadContextMenuManager();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            this.SuspendLayout();
            // 
            // splitContainer1: the step tree on the left, details and flow on the right
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.splitContainer1.SplitPanels.Add(this.panel1);
            this.splitContainer1.SplitPanels.Add(this.panel2);
            this.panel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            this.panel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(280, 400);
            this.panel1.Controls.Add(this.TreeView_Diagnostics);
            this.panel1.Controls.Add(this.TitleBar_TreeView);
            this.panel2.Controls.Add(this.splitContainer2);
            this.TitleBar_TreeView.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitleBar_TreeView.Text = "Diagnostic Strategies";
            this.TreeView_Diagnostics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeView_Diagnostics.HideSelection = false;
            this.TreeView_Diagnostics.ImageList = this.imageList1;
            this.TreeView_Diagnostics.SelectedNodeChanged += this.TreeView_Diagnostics_SelectedNodeChanged;
            // 
            // splitContainer2: the detail pages above the diagnostic flow
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.SplitPanels.Add(this.panel3);
            this.splitContainer2.SplitPanels.Add(this.panel4);
            this.panel3.Controls.Add(this.PageView_DiagnosticDetails);
            this.panel3.Controls.Add(this.TitleBar_StepName);
            this.panel4.Controls.Add(this.eXpressDiagnosticViewPort1);
            this.panel4.Controls.Add(this.CommandBar_eXpressView);
            this.TitleBar_StepName.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitleBar_StepName.Text = "";
            // 
            // PageView_DiagnosticDetails: pages 3 and 4 are the test pages FillTestDetails puts back
            // 
            this.PageView_DiagnosticDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageView_DiagnosticDetails.Pages.Add(this.TabPage_FaultGroups);
            this.PageView_DiagnosticDetails.Pages.Add(this.TabPage_Suspects);
            this.PageView_DiagnosticDetails.Pages.Add(this.TabPage_Statistics);
            this.PageView_DiagnosticDetails.Pages.Add(this.TabPage_TestDetails);
            this.PageView_DiagnosticDetails.Pages.Add(this.TabPage_TestParameters);
            this.TabPage_FaultGroups.Text = "Fault Groups";
            this.TabPage_FaultGroups.Controls.Add(this.Grid_FaultGroupList);
            this.TabPage_Suspects.Text = "Primary Suspects";
            this.TabPage_Suspects.Controls.Add(this.primarySuspectTreeGridView1);
            this.TabPage_Suspects.Resize += new System.EventHandler(this.TabPage_Suspects_Resize);
            this.TabPage_Statistics.Text = "Statistics";
            this.TabPage_Statistics.Controls.Add(this.Grid_Statistics);
            this.TabPage_TestDetails.Text = "Test Details";
            this.TabPage_TestDetails.Controls.Add(this.testDetailsControl1);
            this.TabPage_TestParameters.Text = "Test Parameters";
            this.TabPage_TestParameters.Controls.Add(this.Grid_TestParameters);
            this.primarySuspectTreeGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.testDetailsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // Grid_FaultGroupList: columns 0 ID, 1 name, 2 cost, 3 time, 4 probability; attribute columns follow
            // 
            this.Grid_FaultGroupList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid_FaultGroupList.AllowAddNewRow = false;
            this.Grid_FaultGroupList.AllowEditRow = false;
            this.Grid_FaultGroupList.ShowRowHeaderColumn = false;
            this.Grid_FaultGroupList.MultiSelect = false;
            this.Grid_FaultGroupList.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("ID", "ID") { IsVisible = false });
            this.Grid_FaultGroupList.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("FaultGroup", "Fault Group"));
            this.Grid_FaultGroupList.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Cost", "Cost"));
            this.Grid_FaultGroupList.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Time", "Time"));
            this.Grid_FaultGroupList.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Probability", "Probability"));
            this.Grid_FaultGroupList.SelectionChanged += new System.EventHandler(this.Grid_FaultGroupList_SelectionChanged);
            this.Grid_FaultGroupList.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_FaultGroups_CellContentDoubleClick);
            // 
            // Grid_Statistics and Grid_TestParameters
            // 
            this.Grid_Statistics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid_Statistics.AllowAddNewRow = false;
            this.Grid_Statistics.AllowEditRow = false;
            this.Grid_Statistics.ShowRowHeaderColumn = false;
            this.Grid_Statistics.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Number", "#"));
            this.Grid_Statistics.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Statistic", "Statistic"));
            this.Grid_Statistics.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Value", "Value"));
            this.Grid_TestParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Grid_TestParameters.AllowAddNewRow = false;
            this.Grid_TestParameters.AllowEditRow = false;
            this.Grid_TestParameters.ShowRowHeaderColumn = false;
            this.Grid_TestParameters.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Parameter", "Parameter"));
            this.Grid_TestParameters.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Value", "Value"));
            this.Grid_TestParameters.Columns.Add(new Telerik.WinControls.UI.GridViewTextBoxColumn("Usage", "Usage"));
            // 
            // CommandBar_eXpressView: above the diagnostic flow
            // 
            this.CommandBar_eXpressView.Dock = System.Windows.Forms.DockStyle.Top;
            this.CommandBar_eXpressView.Rows.AddRange(new Telerik.WinControls.UI.CommandBarRowElement[] { this.RowElement_Row1 });
            this.RowElement_Row1.Strips.AddRange(new Telerik.WinControls.UI.CommandBarStripElement[] { this.ToolStrip_eXpressView });
            this.ToolStrip_eXpressView.Items.AddRange(new Telerik.WinControls.UI.RadCommandBarBaseItem[] { this.TSLabel_eXpressTree, this.TSButton_EditConfiguration });
            this.TSLabel_eXpressTree.Text = "Diagnostic Flow";
            this.TSButton_EditConfiguration.Text = "Edit Configuration";
            this.TSButton_EditConfiguration.ToolTipText = "Edit the diagnostic flow configuration";
            this.TSButton_EditConfiguration.Click += new System.EventHandler(this.TSButton_EditConfiguration_Click);
            this.eXpressDiagnosticViewPort1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eXpressDiagnosticViewPort1.NodeSelected += this.eXpressDiagnosticViewPort1_NodeSelected;
            // 
            // Menu_FaultGroups: the fault group grid's context menu; attribute toggles are inserted from index 3
            // 
            this.Menu_FaultGroups.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.MenuItem_ShowCost,
            this.MenuItem_ShowTime,
            this.MenuItem_ShowProbability,
            this.radMenuSeparatorItem1,
            this.MenuItem_FindInDiagnosticFlow,
            this.MenuItem_ShowIsolationSequence});
            this.MenuItem_ShowCost.Text = "Show Cost";
            this.MenuItem_ShowCost.IsChecked = true;
            this.MenuItem_ShowCost.Click += new System.EventHandler(this.MenuItem_ShowCost_Click);
            this.MenuItem_ShowCost.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.MenuItem_ShowCost_ToggleStateChanged);
            this.MenuItem_ShowTime.Text = "Show Time";
            this.MenuItem_ShowTime.IsChecked = true;
            this.MenuItem_ShowTime.Click += new System.EventHandler(this.MenuItem_ShowTime_Click);
            this.MenuItem_ShowTime.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.MenuItem_ShowTime_ToggleStateChanged);
            this.MenuItem_ShowProbability.Text = "Show Probability";
            this.MenuItem_ShowProbability.IsChecked = true;
            this.MenuItem_ShowProbability.Click += new System.EventHandler(this.MenuItem_ShowProbability_Click);
            this.MenuItem_ShowProbability.ToggleStateChanged += new Telerik.WinControls.UI.StateChangedEventHandler(this.MenuItem_ShowProbability_ToggleStateChanged);
            this.MenuItem_FindInDiagnosticFlow.Text = "Find in Diagnostic Flow";
            this.MenuItem_FindInDiagnosticFlow.Click += new System.EventHandler(this.MenuItem_FindInDiagnosticFlow_Click);
            this.MenuItem_ShowIsolationSequence.Text = "Show Isolation Sequence";
            this.MenuItem_ShowIsolationSequence.Click += new System.EventHandler(this.MenuItem_ShowIsolationSequence_Click);
            this.radContextMenuManager1.SetRadContextMenu(this.Grid_FaultGroupList, this.Menu_FaultGroups);
            this.EDVTheme.ThemeName = "EDVTheme";
            // 
            // DiagnosticViewForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 640);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Name = "DiagnosticViewForm";
            this.Text = "Diagnostics";
            this.ThemeName = "EDVTheme";
            this.ResumeLayout(false);
        }
    }
}
