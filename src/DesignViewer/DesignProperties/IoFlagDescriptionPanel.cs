/*
 * Displays the name, type, optional context and description of one IoObject as rows of labels and
 * text boxes. Setting IoObject fills the boxes and calls PerformLayout. The overridden
 * LayoutEngine sends every layout pass to DoLayout, but only after OnLoad has set isLoaded, so
 * passes during construction do nothing. DoLayout right-aligns the labels on a shared column, puts
 * the boxes beside it, stacks the rows and lets the description box take the remaining height.
 * IoFlagPanel reads PreferedHeight in its OnLoad to size its upper splitter panel.
 */
using DesignViewer.Themes;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Events;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    public partial class IoFlagDescriptionPanel : UserControl
    {
        private IoObject ioobject;
        /// <summary>
        /// Gate for CustomLayoutEngine: false until OnLoad, so layout requests before then are
        /// ignored.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Created lazily by the LayoutEngine getter.
        /// </summary>
        private LayoutEngine layoutEngine;
        private System.ComponentModel.IContainer components;
        private RadLabel Label_Name;
        private RadLabel Label_Context;
        private RadLabel Label_Type;
        private RadLabel Label_Description;
        private RadTextBoxControl TextBox_Name;
        private RadTextBoxControl TextBox_Context;
        private RadTextBoxControl TextBox_Type;
        private RadTextBoxControl TextBox_Description;
        private DesignViewer.Themes.EDVTheme EDVTheme;
        // Layout measures in pixels at 96 DPI, scaled by the DPI factor where they are used.
        private const float ANCHOREDPANELTRANSLATABLEBUFFER = 6f;
        /// <summary>
        /// Padding added below the description box top by PreferedHeight.
        /// </summary>
        private const float PREFERREDTEXTBOXPADDINGLINESPACING = 20f;
        /// <summary>
        /// Lower bound for the description box height in DoLayout, so a short panel still shows
        /// some description.
        /// </summary>
        private const float MINIMUMPANELLINES = 40f;

        /// <summary>
        /// Hidden from the designer's property grid; the value is only set from code.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public EVRALIX.Project.Design.IoObject IoObject
        {
            // Setter actually intialises property to object container properties i.e cont;txt.
            get { return ioobject; }
            set
            {
                ioobject = value;
                if (value != null)
                {
                    TextBox_Name.Text = IoObject.Name.Replace('\n', '\r');
                    TextBox_Type.Text = IoObject.FlagType.GetStringValue();
                    // When context is not allowed, the old context text is left in place but
                    // hidden, and DoLayout closes the gap the row leaves.
                    if (ObjectPropertyFlagDescriptionPanel.AllowContext(IoObject.ObjectType))
                    {
                        Label_Context.Visible = TextBox_Context.Visible = true;
                        TextBox_Context.Text = IoObject.Context;
                    }
                    else
                    {
                        Label_Context.Visible = TextBox_Context.Visible = false;
                    }

                    TextBox_Description.Text = IoObject.Description.Replace("\r", "\r\n").Replace("\n", "\r\n");                
                }
                else
                {
                    // The null case clears the text but leaves the context row's visibility as it
                    // was.
                    TextBox_Name.Text = string.Empty;
                    TextBox_Type.Text = string.Empty;
                    TextBox_Context.Text = string.Empty;
                    TextBox_Description.Text = string.Empty;
                }

                // Has an effect only after load, because CustomLayoutEngine skips DoLayout until
                // isLoaded is true.
                PerformLayout();
            }

        }

        // Added because simply using TextBox_Description.Preferredsize.Height in PreferedHeight happenned too early
        public int PreferedHeight
        {
            get
            {
                // Might not always be correct since Graphics is self proclaimed unreliable for measurement
                // http://msdn.microsoft.com/en-us/library/system.drawing.graphics.measurestring(v=vs.110).aspx 
                float dpiX, dpiY;
                EVRALIX.Utility.GraphicsUtilities.GetGraphicsDPI(PointToScreen(new System.Drawing.Point(Width/2, Height/2)), EVRALIX.Utility.DpiType.Screen, out dpiX, out dpiY);
                // Example: at a DPI factor of 1.0 the padding is 20 px, so a description box with
                // Top 70 gives 90. The description box's own height is not included.
                int paddingHeight = (int)(PREFERREDTEXTBOXPADDINGLINESPACING * dpiY);
                return (TextBox_Description.Top + paddingHeight);
            }
        }

        #region Constructor

        /// <summary>
        /// Initialized and hook events publication.
        /// </summary>
        public IoFlagDescriptionPanel()
        {
            InitializeComponent();

            // Goes through the setter to clear all boxes; the PerformLayout it calls is a no-op
            // here because isLoaded is still false.
            IoObject = null;
            Label_Context.Visible = TextBox_Context.Visible = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after base.OnLoad, so Load event handlers still run with layout disabled.
            isLoaded = true;
        }

        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (layoutEngine == null)
                {
                    // Using User control caused UI to randomly fail
                    // Added this piece of code after. Have used for other UI Elements sometimes.
                    layoutEngine = new CustomLayoutEngine();
                }
                return layoutEngine;
            }
        }

        private class CustomLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                IoFlagDescriptionPanel parent = container as IoFlagDescriptionPanel;
                // The Label_Name check covers layout passes raised inside InitializeComponent
                // before the controls exist.
                if (parent != null && parent.isLoaded == true && parent.Label_Name != null)
                {
                    parent.DoLayout();
                }

                // Returning true tells WinForms that the parent of the container should lay itself
                // out again.
                return true;
            }

        }
        #endregion

        #region Updating Sizes On Translation

        private void DoLayout()
        {
            int fudge;
            int verticalFudge;
            float dpiX, dpiY;

            EVRALIX.Utility.GraphicsUtilities.GetGraphicsDPI(new System.Drawing.Point(Width / 2, Height / 2), EVRALIX.Utility.DpiType.Screen, out dpiX, out dpiY);

            // Example: at a DPI factor of 1.5 the 6 px buffer becomes 9 px.
            fudge = (int)(ANCHOREDPANELTRANSLATABLEBUFFER * dpiX);
            verticalFudge = (int)(ANCHOREDPANELTRANSLATABLEBUFFER * dpiY);

            int[] labelWidths =
            {
                Label_Name.Width,
                Label_Context.Width,
                Label_Type.Width,
                Label_Description.Width
            };

            // Right edge of the label column. Example: label widths 40, 55, 35 and 80 with fudge 6
            // give 86, so Label_Name goes to X 46. The hidden context label still counts toward
            // the widest label.
            int labelX = labelWidths.Max() + fudge;

            // Each write is guarded so a pass that finds a control already in place changes
            // nothing.
            if (Label_Name.Location.X != (labelX - Label_Name.Width))
            {
                Label_Name.Location = new Point(labelX - Label_Name.Width, Label_Name.Location.Y);
            }

            if (Label_Context.Location.X != (labelX - Label_Context.Width))
            {
                Label_Context.Location = new Point(labelX - Label_Context.Width, Label_Context.Location.Y);
            }

            if (Label_Type.Location.X != (labelX - Label_Type.Width))
            {
                Label_Type.Location = new Point(labelX - Label_Type.Width, Label_Type.Location.Y);
            }

            if (Label_Description.Location.X != (labelX - Label_Description.Width))
            {
                Label_Description.Location = new Point(labelX - Label_Description.Width, Label_Description.Location.Y);
            }

            // Example: labelX 86 plus fudge 6 puts the boxes at X 92.
            int textBoxX = labelX + fudge;

            // Only TextBox_Name is checked; the four boxes are assumed to share one X and are
            // moved together.
            if (TextBox_Name.Location.X != textBoxX)
            {
                TextBox_Name.Location = new Point(textBoxX, TextBox_Name.Location.Y);
                TextBox_Context.Location = new Point(textBoxX, TextBox_Context.Location.Y);
                TextBox_Type.Location = new Point(textBoxX, TextBox_Type.Location.Y);
                TextBox_Description.Location = new Point(textBoxX, TextBox_Description.Location.Y);
            }

            // Example: a 300 px wide panel with boxes at 92 and fudge 6 gives width 202.
            var textBoxWidth = Size.Width - TextBox_Name.Location.X - fudge;
            if (TextBox_Name.Width != textBoxWidth)
            {
                TextBox_Name.Width = TextBox_Context.Width = TextBox_Type.Width = TextBox_Description.Width = textBoxWidth;
            }

            int locationY = verticalFudge;
            if (TextBox_Name.Top != locationY)
            {
                Label_Name.Top = TextBox_Name.Top = locationY;
            }

            // The context row is placed under Name even when hidden; it just isn't shown.
            locationY = TextBox_Name.Bottom;
            if (TextBox_Context.Top != locationY)
            {
                Label_Context.Top = TextBox_Context.Top = locationY;
            }

            // With context hidden, Type goes directly under Name so no empty row shows.
            locationY = Label_Context.Visible ? TextBox_Context.Bottom : TextBox_Name.Bottom;
            if (TextBox_Type.Top != locationY)
            {
                Label_Type.Top = TextBox_Type.Top = locationY;
            }

            locationY = TextBox_Type.Bottom;
            if (Label_Description.Top != locationY)
            {
                Label_Description.Top = TextBox_Description.Top = locationY;
            }

            // The description box fills down to one buffer above the panel bottom. Example: at
            // factor 1.0, height 150, top 90 and buffer 6 give 54. A 120 px panel gives 24, which
            // is raised to the 40 minimum, so the box then extends past the bottom.
            var height = Size.Height - Label_Description.Top - verticalFudge;
            if (height < (int)(MINIMUMPANELLINES * dpiY))
            {
                height = (int)(MINIMUMPANELLINES * dpiY);
            }
            if (TextBox_Description.Size.Height != height)
            {
                TextBox_Description.Size = new Size(TextBox_Description.Size.Width, height);
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created resources and is disposed only on an explicit
            // Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

    }
}
