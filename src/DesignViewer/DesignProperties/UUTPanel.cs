/*
 * Shows a design's unit-under-test details, publish date, full and in-scope failure rates and
 * scope name in labelled read-only fields, and positions those fields itself with DPI-scaled
 * spacing. SetDesign fills the fields from a ProjectData and a WorkbenchSession, and ClearData
 * empties them when either is missing. Layout goes through a custom layout engine that does
 * nothing until OnLoad has set isLoaded, then calls DoLayout. DoLayout right-aligns the labels to
 * the widest one, places the text boxes after them, and stacks the rows vertically. The
 * Description box stretches to fill the remaining height.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using EVRALIX;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Utility;
using EVRALIX.Workbench.Session;
using EVRALIX.Xml;
using DesignViewer.Themes;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    /// <summary>
    /// displays the unit under test information of a design,
    /// along with its failure rates and the current scope
    /// </summary>
    public partial class UUTPanel : UserControl
    {
        /// <summary>
        /// property of the design that we are currently addressing.
        /// </summary>
        public ProjectData Design { get; private set; }

        /// <summary>
        /// Gets the session
        /// </summary>
        private WorkbenchSession Session { get; set; }

        /// <summary>
        /// set the design that we are going to be seeing and doing things for
        /// </summary>
        public void SetDesign(WorkbenchSession session, ProjectData design)
        {
            double inScope;
            double fr;
            double ratio;
            // Both values are stored before the null check, so a null argument leaves the matching
            // property null and the fields cleared.
            Session = session;
            Design = design;
            if (Design == null || Session == null)
            {
                ClearData();
                return;
            }

            if (Design.Version != null)
            {
                // A date equal to DateTime.MinValue counts as unpublished and shows "N/A", the
                // same as a missing Version.
                TextBox_PublishedOn.Text = Design.Version.Date == DateTime.MinValue
                    ? "N/A"
                    : "Published At: " + Design.Version.Date;
            }
            else
                TextBox_PublishedOn.Text = "N/A";

            if (Design.UUT != null)
            {
                TextBox_UUTName.Text = Design.UUT.Name;
                TextBox_Description.Text = Design.UUT.Description;
            }
            else
            {
                TextBox_UUTName.Text = "N/A";
                TextBox_Description.Text = String.Empty;
            }

            //
            // Full failure rate
            //
            fr = Design.AggregateFailRate_Full != 0
                ? Design.AggregateFailRate_Full
                : Design.AggregateFailRate;
            // When AggregateFailRate_Full is exactly 0, the plain AggregateFailRate is shown
            // instead. For example, full 0 and aggregate 2.5E-05 display "Failure Rate Full:
            // 2.5E-05".
            TextBox_FailureRateFull.Text = "Failure Rate Full: " + fr;

            //
            //  In-scope failure rate
            //
            inScope = Session.AggregateFailrate_InScope;
            // The in-scope rate is shown with its share of the full rate chosen above. For
            // example, in-scope 1E-05 against full 4E-05 displays "(0.25)".
            ratio = inScope / fr;
            TextBox_FailureRateInScope.Text = "Failure Rate In Scope: " + inScope + " (" + ratio + ")";
            TextBox_Scope.Text = Session.ScopeName;
        }

        /// <summary>
        /// sets/gets the font size of the panel and its child controls
        /// </summary>
        [DefaultValue(8.25f)]
        [Description("The font size used for scaling the font and title bar text.")]
        public float FontSize
        {
            get
            {
                return this.Font.Size;
            }
            set
            {
                // Keeps the current family and style and changes only the size. Children pick up
                // the new font below, and PerformLayout then repositions everything, because label
                // widths drive DoLayout.
                this.Font = new System.Drawing.Font(this.Font.FontFamily, value, this.Font.Style);
                // Only Label, TextBox and FailRateTable children are updated; every other control
                // type is skipped.
                for (int controlIndex = this.Controls.Count - 1; controlIndex >= 0; --controlIndex)
                {
                    // Set label and text box fonts
                    if (this.Controls[controlIndex] is System.Windows.Forms.Label
                        || this.Controls[controlIndex] is System.Windows.Forms.TextBox)
                    {
                        this.Controls[controlIndex].Font = this.Font;
                    }
                    else if (this.Controls[controlIndex] is FailRateTable)
                        ((FailRateTable)this.Controls[controlIndex]).FontSize = value;
                    else
                        continue;
                }
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Resets the font
        /// </summary>
        private void ResetFontSize()
        {
            // 8.25 matches the DefaultValue on FontSize. By the WinForms Reset<Property> naming
            // convention, the designer can call this method to restore the default.
            this.FontSize = 8.25f;
        }

        /// <summary>
        /// constructor for the panel
        /// </summary>
        public UUTPanel()
        {
            Telerik.WinControls.UI.RadLabel[] labels;
            InitializeComponent();

            // Double buffering cuts flicker while the many child bounds change during layout.
            DoubleBuffered = true;

            BackColor = DefaultColors.ControlBackground;
            labels = new[]
            {
                Label_PublishedOn,
                Label_UUTName,
                Label_Full,
                Label_InScope,
                Label_ScopeName,
                Label_Description
            };
            TextBox_Description.BackColor =
                TextBox_Scope.BackColor =
                    TextBox_UUTName.BackColor =
                        TextBox_PublishedOn.BackColor =
                            TextBox_FailureRateInScope.BackColor =
                                TextBox_FailureRateFull.BackColor =
                                    TextBox_Description.BackColor = DefaultColors.ControlBackground;
            labels[0].BackColor =
                labels[1].BackColor =
                    labels[2].BackColor =
                        labels[3].BackColor =
                            labels[4].BackColor =
                                labels[5].BackColor = DefaultColors.ControlBackground;
            // Starts with every field empty until SetDesign supplies a design.
            ClearData();
        }


        private void ClearData()
        {
            // Only the six text boxes are emptied; the labels keep their fixed captions.
            TextBox_PublishedOn.Text = TextBox_Scope.Text = TextBox_Description.Text = TextBox_UUTName.Text = "";
            TextBox_FailureRateFull.Text = "";
            TextBox_FailureRateInScope.Text = "";
        }

#region Layout

        /// <summary>
        /// Handles the load event of the control by setting the isLoaded flag.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Until this flag is set, CustomLayoutEngine ignores layout requests. Layout therefore
            // waits until the child controls exist and the control has loaded.
            isLoaded = true;
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        private class CustomLayoutEngine : System.Windows.Forms.Layout.LayoutEngine
        {
            /// <summary>
            /// Lays out the children of the panel.
            /// </summary>
            /// <param name="container">the panel</param>
            /// <param name="layoutEventArgs">the layout arguments</param>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                // Returning false tells the parent container that it does not need to lay itself
                // out again because of this control.
                UUTPanel panel = container as UUTPanel;
                // The Label_PublishedOn null test covers layout requests that arrive before
                // InitializeComponent has assigned the child fields.
                if (panel == null
                    || !panel.isLoaded
                    || panel.Label_PublishedOn == null)
                {
                    return false;
                }

                // Layout the children of the panel
                panel.DoLayout();
                return false;
            }
        }

        /// <summary>
        /// Gets the layout engine for the control.
        /// </summary>
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                // Created lazily on first access and reused, so one engine serves each panel for
                // its lifetime.
                if (layoutEngine == null)
                {
                    layoutEngine = new CustomLayoutEngine();
                }
                return layoutEngine;
            }
        }

        /// <summary>
        /// Gets the preferred height
        /// </summary>
        public int PreferedHeight
        {
            get
            {
                Point pos;
                float fontSizeScale;
                int preferedFontSize;
                float dpiScaleY;
                // DPI is measured at the panel's centre on screen, so the result follows the
                // monitor the panel is on.
                pos = this.PointToScreen(new Point(this.Width / 2, this.Height / 2));
                DpiScreenInformation.CalculateDpi(pos, DpiType.View, out fontSizeScale, out dpiScaleY);
                // Leaves room for one line of the Description box below its top edge, scaled by
                // DPI. For example, dpiScaleY 1.25 gives 19 × 1.25 = 23.75, rounded to 24 pixels.
                preferedFontSize = (int) System.Math.Round(19 * dpiScaleY);
                return this.TextBox_Description.Top + preferedFontSize;
            }
        }

        /// <summary>
        /// Performs layout of the children controls.
        /// </summary>
        private void DoLayout()
        {
            int pos;
            int h_control;
            int x_offset;
            int y_offset;
            float factorY;
            float factorX;
            // Supplies the X/Y scale factors and the x_offset/y_offset spacing that every gap
            // below is built from.
            DpiWindowInfo.CalculateDpiScale(this, out factorX, out factorY, 6, out x_offset, out y_offset);

            //
            // calculate the max width of the text of all of the labels
            //
            var sizes = new[]
            {
                this.Label_PublishedOn.Width,
                this.Label_UUTName.Width,
                this.Label_Full.Width + x_offset,
                this.Label_InScope.Width + x_offset,
                this.Label_ScopeName.Width,
                this.Label_Description.Width
            };
            // Label_Full and Label_InScope are measured with an extra x_offset and placed x_offset
            // further left. For example, widths 80, 60, 70, 90, 50 and 75 with x_offset 6 give
            // sizes 80, 60, 76, 96, 50 and 75, so x_label_width = 102. Label_InScope then goes at
            // 102 − 90 − 6 = 6.
            var x_label_width = sizes.Max() + x_offset;

            //
            // right-align the labels
            //
            pos = x_label_width - this.Label_PublishedOn.Width;
            // Each assignment is guarded so unchanged bounds are not set again. Without the guard,
            // every pass would change child bounds and could start further layout passes.
            if (this.Label_PublishedOn.Left != pos)
                this.Label_PublishedOn.Left = pos;
            pos = x_label_width - this.Label_UUTName.Width;
            if (this.Label_UUTName.Left != pos)
                this.Label_UUTName.Left = pos;
            pos = x_label_width - this.Label_Full.Width - x_offset;
            if (this.Label_Full.Left != pos)
                this.Label_Full.Left = pos;
            pos = x_label_width - this.Label_InScope.Width - x_offset;
            if (this.Label_InScope.Left != pos)
                this.Label_InScope.Left = pos;
            pos = x_label_width - this.Label_ScopeName.Width;
            if (this.Label_ScopeName.Left != pos)
                this.Label_ScopeName.Left = pos;
            pos = x_label_width - this.Label_Description.Width;
            if (this.Label_Description.Left != pos)
                this.Label_Description.Left = pos;

            //
            // set x coordinates of the text boxes
            // 
            pos = x_label_width + x_offset;
            // Only TextBox_PublishedOn is compared, and all four outer text boxes move together.
            // This keeps them in one column, one x_offset to the right of the labels.
            if (this.TextBox_PublishedOn.Left != pos)
            {
                this.TextBox_PublishedOn.Left =
                    this.TextBox_UUTName.Left =
                        this.TextBox_Scope.Left =
                            this.TextBox_Description.Left = pos;
            }

            //
            // Set failure rate group box interior coordinates
            //
            pos = x_label_width;
            // The two failure-rate text boxes start at x_label_width, x_offset to the left of the
            // outer text boxes.
            if (this.TextBox_FailureRateFull.Left != pos)
            {
                this.TextBox_FailureRateFull.Left = this.TextBox_FailureRateInScope.Left = pos;
            }

            //
            // set the widths of related textboxes
            //
            h_control = this.ClientSize.Width -
                        this.TextBox_Description.Left -
                        (int) System.Math.Round(8 * factorX);
            // All four outer text boxes share one width that runs to 8 scaled pixels short of the
            // client's right edge.
            if (this.TextBox_PublishedOn.Width != h_control)
                this.TextBox_PublishedOn.Width = h_control;
            if (this.TextBox_UUTName.Width != h_control)
                this.TextBox_UUTName.Width = h_control;
            if (this.TextBox_Scope.Width != h_control)
                this.TextBox_Scope.Width = h_control;
            if (this.TextBox_Description.Width != h_control)
                this.TextBox_Description.Width = h_control;

            //
            // set width of the failure rate group box based the width of the control
            //
            h_control = this.ClientSize.Width - x_offset - (int) System.Math.Round(8 * factorX);
            // The group box is sized from the client width, and its text boxes are then sized from
            // the group box's width.
            if (this.GroupBox_FailureRate.Width != h_control)
                this.GroupBox_FailureRate.Width = h_control;

            //
            // set widths of the failure rate text boxes
            //
            h_control = this.GroupBox_FailureRate.Size.Width -
                        this.TextBox_FailureRateFull.Left -
                        (int) System.Math.Round(8 * factorX);
            if (this.TextBox_FailureRateFull.Width != h_control)
                this.TextBox_FailureRateFull.Width = h_control;
            if (this.TextBox_FailureRateInScope.Width != h_control)
                this.TextBox_FailureRateInScope.Width = h_control;

            //
            // Set Y coordinates.
            //
            pos = y_offset;
            // Each label and its text box share a Top, but only the label's Top is tested before
            // both are moved.
            if (this.Label_PublishedOn.Top != pos)
                this.Label_PublishedOn.Top = this.TextBox_PublishedOn.Top = pos;
            pos = this.Label_PublishedOn.Bottom;
            if (this.Label_UUTName.Top != pos)
                this.Label_UUTName.Top = this.TextBox_UUTName.Top = pos;
            pos = this.Label_UUTName.Bottom;
            if (this.GroupBox_FailureRate.Top != pos)
                this.GroupBox_FailureRate.Top = pos;
            // Label_Full's Top is taken from the group box header height rather than from the rows
            // above, which places the first failure-rate row just below the header.
            pos = this.GroupBox_FailureRate.GroupBoxElement.Header.Size.Height;
            if (this.Label_Full.Top != pos)
                this.Label_Full.Top = this.TextBox_FailureRateFull.Top = pos;
            pos = this.Label_Full.Bottom;
            if (this.Label_InScope.Top != pos)
                this.Label_InScope.Top = this.TextBox_FailureRateInScope.Top = pos;

            // The group box height is the lower of the In Scope label and text box bottoms plus
            // y_offset, so neither is clipped.
            var groupBox_Height = (Label_InScope.Bottom > TextBox_FailureRateInScope.Bottom
                                      ? Label_InScope.Bottom
                                      : TextBox_FailureRateInScope.Bottom)
                                  + y_offset;
            if (this.GroupBox_FailureRate.Height != groupBox_Height)
                this.GroupBox_FailureRate.Height = groupBox_Height;

            pos = this.GroupBox_FailureRate.Bottom + y_offset;
            if (this.Label_ScopeName.Top != pos)
                this.Label_ScopeName.Top = this.TextBox_Scope.Top = pos;
            pos = this.Label_ScopeName.Bottom;
            if (this.Label_Description.Top != pos)
                this.Label_Description.Top = this.TextBox_Description.Top = pos;

            // The Description box takes whatever height is left, but never less than 19 scaled
            // pixels. For example, factorY 1.5 gives Math.Round(28.5) = 28, because Math.Round
            // rounds halves to even.
            h_control = this.ClientSize.Height - Label_Description.Top - y_offset;
            if (h_control < (int) System.Math.Round(19 * factorY))
                h_control = (int) System.Math.Round(19 * factorY);

            if (this.TextBox_Description.Height != h_control)
                this.TextBox_Description.Height = h_control;
        }
#endregion

        /// <summary>
        /// Dispose of the control
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; base.Dispose handles the
            // child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Custom layout engine of the control.
        /// </summary>
        private System.Windows.Forms.Layout.LayoutEngine layoutEngine;

        private IContainer components;

        /// <summary>
        /// set once the control has loaded
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Child controls whose text SetDesign and ClearData set and whose bounds DoLayout sets.
        /// </summary>
        private RadTextBoxControl TextBox_UUTName;
        private RadLabel Label_UUTName;
        private RadLabel Label_Full;
        private RadLabel Label_Description;
        private RadTextBoxControl TextBox_Scope;
        private RadLabel Label_ScopeName;
        private RadTextBoxControl TextBox_Description;
        private RadLabel Label_InScope;
        private RadTextBoxControl TextBox_FailureRateInScope;
        private RadTextBoxControl TextBox_FailureRateFull;
        private RadGroupBox GroupBox_FailureRate;
        private EDVTheme EDVTheme;
        private RadLabel Label_PublishedOn;
        private RadTextBoxControl TextBox_PublishedOn;
    }
}
