namespace DesignViewer.DesignProperties
{
    partial class AssemblyDetailsPanel
    {
        /// <summary>Labels and read-only boxes; DoLayout places them.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Label_DesignTitle = new Telerik.WinControls.UI.RadLabel { Name = "Label_DesignTitle", Text = "Title:" };
            this.Label_Status = new Telerik.WinControls.UI.RadLabel { Name = "Label_Status", Text = "Status:" };
            this.Label_Revision = new Telerik.WinControls.UI.RadLabel { Name = "Label_Revision", Text = "Revision:" };
            this.Label_Contact = new Telerik.WinControls.UI.RadLabel { Name = "Label_Contact", Text = "Contact:" };
            this.Label_Description = new Telerik.WinControls.UI.RadLabel { Name = "Label_Description", Text = "Description:" };
            this.TextBox_DesignTitle = new Telerik.WinControls.UI.RadTextBoxControl { Name = "TextBox_DesignTitle", ReadOnly = true };
            this.TextBox_Status = new Telerik.WinControls.UI.RadTextBoxControl { Name = "TextBox_Status", ReadOnly = true };
            this.TextBox_Revision = new Telerik.WinControls.UI.RadTextBoxControl { Name = "TextBox_Revision", ReadOnly = true };
            this.TextBox_Contact = new Telerik.WinControls.UI.RadTextBoxControl { Name = "TextBox_Contact", ReadOnly = true };
            this.TextBox_Description = new Telerik.WinControls.UI.RadTextBoxControl { Name = "TextBox_Description", ReadOnly = true, Multiline = true, ScrollBars = System.Windows.Forms.ScrollBars.Vertical };
            this.EDVTheme = new DesignViewer.Themes.EDVTheme { ThemeName = "EDVTheme" };
            this.SuspendLayout();
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.Label_DesignTitle, this.TextBox_DesignTitle, this.Label_Status, this.TextBox_Status, this.Label_Revision,
                this.TextBox_Revision, this.Label_Contact, this.TextBox_Contact, this.Label_Description, this.TextBox_Description });
            this.Name = "AssemblyDetailsPanel";
            this.Size = new System.Drawing.Size(300, 200);
            this.ResumeLayout(false);
        }
    }
}
