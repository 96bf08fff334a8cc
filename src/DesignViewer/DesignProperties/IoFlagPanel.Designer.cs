using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    partial class IoFlagPanel
    {
        /// <summary>A split: the title and description above; the ports (port, net) and tests pages below.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new RadSplitContainer { Name = "splitContainer1", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.panel1 = new SplitPanel { Name = "panel1" };
            this.panel2 = new SplitPanel { Name = "panel2" };
            this.TitleBar_IOFlagDetails = new RadLabel { Name = "TitleBar_IOFlagDetails", Dock = DockStyle.Top, AutoSize = false };
            this.ioFlagDescriptionPanel1 = new IoFlagDescriptionPanel { Name = "ioFlagDescriptionPanel1", Dock = DockStyle.Fill };
            this.PageView_Ports = new RadPageView { Name = "PageView_Ports", Dock = DockStyle.Fill };
            this.ObjectPortsTab = new RadPageViewPage { Name = "ObjectPortsTab", Text = "Ports" };
            this.ObjectTestsTab = new RadPageViewPage { Name = "ObjectTestsTab", Text = "Tests" };
            this.ioFlagPortsTable1 = new RadGridView { Name = "ioFlagPortsTable1", Dock = DockStyle.Fill, AllowAddNewRow = false, AllowEditRow = false, ShowRowHeaderColumn = false };
            this.PortNameColumn = new GridViewTextBoxColumn("PortNameColumn", "Port");
            this.NetNameColumn = new GridViewTextBoxColumn("NetNameColumn", "Net");
            this.testDetailsPanel1 = new TestDetailsPanel { Name = "testDetailsPanel1", Dock = DockStyle.Fill };
            this.EDVTheme = new DesignViewer.Themes.EDVTheme { ThemeName = "EDVTheme" };
            this.SuspendLayout();
            this.ioFlagPortsTable1.Columns.AddRange(this.PortNameColumn, this.NetNameColumn);
            this.ObjectPortsTab.Controls.Add(this.ioFlagPortsTable1);
            this.ObjectTestsTab.Controls.Add(this.testDetailsPanel1);
            this.PageView_Ports.Pages.Add(this.ObjectPortsTab);
            this.PageView_Ports.Pages.Add(this.ObjectTestsTab);
            this.panel1.Controls.Add(this.ioFlagDescriptionPanel1);
            this.panel1.Controls.Add(this.TitleBar_IOFlagDetails);
            this.panel2.Controls.Add(this.PageView_Ports);
            this.splitContainer1.SplitPanels.Add(this.panel1);
            this.splitContainer1.SplitPanels.Add(this.panel2);
            this.Controls.Add(this.splitContainer1);
            this.Name = "IoFlagPanel";
            this.Size = new System.Drawing.Size(300, 400);
            this.ResumeLayout(false);
        }
    }
}
