using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    partial class NetPanel
    {
        /// <summary>A title over two pages: the net's ports (port, port type, object, object type) and its tests.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TitleBar_NetDetails = new RadLabel { Name = "TitleBar_NetDetails", Text = "Net Details", Dock = System.Windows.Forms.DockStyle.Top };
            this.TabControl_NetDetails = new RadPageView { Name = "TabControl_NetDetails", Dock = System.Windows.Forms.DockStyle.Fill };
            this.NetPortsTab = new RadPageViewPage { Name = "NetPortsTab", Text = "Ports" };
            this.NetTestsTab = new RadPageViewPage { Name = "NetTestsTab", Text = "Tests" };
            this.Grid_Ports = new RadGridView { Name = "Grid_Ports", Dock = System.Windows.Forms.DockStyle.Fill, AllowAddNewRow = false, AllowEditRow = false, ShowRowHeaderColumn = false };
            this.testDetailsPanel1 = new TestDetailsPanel { Name = "testDetailsPanel1", Dock = System.Windows.Forms.DockStyle.Fill };
            this.EDVTheme = new DesignViewer.Themes.EDVTheme { ThemeName = "EDVTheme" };
            this.SuspendLayout();
            this.Grid_Ports.Columns.AddRange(
                new GridViewTextBoxColumn("Port", "Port"),
                new GridViewTextBoxColumn("PortType", "Port Type"),
                new GridViewTextBoxColumn("Object", "Object"),
                new GridViewTextBoxColumn("ObjectType", "Object Type"));
            this.NetPortsTab.Controls.Add(this.Grid_Ports);
            this.NetTestsTab.Controls.Add(this.testDetailsPanel1);
            this.TabControl_NetDetails.Pages.Add(this.NetPortsTab);
            this.TabControl_NetDetails.Pages.Add(this.NetTestsTab);
            this.Controls.Add(this.TabControl_NetDetails);
            this.Controls.Add(this.TitleBar_NetDetails);
            this.Name = "NetPanel";
            this.Size = new System.Drawing.Size(300, 400);
            this.ResumeLayout(false);
        }
    }
}
