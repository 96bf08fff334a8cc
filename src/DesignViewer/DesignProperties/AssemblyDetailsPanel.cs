/*
 * Shows the title, status, revision, contact and description of a design's comments in five
 * labelled text boxes, and lays them out by hand through a custom layout engine. Setting HierData
 * fills the boxes, or empties them when no comments are present. The layout engine does nothing
 * until OnLoad has set isLoaded. After that, each layout pass runs DoLayout, which right-aligns
 * the labels in one column, stretches the text boxes to the panel's right edge and lets the
 * description box take the remaining height.
 */
namespace DesignViewer.DesignProperties
{
    using EVRALIX.Project;
    using EVRALIX.Project.Design;
    using EVRALIX.Utility;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;
    using Telerik.WinControls.UI;

    public partial class AssemblyDetailsPanel : UserControl
    {
        HierData hierData;
        /// <summary>
        /// Set in OnLoad; until then CustomLayoutEngine skips DoLayout.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// Created on first read of the LayoutEngine property and reused afterwards.
        /// </summary>
        LayoutEngine layoutEngine;
        System.ComponentModel.IContainer components;
        RadLabel Label_DesignTitle;
        RadTextBoxControl TextBox_DesignTitle;
        RadLabel Label_Status;
        RadTextBoxControl TextBox_Status;
        RadTextBoxControl TextBox_Contact;
        RadLabel Label_Revision;
        RadLabel Label_Contact;
        RadLabel Label_Description;
        RadTextBoxControl TextBox_Description;
        RadTextBoxControl TextBox_Revision;
        DesignViewer.Themes.EDVTheme EDVTheme;

        [System.ComponentModel.Browsable(false)]
        public HierData HierData { 
            get { return hierData; }
            // A null HierData, or DesignComments that is null or not a DesignComments, falls
            // through to ClearData, so no stale text from an earlier design remains.
            set
            {
                hierData = value;
                if (hierData?.DesignComments is DesignComments comment) {
                    TextBox_DesignTitle.Text = comment.Title;
                    TextBox_Contact.Text = comment.Contact;
                    TextBox_Status.Text = comment.Status;
                    TextBox_Revision.Text = comment.Revision;
                    TextBox_Description.Text = comment.Description;
                } else
                    ClearData();
            }
        }

        [System.ComponentModel.DefaultValue(8.25f)]
        [System.ComponentModel.Description("The font size used for scaling the font and title bar text.")]
        public float FontSize
        {
            get { return Font.Size; }
            // Keeps the current font's name and style and changes only its size. Only children
            // that are WinForms Label or TextBox instances get the new font, and PerformLayout
            // then reruns the custom layout.
            set
            {
                this.Font = new Font(Font.Name, value, Font.Style);
                foreach (System.Windows.Forms.Control control in this.Controls)
                {
                    if (!(control is Label || control is TextBox))
                        continue;

                    control.Font = Font;
                }
                PerformLayout();
            }
        }
        public int PreferedHeight
        {
            // Returns the top of the description box plus 18 times the vertical value from GetDpi,
            // measured at the panel's screen centre. DoLayout uses the same value as the
            // description box's minimum height.
            get {
                float dpiX = 0, dpiY = 0;
                Point center = PointToScreen(new Point(Width / 2, Height / 2));
                DpiConversion.GetDpi(center, DpiType.Effective, ref dpiX, ref dpiY);
                int multiLinedAdjust = Convert.ToInt32(18 * dpiY);
                return TextBox_Description.Top + multiLinedAdjust;
            }
        }

        /// <summary>
        /// Reset method for FontSize, matching its DefaultValue of 8.25.
        /// </summary>
        void ResetFontSize()
        {
            FontSize = 8.25f;
        }
        public AssemblyDetailsPanel()
        {
            InitializeComponent();
            BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
            AutoScroll = true;
            // Runs after InitializeComponent because it needs the text boxes to exist.
            ClearData();
        }

        void ClearData()
        {
            TextBox_Description.Text = TextBox_Contact.Text = TextBox_Revision.Text = TextBox_Status.Text = TextBox_DesignTitle.Text = string.Empty;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.isLoaded = true;
        }
        /// <summary>
        /// Replaces the default layout so that every layout request goes through
        /// CustomLayoutEngine.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (layoutEngine is null)
                    layoutEngine = new CustomLayoutEngine();
                return layoutEngine;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private class CustomLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                // Skips layout before load, and while the designer fields are still unset during
                // InitializeComponent.
                if (!(container is AssemblyDetailsPanel control) || !control.isLoaded || control.Label_DesignTitle is null)
                    return false;

