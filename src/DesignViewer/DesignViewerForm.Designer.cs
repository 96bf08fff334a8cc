namespace DesignViewer
{
	partial class DesignViewerForm
	{
		private enum dstate: int
		{
			Unknown = 0,
			Floating = 1,
			Docked = 2,
			Document = 3,
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignViewerForm));
            Telerik.WinControls.ThemeSource themeSource1 = new Telerik.WinControls.ThemeSource();
            this.dockPanel1 = new Telerik.WinControls.UI.Docking.RadDock();
            this.documentContainer1 = new Telerik.WinControls.UI.Docking.DocumentContainer();
            this.commandBar1 = new Telerik.WinControls.UI.RadCommandBar();
            this.rowElement1 = new Telerik.WinControls.UI.CommandBarRowElement();
            this.toolStrip2 = new Telerik.WinControls.UI.CommandBarStripElement();
            this.TSButton_OpenDesign = new Telerik.WinControls.UI.CommandBarButton();
            this.TSButton_PrintDesign = new Telerik.WinControls.UI.CommandBarButton();
            this.toolStripSeparator1 = new Telerik.WinControls.UI.CommandBarSeparator();
            this.TSButton_ShowDiagnostics = new Telerik.WinControls.UI.CommandBarButton();
            this.TSButton_ShowProperties = new Telerik.WinControls.UI.CommandBarButton();
            this.TSButton_ShowColorLegend = new Telerik.WinControls.UI.CommandBarButton();
            this.toolStripSeparator2 = new Telerik.WinControls.UI.CommandBarSeparator();
            this.TSButton_ViewMode = new Telerik.WinControls.UI.CommandBarSplitButton();
            this.DDMenuItem_DesignView = new Telerik.WinControls.UI.RadMenuItem();
            this.DDMenuItem_DiagnosticView = new Telerik.WinControls.UI.RadMenuItem();
            this.DDMenuItem_TestView = new Telerik.WinControls.UI.RadMenuItem();
            this.menuStrip1 = new Telerik.WinControls.UI.RadMenu();
            this.Menu_File = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_OpenDesign = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_PrintDesign = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripSeparator4 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.MenuItem_RecentDesign = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripSeparator3 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.MenuItem_Exit = new Telerik.WinControls.UI.RadMenuItem();
            this.Menu_View = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_ViewDiagnostics = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_ViewColorLegend = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_ViewProperties = new Telerik.WinControls.UI.RadMenuItem();
            this.helpToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_Help = new Telerik.WinControls.UI.RadMenuItem();
            this.MenuItem_About = new Telerik.WinControls.UI.RadMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.radThemeManager1 = new Telerik.WinControls.RadThemeManager();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            ((System.ComponentModel.ISupportInitialize)(this.dockPanel1)).BeginInit();
            this.dockPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.documentContainer1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commandBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.menuStrip1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // dockPanel1
            // 
            this.dockPanel1.Controls.Add(this.documentContainer1);
            this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel1.IsCleanUpTarget = true;
            this.dockPanel1.Location = new System.Drawing.Point(0, 80);
            this.dockPanel1.MainDocumentContainer = this.documentContainer1;
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Padding = new System.Windows.Forms.Padding(0);
            this.dockPanel1.RootElement.MinSize = new System.Drawing.Size(25, 25);
            this.dockPanel1.Size = new System.Drawing.Size(1008, 481);
            this.dockPanel1.SplitterWidth = 8;
            this.dockPanel1.TabIndex = 0;
            this.dockPanel1.TabStop = false;
            this.dockPanel1.ThemeName = "EDVTheme";
            this.dockPanel1.SelectedTabChanged += new Telerik.WinControls.UI.Docking.SelectedTabChangedEventHandler(this.dockPanel1_ActiveDocumentChanged);
            // 
            // documentContainer1
            // 
            this.documentContainer1.Name = "documentContainer1";
            this.documentContainer1.RootElement.MinSize = new System.Drawing.Size(25, 25);
            this.documentContainer1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Fill;
            this.documentContainer1.SplitterWidth = 8;
            this.documentContainer1.ThemeName = "EDVTheme";
            // 
            // commandBar1
            // 
            this.commandBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.commandBar1.Location = new System.Drawing.Point(0, 25);
            this.commandBar1.Name = "commandBar1";
            this.commandBar1.Rows.AddRange(new Telerik.WinControls.UI.CommandBarRowElement[] {
            this.rowElement1});
            this.commandBar1.Size = new System.Drawing.Size(1008, 55);
            this.commandBar1.TabIndex = 1;
            this.commandBar1.ThemeName = "EDVTheme";
            // 
            // rowElement1
            // 
            this.rowElement1.MinSize = new System.Drawing.Size(25, 25);
            this.rowElement1.Name = "rowElement1";
            this.rowElement1.Strips.AddRange(new Telerik.WinControls.UI.CommandBarStripElement[] {
            this.toolStrip2});
            // 
            // toolStrip2
            // 
            this.toolStrip2.DisplayName = "EDVToolbar";
            this.toolStrip2.Grip.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            this.toolStrip2.Items.AddRange(new Telerik.WinControls.UI.RadCommandBarBaseItem[] {
            this.TSButton_OpenDesign,
            this.TSButton_PrintDesign,
            this.toolStripSeparator1,
            this.TSButton_ShowDiagnostics,
            this.TSButton_ShowProperties,
            this.TSButton_ShowColorLegend,
            this.toolStripSeparator2,
            this.TSButton_ViewMode});
            this.toolStrip2.Name = "EDVToolbar";
            this.toolStrip2.OverflowButton.StretchHorizontally = true;
            this.toolStrip2.OverflowButton.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            this.toolStrip2.StretchHorizontally = true;
            ((Telerik.WinControls.UI.RadCommandBarGrip)(this.toolStrip2.GetChildAt(0))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            ((Telerik.WinControls.UI.RadCommandBarOverflowButton)(this.toolStrip2.GetChildAt(2))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            ((Telerik.WinControls.UI.RadCommandBarOverflowButton)(this.toolStrip2.GetChildAt(2))).StretchHorizontally = true;
            // 
            // TSButton_OpenDesign
            // 
            this.TSButton_OpenDesign.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_OpenDesign.Image")));
            this.TSButton_OpenDesign.ImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TSButton_OpenDesign.MaxSize = new System.Drawing.Size(36, 36);
            this.TSButton_OpenDesign.MinSize = new System.Drawing.Size(36, 36);
            this.TSButton_OpenDesign.Name = "TSButton_OpenDesign";
            this.TSButton_OpenDesign.DisplayName = resources.GetString("TSButton_OpenDesign.DisplayName");
            this.TSButton_OpenDesign.Text = "Open Design";
            this.TSButton_OpenDesign.ToolTipText = "Open a design file";
            this.TSButton_OpenDesign.Click += new System.EventHandler(this.TSButton_OpenDesign_Click);
            // 
            // TSButton_PrintDesign
            // 
            this.TSButton_PrintDesign.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_PrintDesign.Image")));
            this.TSButton_PrintDesign.ImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TSButton_PrintDesign.MaxSize = new System.Drawing.Size(36, 36);
            this.TSButton_PrintDesign.MinSize = new System.Drawing.Size(36, 36);
            this.TSButton_PrintDesign.Name = "TSButton_PrintDesign";
            this.TSButton_PrintDesign.DisplayName = resources.GetString("TSButton_PrintDesign.DisplayName");
            this.TSButton_PrintDesign.Text = "Print Design";
            this.TSButton_PrintDesign.ToolTipText = "Preview and print the design";
            this.TSButton_PrintDesign.Click += new System.EventHandler(this.MenuItem_PrintDesign_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.VisibleInOverflowMenu = false;
            // 
            // TSButton_ShowDiagnostics
            // 
            this.TSButton_ShowDiagnostics.Image = DesignViewer.Properties.Resources.idr_diag24;
            this.TSButton_ShowDiagnostics.ImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TSButton_ShowDiagnostics.MaxSize = new System.Drawing.Size(36, 36);
            this.TSButton_ShowDiagnostics.MinSize = new System.Drawing.Size(36, 36);
            this.TSButton_ShowDiagnostics.Name = "TSButton_ShowDiagnostics";
            this.TSButton_ShowDiagnostics.DisplayName = resources.GetString("TSButton_ShowDiagnostics.DisplayName");
            this.TSButton_ShowDiagnostics.Text = "Open Diagnostics";
            this.TSButton_ShowDiagnostics.ToolTipText = "Show the diagnostics";
            this.TSButton_ShowDiagnostics.Click += new System.EventHandler(this.TSButton_ShowDiagnostics_Click);
            // 
            // TSButton_ShowProperties
            // 
            this.TSButton_ShowProperties.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_ShowProperties.Image")));
            this.TSButton_ShowProperties.ImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.TSButton_ShowProperties.MaxSize = new System.Drawing.Size(36, 36);
            this.TSButton_ShowProperties.MinSize = new System.Drawing.Size(36, 36);
            this.TSButton_ShowProperties.Name = "TSButton_ShowProperties";
            this.TSButton_ShowProperties.DisplayName = resources.GetString("TSButton_ShowProperties.DisplayName");
            this.TSButton_ShowProperties.Text = "Open Properties";
            this.TSButton_ShowProperties.ToolTipText = "Show the object properties";
            this.TSButton_ShowProperties.Click += new System.EventHandler(this.TSButton_ShowProperties_Click);
            // 
            // TSButton_ShowColorLegend
            // 
            this.TSButton_ShowColorLegend.Image = DesignViewer.Properties.Resources.ColorLabels;
            this.TSButton_ShowColorLegend.ImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TSButton_ShowColorLegend.MaxSize = new System.Drawing.Size(36, 36);
            this.TSButton_ShowColorLegend.MinSize = new System.Drawing.Size(36, 36);
            this.TSButton_ShowColorLegend.Name = "TSButton_ShowColorLegend";
            this.TSButton_ShowColorLegend.DisplayName = resources.GetString("TSButton_ShowColorLegend.DisplayName");
            this.TSButton_ShowColorLegend.Text = "Show Color Legend";
            this.TSButton_ShowColorLegend.ToolTipText = "Show Color Legend";
            this.TSButton_ShowColorLegend.Click += new System.EventHandler(this.TSButton_ShowColorLegend_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.VisibleInOverflowMenu = false;
            // 
            // TSButton_ViewMode
            // 
            this.TSButton_ViewMode.DefaultItem = null;
            this.TSButton_ViewMode.DrawText = true;
            this.TSButton_ViewMode.Image = null;
            this.TSButton_ViewMode.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSButton_ViewMode.ImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TSButton_ViewMode.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.DDMenuItem_DesignView,
            this.DDMenuItem_DiagnosticView,
            this.DDMenuItem_TestView});
            this.TSButton_ViewMode.MaxSize = new System.Drawing.Size(100, 36);
            this.TSButton_ViewMode.MinSize = new System.Drawing.Size(100, 36);
            this.TSButton_ViewMode.Name = "TSButton_ViewMode";
            this.TSButton_ViewMode.DisplayName = resources.GetString("TSButton_ViewMode.DisplayName");
            this.TSButton_ViewMode.Text = "Diagnostic";
            this.TSButton_ViewMode.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSButton_ViewMode.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.TSButton_ViewMode.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.TSButton_ViewMode.ToolTipText = "Change the view mode";
            this.TSButton_ViewMode.Click += new System.EventHandler(this.TSButton_ViewMode_ButtonClick);
            // 
            // DDMenuItem_DesignView
            // 
            this.DDMenuItem_DesignView.Image = DesignViewer.Properties.Resources.eXpressDoc16_2;
            this.DDMenuItem_DesignView.Name = "DDMenuItem_DesignView";
            this.DDMenuItem_DesignView.AccessibleDescription = resources.GetString("DDMenuItem_DesignView.AccessibleDescription");
            this.DDMenuItem_DesignView.Text = "DesignView";
            this.DDMenuItem_DesignView.Click += new System.EventHandler(this.DDMenuItem_DesignView_Click);
            // 
            // DDMenuItem_DiagnosticView
            // 
            this.DDMenuItem_DiagnosticView.Image = DesignViewer.Properties.Resources.SessionB16;
            this.DDMenuItem_DiagnosticView.Name = "DDMenuItem_DiagnosticView";
            this.DDMenuItem_DiagnosticView.AccessibleDescription = resources.GetString("DDMenuItem_DiagnosticView.AccessibleDescription");
            this.DDMenuItem_DiagnosticView.Text = "DiagnosticView";
            this.DDMenuItem_DiagnosticView.Click += new System.EventHandler(this.DDMenuItem_DiagnosticView_Click);
            // 
            // DDMenuItem_TestView
            // 
            this.DDMenuItem_TestView.Image = DesignViewer.Properties.Resources.Test;
            this.DDMenuItem_TestView.Name = "DDMenuItem_TestView";
            this.DDMenuItem_TestView.AccessibleDescription = resources.GetString("DDMenuItem_TestView.AccessibleDescription");
            this.DDMenuItem_TestView.Text = "TestView";
            this.DDMenuItem_TestView.Click += new System.EventHandler(this.DDMenuItem_TestView_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.Menu_File,
            this.Menu_View,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1008, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.ThemeName = "EDVTheme";
            // 
            // Menu_File
            // 
            this.Menu_File.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.MenuItem_OpenDesign,
            this.MenuItem_PrintDesign,
            this.toolStripSeparator4,
            this.MenuItem_RecentDesign,
            this.toolStripSeparator3,
            this.MenuItem_Exit});
            this.Menu_File.Name = "Menu_File";
            this.Menu_File.Text = "File";
            // 
            // MenuItem_OpenDesign
            // 
            this.MenuItem_OpenDesign.Name = "MenuItem_OpenDesign";
            this.MenuItem_OpenDesign.Text = "Open Design";
            this.MenuItem_OpenDesign.Click += new System.EventHandler(this.TSButton_OpenDesign_Click);
            // 
            // MenuItem_PrintDesign
            // 
            this.MenuItem_PrintDesign.Name = "MenuItem_PrintDesign";
            this.MenuItem_PrintDesign.Text = "Preview Print";
            this.MenuItem_PrintDesign.Click += new System.EventHandler(this.MenuItem_PrintDesign_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MenuItem_RecentDesign
            // 
            this.MenuItem_RecentDesign.Name = "MenuItem_RecentDesign";
            this.MenuItem_RecentDesign.Text = "Recent Designs";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MenuItem_Exit
            // 
            this.MenuItem_Exit.Name = "MenuItem_Exit";
            this.MenuItem_Exit.Text = "Exit";
            this.MenuItem_Exit.Click += new System.EventHandler(this.MenuItem_Exit_Click);
            // 
            // Menu_View
            // 
            this.Menu_View.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.MenuItem_ViewDiagnostics,
            this.MenuItem_ViewColorLegend,
            this.MenuItem_ViewProperties});
            this.Menu_View.Name = "Menu_View";
            this.Menu_View.Text = "View";
            // 
            // MenuItem_ViewDiagnostics
            // 
            this.MenuItem_ViewDiagnostics.Name = "MenuItem_ViewDiagnostics";
            this.MenuItem_ViewDiagnostics.Text = "Diagnostics";
            this.MenuItem_ViewDiagnostics.Click += new System.EventHandler(this.TSButton_ShowDiagnostics_Click);
            // 
            // MenuItem_ViewColorLegend
            // 
            this.MenuItem_ViewColorLegend.Name = "MenuItem_ViewColorLegend";
            this.MenuItem_ViewColorLegend.Text = "Color Legend";
            this.MenuItem_ViewColorLegend.Click += new System.EventHandler(this.TSButton_ShowColorLegend_Click);
            // 
            // MenuItem_ViewProperties
            // 
            this.MenuItem_ViewProperties.Name = "MenuItem_ViewProperties";
            this.MenuItem_ViewProperties.Text = "Properties";
            this.MenuItem_ViewProperties.Click += new System.EventHandler(this.TSButton_ShowProperties_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.MenuItem_Help,
            this.MenuItem_About});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // MenuItem_Help
            // 
            this.MenuItem_Help.Name = "MenuItem_Help";
            this.MenuItem_Help.Text = "Help";
            this.MenuItem_Help.Click += new System.EventHandler(this.MenuItem_Help_Click);
            // 
            // MenuItem_About
            // 
            this.MenuItem_About.Name = "MenuItem_About";
            this.MenuItem_About.Text = "About";
            this.MenuItem_About.Click += new System.EventHandler(this.MenuItem_About_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "SessionB16.png");
            this.imageList1.Images.SetKeyName(1, "eXpressDoc16.png");
            this.imageList1.Images.SetKeyName(2, "Test.png");
            // 
            // radThemeManager1
            // 
            themeSource1.StorageType = Telerik.WinControls.ThemeStorageType.Resource;
            themeSource1.ThemeLocation = "EDVTheme";
            this.radThemeManager1.LoadedThemes.AddRange(new Telerik.WinControls.ThemeSource[] {
            themeSource1});
            // 
            // DesignViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1008, 561);
            this.Controls.Add(this.dockPanel1);
            this.Controls.Add(this.commandBar1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "DesignViewerForm";
            this.RootElement.ApplyShapeToControl = true;
            this.Text = "DesignViewer";
            this.ThemeName = "EDVTheme";
            ((System.ComponentModel.ISupportInitialize)(this.dockPanel1)).EndInit();
            this.dockPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.documentContainer1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commandBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.menuStrip1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		#endregion

		private Telerik.WinControls.UI.Docking.RadDock dockPanel1;
		private Telerik.WinControls.UI.Docking.DocumentWindow propertiesDocumentWindow;

		private DesignViewerController _controller;

		private DesignViewer.Diagnostics.DiagnosticViewForm diagnosticViewForm;

		private DesignViewer.ColorLegend.ColorLegendForm legendForm;

		private DesignViewer.DesignProperties.ObjectPropertiesPanel propertiesPanel;

		#region menuToolbarButtons
        private Telerik.WinControls.UI.RadCommandBar commandBar1;
        private Telerik.WinControls.UI.CommandBarRowElement rowElement1;
        private Telerik.WinControls.UI.CommandBarStripElement toolStrip2;
        private Telerik.WinControls.UI.CommandBarButton TSButton_PrintDesign;
        private Telerik.WinControls.UI.CommandBarSeparator toolStripSeparator1;
        private Telerik.WinControls.UI.CommandBarButton TSButton_ShowDiagnostics;
        private Telerik.WinControls.UI.CommandBarButton TSButton_ShowProperties;
        private Telerik.WinControls.UI.CommandBarButton TSButton_ShowColorLegend;
        private Telerik.WinControls.UI.CommandBarSeparator toolStripSeparator2;
        private Telerik.WinControls.UI.CommandBarButton TSButton_OpenDesign;
        private Telerik.WinControls.UI.RadMenu menuStrip1;
        private Telerik.WinControls.UI.RadMenuItem Menu_File;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_OpenDesign;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_PrintDesign;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_Exit;
        private Telerik.WinControls.UI.RadMenuItem Menu_View;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_ViewDiagnostics;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_ViewColorLegend;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_ViewProperties;
        private Telerik.WinControls.UI.RadMenuItem helpToolStripMenuItem;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_Help;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_About;
        private Telerik.WinControls.UI.CommandBarSplitButton TSButton_ViewMode;
        private Telerik.WinControls.UI.RadMenuItem DDMenuItem_DesignView;
        private Telerik.WinControls.UI.RadMenuItem DDMenuItem_DiagnosticView;
        private Telerik.WinControls.UI.RadMenuItem DDMenuItem_TestView;
        private Telerik.WinControls.UI.RadMenuSeparatorItem toolStripSeparator4;
        private Telerik.WinControls.UI.RadMenuItem MenuItem_RecentDesign;
        private Telerik.WinControls.UI.RadMenuSeparatorItem toolStripSeparator3;


		#endregion



		private System.Windows.Forms.ImageList imageList1;
		private Telerik.WinControls.UI.Docking.DocumentContainer documentContainer1;
		private Telerik.WinControls.RadThemeManager radThemeManager1;
        private DesignViewer.Themes.EDVTheme EDVTheme;
	}
}
