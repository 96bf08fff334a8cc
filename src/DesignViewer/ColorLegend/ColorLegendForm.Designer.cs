using Telerik.WinControls.UI;

namespace DesignViewer.ColorLegend
{
    public partial class ColorLegendForm
    {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Controller = null;
                if (components != null)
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
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            this.TreeView_ColorLegend = new Telerik.WinControls.UI.RadPageView();
            this.statusTab = new Telerik.WinControls.UI.RadPageViewPage();
            this.statusTree = new Telerik.WinControls.UI.RadTreeView();
            this.objectsTab = new Telerik.WinControls.UI.RadPageViewPage();
            this.objectTree = new Telerik.WinControls.UI.RadTreeView();
            this.ioTab = new Telerik.WinControls.UI.RadPageViewPage();
            this.ioTree = new Telerik.WinControls.UI.RadTreeView();
            this.netsTab = new Telerik.WinControls.UI.RadPageViewPage();
            this.netTree = new Telerik.WinControls.UI.RadTreeView();
            this.testsTab = new Telerik.WinControls.UI.RadPageViewPage();
            this.testTree = new Telerik.WinControls.UI.RadTreeView();
            ((System.ComponentModel.ISupportInitialize)(this.TreeView_ColorLegend)).BeginInit();
            this.TreeView_ColorLegend.SuspendLayout();
            this.statusTab.SuspendLayout();
            this.statusTree.BeginInit();
            this.objectsTab.SuspendLayout();
            this.objectTree.BeginInit();
            this.ioTab.SuspendLayout();
            this.ioTree.BeginInit();
            this.netsTab.SuspendLayout();
            this.netTree.BeginInit();
            this.testsTab.SuspendLayout();
            this.testTree.BeginInit();
            this.SuspendLayout();
            // 
            // EDVTheme
            // 
            this.EDVTheme.ThemeName = "EDVTheme";
            // 
            // TreeView_ColorLegend
            // 
            this.TreeView_ColorLegend.AllowDrop = true;
            this.TreeView_ColorLegend.AutoUpdateItemSizes = true;
            this.TreeView_ColorLegend.Controls.Add(this.statusTab);
            this.TreeView_ColorLegend.Controls.Add(this.objectsTab);
            this.TreeView_ColorLegend.Controls.Add(this.ioTab);
            this.TreeView_ColorLegend.Controls.Add(this.netsTab);
            this.TreeView_ColorLegend.Controls.Add(this.testsTab);
            this.TreeView_ColorLegend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeView_ColorLegend.Location = new System.Drawing.Point(0, 0);
            this.TreeView_ColorLegend.Name = "TreeView_ColorLegend";
            this.TreeView_ColorLegend.Padding = new System.Windows.Forms.Padding(10, 70, 10, 10);
            this.TreeView_ColorLegend.ShowText = true;
            this.TreeView_ColorLegend.Size = new System.Drawing.Size(318, 703);
            this.TreeView_ColorLegend.TabIndex = 0;
            this.TreeView_ColorLegend.Text = "radPageView1";
            // 
            // statusTab
            // 
            this.statusTab.Controls.Add(this.statusTree);
            this.statusTab.ItemSize = new System.Drawing.SizeF(56F, 26F);
            this.statusTab.Location = new System.Drawing.Point(10, 33);
            this.statusTab.Name = "statusTab";
            this.statusTab.Size = new System.Drawing.Size(298, 660);
            this.statusTab.Text = "Status";
            // 
            // statusTree
            // 
            this.statusTree.AllowDrop = true;
            this.statusTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.statusTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusTree.ImageIndex = -1;
            this.statusTree.Location = new System.Drawing.Point(0, 0);
            this.statusTree.Name = "statusTree";
            this.statusTree.ShowLines = false;
            this.statusTree.ShowRootLines = false;
            this.statusTree.Size = new System.Drawing.Size(298, 660);
            this.statusTree.SpacingBetweenNodes = 4;
            this.statusTree.TabIndex = 0;
            // 
            // objectsTab
            // 
            this.objectsTab.Controls.Add(this.objectTree);
            this.objectsTab.ItemSize = new System.Drawing.SizeF(56F, 26F);
            this.objectsTab.Location = new System.Drawing.Point(10, 33);
            this.objectsTab.Name = "objectsTab";
            this.objectsTab.Size = new System.Drawing.Size(298, 660);
            this.objectsTab.Text = "Objects";
            // 
            // objectTree
            // 
            this.objectTree.AllowDrop = true;
            this.objectTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.objectTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectTree.ImageIndex = -1;
            this.objectTree.Location = new System.Drawing.Point(0, 0);
            this.objectTree.Name = "objectTree";
            this.objectTree.ShowLines = false;
            this.objectTree.ShowRootLines = false;
            this.objectTree.Size = new System.Drawing.Size(298, 660);
            this.objectTree.SpacingBetweenNodes = 4;
            this.objectTree.TabIndex = 1;
            // 
            // ioTab
            // 
            this.ioTab.Controls.Add(this.ioTree);
            this.ioTab.ItemSize = new System.Drawing.SizeF(56F, 26F);
            this.ioTab.Location = new System.Drawing.Point(10, 33);
            this.ioTab.Name = "ioTab";
            this.ioTab.Size = new System.Drawing.Size(298, 660);
            this.ioTab.Text = "I/O";
            // 
            // ioTree
            // 
            this.ioTree.AllowDrop = true;
            this.ioTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ioTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ioTree.ImageIndex = -1;
            this.ioTree.Location = new System.Drawing.Point(0, 0);
            this.ioTree.Name = "ioTree";
            this.ioTree.ShowLines = false;
            this.ioTree.ShowRootLines = false;
            this.ioTree.Size = new System.Drawing.Size(298, 660);
            this.ioTree.SpacingBetweenNodes = 4;
            this.ioTree.TabIndex = 3;
            // 
            // netsTab
            // 
            this.netsTab.Controls.Add(this.netTree);
            this.netsTab.ItemSize = new System.Drawing.SizeF(56F, 26F);
            this.netsTab.Location = new System.Drawing.Point(10, 33);
            this.netsTab.Name = "netsTab";
            this.netsTab.Size = new System.Drawing.Size(298, 660);
            this.netsTab.Text = "Nets";
            // 
            // netTree
            // 
            this.netTree.AllowDrop = true;
            this.netTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.netTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.netTree.ImageIndex = -1;
            this.netTree.Location = new System.Drawing.Point(0, 0);
            this.netTree.Name = "netTree";
            this.netTree.ShowLines = false;
            this.netTree.ShowRootLines = false;
            this.netTree.Size = new System.Drawing.Size(298, 660);
            this.netTree.SpacingBetweenNodes = 4;
            this.netTree.TabIndex = 2;
            // 
            // testsTab
            // 
            this.testsTab.Controls.Add(this.testTree);
            this.testsTab.ItemSize = new System.Drawing.SizeF(56F, 26F);
            this.testsTab.Location = new System.Drawing.Point(10, 33);
            this.testsTab.Name = "testsTab";
            this.testsTab.Size = new System.Drawing.Size(298, 660);
            this.testsTab.Text = "Tests";
            // 
            // testTree
            // 
            this.testTree.AllowDrop = true;
            this.testTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.testTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.testTree.ImageIndex = -1;
            this.testTree.Location = new System.Drawing.Point(0, 0);
            this.testTree.Name = "testTree";
            this.testTree.ShowLines = false;
            this.testTree.ShowRootLines = false;
            this.testTree.Size = new System.Drawing.Size(298, 660);
            this.testTree.SpacingBetweenNodes = 4;
            this.testTree.TabIndex = 4;
            // 
            // ColorLegendForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(318, 703);
            this.Controls.Add(this.TreeView_ColorLegend);
            this.ElementTree.MinSize = new System.Drawing.Size(318, 0);
            this.KeyPreview = false;
            this.Name = "ColorLegendForm";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Color Legend";
            this.ThemeName = "EDVTheme";
            ((System.ComponentModel.ISupportInitialize)(this.TreeView_ColorLegend)).EndInit();
            this.TreeView_ColorLegend.ResumeLayout(false);
            this.statusTab.ResumeLayout(false);
            this.statusTree.EndInit();
            this.objectsTab.ResumeLayout(false);
            this.objectTree.EndInit();
            this.ioTab.ResumeLayout(false);
            this.ioTree.EndInit();
            this.netsTab.ResumeLayout(false);
            this.netTree.EndInit();
            this.testsTab.ResumeLayout(false);
            this.testTree.EndInit();
            this.ResumeLayout(false);
			
        }

        #endregion

        private Telerik.WinControls.UI.RadPageView TreeView_ColorLegend;
        private DesignViewer.Themes.EDVTheme EDVTheme;
        private Telerik.WinControls.UI.RadPageViewPage statusTab;
        private Telerik.WinControls.UI.RadPageViewPage objectsTab;
        private Telerik.WinControls.UI.RadPageViewPage ioTab;
        private Telerik.WinControls.UI.RadPageViewPage netsTab;
        private Telerik.WinControls.UI.RadPageViewPage testsTab;
        private Telerik.WinControls.UI.RadTreeView statusTree;
        private Telerik.WinControls.UI.RadTreeView objectTree;
        private Telerik.WinControls.UI.RadTreeView ioTree;
        private Telerik.WinControls.UI.RadTreeView netTree;
        private Telerik.WinControls.UI.RadTreeView testTree;
    }
}