                control.DoLayout();
                // Returning false tells the parent container that it does not need to lay out
                // again.
                return false;
            }
        }
        void DoLayout()
        {
            float dpiX = 0, dpiY = 0;
            int horizontalSpacing = 0, verticalSpacing = 0;
            // Fills in the DPI values and both spacings used below.
            this.CalculateScaledHeight(ref dpiX, ref dpiY, 10, ref horizontalSpacing, ref verticalSpacing);

            // The label column's right edge sits at the widest label's width plus one horizontal
            // spacing. Example: with a widest label of 80 and a spacing of 6, it sits at 86.
            var maxLblWidth = Math.Max(this.Label_DesignTitle.Width, 
                                        Math.Max(Label_Status.Width,
                                        Math.Max(Label_Revision.Width,
                                        Math.Max(Label_Contact.Width, Label_Description.Width))))+horizontalSpacing;

            // Each label's Left is that edge minus its own width, so the right edges line up.
            // Continuing the example, a 50-wide label is placed at 36 and ends at 86.
            var labelLeft = maxLblWidth - this.Label_DesignTitle.Width;
            if (this.Label_DesignTitle.Left != labelLeft)
                this.Label_DesignTitle.Left = labelLeft;
            labelLeft = maxLblWidth - this.Label_Status.Width;
            if (this.Label_Status.Left != labelLeft)
                this.Label_Status.Left = labelLeft;
            labelLeft = maxLblWidth - this.Label_Revision.Width;
            if (this.Label_Revision.Left != labelLeft)
                this.Label_Revision.Left = labelLeft;
            labelLeft = maxLblWidth - this.Label_Contact.Width;
            if (this.Label_Contact.Left != labelLeft)
                this.Label_Contact.Left = labelLeft;
            labelLeft = maxLblWidth - this.Label_Description.Width;
            if (this.Label_Description.Left != labelLeft)
                this.Label_Description.Left = labelLeft;

            // Text boxes start one spacing past the label column, at 92 in the example. Only the
            // title box is compared, and all five are then assigned together.
            var textBoxLeft = maxLblWidth + horizontalSpacing;
            if (this.TextBox_DesignTitle.Left != textBoxLeft)
                this.TextBox_Description.Left = this.TextBox_Contact.Left = this.TextBox_Revision.Left = this.TextBox_Status.Left = this.TextBox_DesignTitle.Left = textBoxLeft;

            // Stretches the boxes to one spacing short of the panel's right edge. Example: a panel
            // 400 wide gives 400 - 92 - 6 = 302.
            var maxTxtBoxWidth = this.Size.Width - this.TextBox_DesignTitle.Left - horizontalSpacing;
            if (this.TextBox_DesignTitle.Width != maxTxtBoxWidth)
                this.TextBox_Description.Width = this.TextBox_Contact.Width = this.TextBox_Revision.Width = this.TextBox_Status.Width = this.TextBox_DesignTitle.Width = maxTxtBoxWidth;

            // Rows stack downward, each starting at the previous label's bottom. Each text box
            // shares its label's top, and the first row starts at one vertical spacing.
            var top = verticalSpacing;
            if (this.Label_DesignTitle.Top != top)
                this.Label_DesignTitle.Top = this.TextBox_DesignTitle.Top = top;
            top = this.Label_DesignTitle.Bottom;
            if (this.Label_Status.Top != top)
                this.Label_Status.Top = this.TextBox_Status.Top = top;
            top = this.Label_Status.Bottom;
            if (this.Label_Revision.Top != top)
                this.Label_Revision.Top = this.TextBox_Revision.Top = top;
            top = this.Label_Revision.Bottom;
            if (this.Label_Contact.Top != top)
                this.Label_Contact.Top = this.TextBox_Contact.Top = top;
            top = this.Label_Contact.Bottom;
            if (this.Label_Description.Top != top)
                this.Label_Description.Top = this.TextBox_Description.Top = top;

            // The description box takes the height left below its top minus one spacing. The floor
            // of 18 times dpiY keeps it from collapsing when the panel is short, and AutoScroll
            // then allows the overflow to be scrolled.
            var textBoxDesRequireHeight = this.Size.Height - this.Label_Description.Top - verticalSpacing;
            if (textBoxDesRequireHeight < Convert.ToInt32(18 * dpiY))
                textBoxDesRequireHeight = Convert.ToInt32(18 * dpiY);
            if (this.TextBox_Description.Height != textBoxDesRequireHeight)
                this.TextBox_Description.Height = textBoxDesRequireHeight;
        }
    }    
}
