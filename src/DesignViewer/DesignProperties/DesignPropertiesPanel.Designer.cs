using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    partial class DesignPropertiesPanel
    {
        /// <summary>
        /// Stacked splits: the UUT and assembly sections (each a title with an expander button over
        /// its panel) above the tests section.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new RadSplitContainer { Name = "splitContainer1", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.splitPanel1 = new SplitPanel { Name = "splitPanel1" };
            this.splitPanel2 = new SplitPanel { Name = "splitPanel2" };
            this.splitContainer2 = new RadSplitContainer { Name = "splitContainer2", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.splitPanel3 = new SplitPanel { Name = "splitPanel3" };
            this.splitPanel4 = new SplitPanel { Name = "splitPanel4" };
            this.Label_UUT = new RadLabel { Name = "Label_UUT", Text = "UUT", Dock = DockStyle.Top, AutoSize = false, Height = 24 };
            this.Label_Assembly = new RadLabel { Name = "Label_Assembly", Text = "Assembly Details", Dock = DockStyle.Top, AutoSize = false, Height = 24 };
            this.Label_Tests = new RadLabel { Name = "Label_Tests", Text = "Tests", Dock = DockStyle.Top, AutoSize = false, Height = 24 };
            this.Button_UUTExpander = new RadButton { Name = "Button_UUTExpander", Dock = DockStyle.Right, Width = 24 };
            this.Button_AssemblyExpander = new RadButton { Name = "Button_AssemblyExpander", Dock = DockStyle.Right, Width = 24 };
            this.uutPanel1 = new UUTPanel { Name = "uutPanel1", Dock = DockStyle.Fill };
            this.assemblyDetailsPanel1 = new AssemblyDetailsPanel { Name = "assemblyDetailsPanel1", Dock = DockStyle.Fill };
            this.testDetailsPanel1 = new TestDetailsPanel { Name = "testDetailsPanel1", Dock = DockStyle.Fill };
            this.EDVTheme = new Themes.EDVTheme { ThemeName = "EDVTheme" };
            this.SuspendLayout();
            this.Label_UUT.Controls.Add(this.Button_UUTExpander);
            this.Label_Assembly.Controls.Add(this.Button_AssemblyExpander);
            this.Button_UUTExpander.Click += new System.EventHandler(this.TitleBar_UUT_ButtonClick);
            this.Button_AssemblyExpander.Click += new System.EventHandler(this.TitleBar_AssemblyDetails_ButtonClick);
            this.splitPanel3.Controls.Add(this.uutPanel1);
            this.splitPanel3.Controls.Add(this.Label_UUT);
            this.splitPanel4.Controls.Add(this.assemblyDetailsPanel1);
            this.splitPanel4.Controls.Add(this.Label_Assembly);
            this.splitContainer2.SplitPanels.Add(this.splitPanel3);
            this.splitContainer2.SplitPanels.Add(this.splitPanel4);
            this.splitPanel1.Controls.Add(this.splitContainer2);
            this.splitPanel2.Controls.Add(this.testDetailsPanel1);
            this.splitPanel2.Controls.Add(this.Label_Tests);
            this.splitContainer1.SplitPanels.Add(this.splitPanel1);
            this.splitContainer1.SplitPanels.Add(this.splitPanel2);
            this.Controls.Add(this.splitContainer1);
            this.Name = "DesignPropertiesPanel";
            this.Size = new System.Drawing.Size(300, 600);
            this.Load += new System.EventHandler(this.DesignPropertiesPanel_Load);
            this.ResumeLayout(false);
        }
    }
}
