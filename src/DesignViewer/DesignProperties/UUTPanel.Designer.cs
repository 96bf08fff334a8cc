using DesignViewer.Themes;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    partial class UUTPanel
    {
        /// <summary>Labels and read-only boxes, the failure rates in a group box; DoLayout places them.</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Label_PublishedOn = new RadLabel { Name = "Label_PublishedOn", Text = "Published On:" };
            this.Label_UUTName = new RadLabel { Name = "Label_UUTName", Text = "UUT Name:" };
            this.Label_Full = new RadLabel { Name = "Label_Full", Text = "Full:" };
            this.Label_InScope = new RadLabel { Name = "Label_InScope", Text = "In Scope:" };
            this.Label_ScopeName = new RadLabel { Name = "Label_ScopeName", Text = "Scope:" };
            this.Label_Description = new RadLabel { Name = "Label_Description", Text = "Description:" };
            this.TextBox_PublishedOn = new RadTextBoxControl { Name = "TextBox_PublishedOn", ReadOnly = true };
            this.TextBox_UUTName = new RadTextBoxControl { Name = "TextBox_UUTName", ReadOnly = true };
            this.TextBox_FailureRateFull = new RadTextBoxControl { Name = "TextBox_FailureRateFull", ReadOnly = true };
            this.TextBox_FailureRateInScope = new RadTextBoxControl { Name = "TextBox_FailureRateInScope", ReadOnly = true };
            this.TextBox_Scope = new RadTextBoxControl { Name = "TextBox_Scope", ReadOnly = true };
            this.TextBox_Description = new RadTextBoxControl { Name = "TextBox_Description", ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Vertical };
            this.GroupBox_FailureRate = new RadGroupBox { Name = "GroupBox_FailureRate", HeaderText = "Failure Rate" };
            this.EDVTheme = new EDVTheme { ThemeName = "EDVTheme" };
            this.SuspendLayout();
            this.GroupBox_FailureRate.Controls.AddRange(new Control[] {
                this.Label_Full, this.TextBox_FailureRateFull, this.Label_InScope, this.TextBox_FailureRateInScope });
            this.Controls.AddRange(new Control[] {
                this.Label_PublishedOn, this.TextBox_PublishedOn, this.Label_UUTName, this.TextBox_UUTName, this.GroupBox_FailureRate,
                this.Label_ScopeName, this.TextBox_Scope, this.Label_Description, this.TextBox_Description });
            this.Name = "UUTPanel";
            this.Size = new System.Drawing.Size(300, 240);
            this.ResumeLayout(false);
        }
    }
}
