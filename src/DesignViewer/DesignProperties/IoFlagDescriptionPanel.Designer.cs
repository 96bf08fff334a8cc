using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    partial class IoFlagDescriptionPanel
    {
        /// <summary>Labels and read-only boxes; DoLayout places them.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Label_Name = new RadLabel { Name = "Label_Name", Text = "Name:" };
            this.Label_Context = new RadLabel { Name = "Label_Context", Text = "Context:" };
            this.Label_Type = new RadLabel { Name = "Label_Type", Text = "Type:" };
            this.Label_Description = new RadLabel { Name = "Label_Description", Text = "Description:" };
            this.TextBox_Name = new RadTextBoxControl { Name = "TextBox_Name", ReadOnly = true };
            this.TextBox_Context = new RadTextBoxControl { Name = "TextBox_Context", ReadOnly = true };
            this.TextBox_Type = new RadTextBoxControl { Name = "TextBox_Type", ReadOnly = true };
            this.TextBox_Description = new RadTextBoxControl { Name = "TextBox_Description", ReadOnly = true, Multiline = true, ScrollBars = System.Windows.Forms.ScrollBars.Vertical };
            this.EDVTheme = new DesignViewer.Themes.EDVTheme { ThemeName = "EDVTheme" };
            this.SuspendLayout();
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.Label_Name, this.TextBox_Name, this.Label_Context, this.TextBox_Context,
                this.Label_Type, this.TextBox_Type, this.Label_Description, this.TextBox_Description });
            this.Name = "IoFlagDescriptionPanel";
            this.Size = new System.Drawing.Size(300, 160);
            this.ResumeLayout(false);
        }
    }
}
