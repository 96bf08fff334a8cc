/*
 * Hosts three stacked sections (a UUT panel, an assembly details panel and a test details panel)
 * in two nested split containers, each section with a title label, and the first two with an
 * expander button. splitContainer1 holds splitPanel1 and splitPanel2 (tests); splitContainer2 sits
 * inside splitPanel1 and holds splitPanel3 (UUT) and splitPanel4 (assembly). SetDesign passes the
 * controller, session and HierData down to the child panels. OnLoad sets the initial geometry and
 * then sets isLoaded, after which the custom layout engine runs DoLayout to scale the title rows
 * for DPI. The expander handlers shrink a section to its label height and later restore the height
 * saved in the shared open-size fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Common;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using EVRALIX.Utility;
using EVRALIX.Workbench.Session;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;

namespace DesignViewer.DesignProperties
{
	public partial class DesignPropertiesPanel : UserControl
	{
		#region Fields
		/// <summary>
		/// Color source for the Workbench styles in the Style setter, refreshed each time one of
		/// those styles is applied.
		/// </summary>
		private ColorDetails colorDetails = ColorDetails.Create();

		private HierData _hierData;
		private DesignViewerController _controller;
		private WorkbenchSession _session;
		private VisualStyle style;

		/// <summary>
		/// Open flags and remembered expanded heights, shared by both expander handlers and the
		/// resize handlers; each handler reads the other section's flag to size the combined area.
		/// </summary>
		private bool uutOpen = true;
		private int uutOpenSize = 5;
		private bool asOpen = true;
		private int asOpenSize = 5;

		/// <summary>
		/// Stays false until OnLoad finishes, so CustomLayoutEngine skips DoLayout while child
		/// geometry is not yet set.
		/// </summary>
		private bool isLoaded = false;
		/// <summary>
		/// Created lazily by the LayoutEngine getter, so each panel instance has its own engine.
		/// </summary>
		private System.Windows.Forms.Layout.LayoutEngine layoutEngine;

		private IContainer components;
		private UUTPanel uutPanel1;
		private AssemblyDetailsPanel assemblyDetailsPanel1;
		private TestDetailsPanel testDetailsPanel1;
		private RadLabel Label_Tests;
		private RadLabel Label_UUT;
		private RadButton Button_UUTExpander;
		private RadButton Button_AssemblyExpander;
		private RadLabel Label_Assembly;
		private RadSplitContainer splitContainer1;
		private SplitPanel splitPanel1;
		private RadSplitContainer splitContainer2;
		private SplitPanel splitPanel3;
		private SplitPanel splitPanel4;
		private SplitPanel splitPanel2;
		private Themes.EDVTheme EDVTheme;

		#endregion

		#region Properties
		/// <summary>
		/// Read-only; assigned only through SetDesign.
		/// </summary>
		[Browsable(false)]
		public HierData HierData
		{
			get { return _hierData; }
		}
		#endregion

		#region Properties

		[Browsable(false)]
		public DesignViewerController Controller
		{
			get { return _controller; }
			// Assigning the same controller again returns early, so the child panel and session
			// are not reassigned. The chained assignment stores the field first, then hands the
			// same controller to the test panel, and a null controller also clears Session.
			private set
			{
				if (_controller == value)             // Do not continue unless we have changed controllers
					return;

				testDetailsPanel1.Controller = _controller = value;

				if (_controller != null)
					Session = _controller.Session;
				else
					Session = null;
			}
		}

		public WorkbenchSession Session
		{
			get { return _session; }
			// Only the field changes; no child panel is notified here.
			private set
			{
				if (_session == value)                // Do not continue unless we have changed sessions
					return;

				_session = value;
			}
		}

		/// <summary>
		/// Controller must be assigned first, because that assignment updates _session, which
		/// uutPanel1.SetDesign reads. A null hierData disables the whole control and clears both
		/// child panels.
		/// </summary>
		public void SetDesign(
			DesignViewerController controller,
            HierData hierData)
		{
			Controller = controller;
            _hierData = hierData;
            Enabled = _hierData != null;
            if (_hierData != null)
            {
                uutPanel1.SetDesign(_session, _hierData.Design);
                assemblyDetailsPanel1.HierData = _hierData;
            }
            else
            {
                uutPanel1.SetDesign(null, null);
                assemblyDetailsPanel1.HierData = null;
            }
		}

        /// <summary>
        /// Pass-through to the test details panel; this control stores no copy of the list.
        /// </summary>
        [Browsable(false)]
		public List<Test> ProjectTests
		{
			get { return testDetailsPanel1.Tests; }
			set { testDetailsPanel1.Tests = value; }
		}

		[DefaultValue(typeof(VisualStyle), "VisualStyle.Office2007Blue")]
		public VisualStyle Style
		{
			get { return style; }
			// Styles not listed in the switch keep the parent's current back color, and the chosen
			// color is applied to both split containers so the splitter bars match. Parent must be
			// set before this setter runs.
			set
			{
				style = value;

				Color color = Parent.BackColor;
				Parent.Invalidate();
				switch (style)
				{
					case VisualStyle.Workbench:
					case VisualStyle.WorkbenchDark:
						color = colorDetails.FormControlFillColor2;
						colorDetails.Refresh();
						break;
					case VisualStyle.Office2007Blue:
					case VisualStyle.Office2007Silver:
					case VisualStyle.Office2007Black:
						color = Office2007Colors.GetBarBackColor(Style);
						Office2007Colors.GetBarBackColor(style);
						break;
					case VisualStyle.Office2010Blue:
					case VisualStyle.Office2010Silver:
					case VisualStyle.Office2010Black:
						color = Office2010Colors.GetBarBackColor(Style);
						Office2010Colors.GetBarBackColor(style);
						break;
				}

                splitContainer1.BackColor = splitContainer2.BackColor = color;
            }
		}

		/// <summary>
		/// Designer reset method paired with the Style property; restores the declared default.
		/// </summary>
		private void ResetStyle()
		{
			Style = VisualStyle.Office2007Blue;
		}
		#endregion

		#region Constructors
		public DesignPropertiesPanel()
		{
			InitializeComponent();
		}
		#endregion

		#region Event Handlers
		#region Form Methods

		/// <summary>
		/// Gives the UUT area a 200 pixel starting split and the UUT section 100 pixels inside it.
		/// Absolute size mode makes those panels keep their pixel height instead of a proportional
		/// share when the control resizes. Failures are reported, not thrown, so the back color is
		/// still applied.
		/// </summary>
		private void DesignPropertiesPanel_Load(
            object sender,
            EventArgs e)
		{
            MinimumSize = new Size(100, 180);

            try
            {
                splitContainer1.SplitterDistance = 200;

                splitPanel1.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;

                splitContainer2.SplitterDistance = 100;

                splitPanel3.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;
            }
            catch (Exception ex)
            {
                Utils.ReportException(ex);
            }

            BackColor = DefaultColors.ControlBackground;
        }                

        /// <summary>
        /// Toggles the UUT section. Example when collapsing with the assembly open, label height 20
        /// and assembly height 150: the UUT area and splitContainer1's splitter distance become
        /// 170, and the UUT splitter goes to distance 20 with width 0, leaving only the title row.
        /// Reopening with a saved UUT height of 120 gives 120 + 25 + 150 = 295.
        /// </summary>
        private void TitleBar_UUT_ButtonClick(
            object sender,
            EventArgs e)
		{
            // Suspending layout keeps each intermediate size change from starting its own layout
            // pass; ResumeLayout(true) runs a single pass at the end.
            SuspendLayout();
            if (uutOpen)
            {
                uutOpen = false;
                // The current height is saved before shrinking so the reopen branch can restore
                // it.
                uutOpenSize = splitPanel3.Height;
                if (asOpen)
                {
                    asOpenSize = splitPanel4.Height;

                    splitPanel1.SizeInfo.MaximumSize = new Size(0, Label_UUT.Height + asOpenSize);
                    splitContainer1.SplitterDistance = splitContainer2.Height = Label_UUT.Height + asOpenSize;
                }
                else // (!asOpen)
                {
                    splitPanel1.SizeInfo.MaximumSize = new Size(0, Label_UUT.Height + Label_Assembly.Height);
                    splitContainer2.Height = Label_UUT.Height + Label_Assembly.Height;
                }
                splitPanel3.SizeInfo.MaximumSize = new Size(0, Label_UUT.Height);
                // A zero-width fixed splitter cannot be dragged, so the collapsed section cannot
                // be reopened except through the button.
                splitContainer2.SplitterWidth = 0;
                splitContainer2.Splitters[0].Fixed = true;
                splitContainer2.SplitterDistance = Label_UUT.Height;
                Button_UUTExpander.Image = Properties.Resources.ImageUp;
            }
            else
            {
                uutOpen = true;
                if (asOpen)
                {
                    // The splitter is only re-enabled when both sections are open, since a
                    // splitter between a section and a title row has nothing to resize.
                    splitContainer2.Splitters[0].Fixed = false;
                    splitContainer2.SplitterWidth = 25;

                    splitPanel1.SizeInfo.MaximumSize = new Size(0, uutOpenSize + splitContainer2.SplitterWidth + asOpenSize);
                    splitContainer2.Height = uutOpenSize + splitContainer2.SplitterWidth + asOpenSize;
                }
                else // (!asOpen)
                {
                    splitPanel1.SizeInfo.MaximumSize = new Size(0, uutOpenSize + Label_Assembly.Height);
                    splitContainer2.Height = uutOpenSize + Label_Assembly.Height;
                }
                splitPanel3.SizeInfo.MaximumSize = new Size(0, uutOpenSize);
                splitContainer2.SplitterDistance = uutOpenSize;

                Button_UUTExpander.Image = Properties.Resources.ImageDown;
            }
            ResumeLayout(true);
        }

		/// <summary>
		/// DataFormatting computes the next size, so step size and limits are decided there.
		/// </summary>
		private void TitleBar_UUT_FontUpClicked(
            object sender,
            EventArgs e)
		{
			uutPanel1.FontSize = DataFormatting.IncreaseFontSize(uutPanel1.FontSize);
		}

		private void TitleBar_UUT_FontDownClicked(
            object sender,
            EventArgs e)
		{
			uutPanel1.FontSize = DataFormatting.DecreaseFontSize(uutPanel1.FontSize);
		}

		/// <summary>
		/// Mirrors the UUT toggle for the assembly section. It leaves splitContainer2's splitter
		/// distance unchanged, so the UUT part keeps its height and the assembly part gets the
		/// remainder. Example collapsing with UUT open, label 20 and UUT 120: the UUT area becomes
		/// 140.
		/// </summary>
		private void TitleBar_AssemblyDetails_ButtonClick(
            object sender,
            EventArgs e)
		{
            SuspendLayout();
            if (asOpen)
            {
                asOpen = false;
                // Saved before shrinking; the reopen branch restores the assembly section to this
                // height.
                asOpenSize = splitPanel4.Height;
                if (uutOpen)
                {
                    uutOpenSize = splitPanel3.Height;

                    splitPanel1.SizeInfo.MaximumSize = new Size(0, Label_Assembly.Height + uutOpenSize);
                    splitContainer1.SplitterDistance = splitContainer2.Height = Label_Assembly.Height + uutOpenSize;
                }
                else // (!uutOpen)
                {
                    splitPanel1.SizeInfo.MaximumSize = new Size(0, Label_UUT.Height + Label_Assembly.Height);
                    splitContainer2.Height = Label_UUT.Height + Label_Assembly.Height;
                }
                // Caps the assembly panel at its title row so only the label stays visible while
                // collapsed.
                splitPanel4.SizeInfo.MaximumSize = new Size(0, Label_Assembly.Height);
                splitContainer2.Splitters[0].Fixed = true;
                splitContainer2.SplitterWidth = 0;
                Button_AssemblyExpander.Image = Properties.Resources.ImageUp;
            }
            else
            {
                asOpen = true;
                if (uutOpen)
                {
                    splitContainer2.Splitters[0].Fixed = false;
                    splitContainer2.SplitterWidth = 25;

                    splitPanel1.SizeInfo.MaximumSize = new Size(0, uutOpenSize + splitContainer2.SplitterWidth + asOpenSize);
                    splitContainer2.Height = uutOpenSize + splitContainer2.SplitterWidth + asOpenSize;
                }
                else // (!uutOpen)
                {
                    splitPanel1.SizeInfo.MaximumSize = new Size(0, Label_UUT.Height + asOpenSize);
                    splitContainer2.Height = Label_UUT.Height + asOpenSize;
                }
                // Restores the cap to the remembered height so the section can grow back to it.
                splitPanel4.SizeInfo.MaximumSize = new Size(0, asOpenSize);

                Button_AssemblyExpander.Image = Properties.Resources.ImageDown;
            }
            ResumeLayout(true);
        }

		private void TitleBar_AssemblyDetails_FontUpClicked(
            object sender,
            EventArgs e)
		{
			assemblyDetailsPanel1.FontSize = DataFormatting.IncreaseFontSize(assemblyDetailsPanel1.FontSize);
		}

		private void TitleBar_AssemblyDetails_FontDownClicked(
            object sender,
            EventArgs e)
		{
			assemblyDetailsPanel1.FontSize = DataFormatting.DecreaseFontSize(assemblyDetailsPanel1.FontSize);
		}

        /// <summary>
        /// base.OnLoad runs first so the Load event's handlers have already set minimum size and
        /// split distances before the geometry below is applied. Every child is moved to its
        /// container's origin, and splitter widths are set to 25 before the maximum sizes that
        /// include them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var location = PointToScreen(new Point(
                Width / 2,
                Height / 2));
            location.GetFactoredScaleValues(DpiType.Effective, out _, out _);

            splitContainer1.Left = 0;
            splitContainer2.Left = 0;
            splitPanel1.Left = 0;
            splitPanel2.Left = 0;
            splitPanel3.Left = 0;
            splitPanel4.Left = 0;
            Label_UUT.Left = 0;
            uutPanel1.Left = 0;
            Label_Assembly.Left = 0;
            assemblyDetailsPanel1.Left = 0;
            Label_Tests.Left = 0;
            testDetailsPanel1.Left = 0;

            splitContainer1.Top = 0;
            splitContainer2.Top = 0;
            Label_UUT.Top = 0;
            Label_Assembly.Top = 0;
            Label_Tests.Top = 0;

            splitContainer1.SplitterWidth = splitContainer2.SplitterWidth = 25;

            // Caps the UUT area at both title rows, both preferred panel heights and the splitter.
            // Example with label 20, UUT preferred 100 and assembly preferred 80: 20 + 100 + 25 +
            // 20 + 80 = 245; the UUT section then gets 120 and the assembly section is capped at
            // 100.
            splitPanel1.SizeInfo.MaximumSize = new Size(0, Label_Assembly.Height + uutPanel1.PreferedHeight +
                splitContainer2.SplitterWidth +
                Label_Assembly.Height + assemblyDetailsPanel1.PreferedHeight);

            splitPanel3.SizeInfo.MaximumSize = new Size(0, Label_Assembly.Height + uutPanel1.PreferedHeight);
            splitContainer2.SplitterDistance = Label_Assembly.Height + uutPanel1.PreferedHeight;

            splitPanel4.SizeInfo.MaximumSize = new Size(0, Label_Assembly.Height + assemblyDetailsPanel1.PreferedHeight);
            splitContainer2.Size = splitPanel1.ClientSize;

            // Set last so the layout engine only starts calling DoLayout once this geometry
            // exists.
            isLoaded = true;
        }
        #endregion

        /// <summary>
        /// Replaces the default WinForms engine so every layout pass of this control goes through
        /// CustomLayoutEngine.
        /// </summary>
        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                if (layoutEngine == null)
                {
                    layoutEngine = new CustomLayoutEngine();
                }
                return layoutEngine;
            }
        }

        /// <summary>
        /// Scale factors are taken at the screen point under the panel's center, so the monitor
        /// showing the panel decides them. Title rows are 20 pixels scaled by the vertical factor,
        /// for example 30 at 150 percent, and each content panel starts just below its label.
        /// </summary>
        private void DoLayout()
        {
            var location = PointToScreen(new Point(
                Width / 2, 
                Height / 2));
            location.GetFactoredScaleValues(DpiType.Effective, out _, out var dpiYScale);

            var forTextTags = Convert.ToInt32(20 * dpiYScale);
            
            // Each property is assigned only when it differs, so setting an equal value does not
            // trigger further layout while this runs inside a layout pass.
            if (Label_UUT.Height != forTextTags)
                Label_UUT.Height = forTextTags;
            if (Label_Assembly.Height != forTextTags)
                Label_Assembly.Height = forTextTags;
            if (Label_Tests.Height != forTextTags)
                Label_Tests.Height = forTextTags;
            if (uutPanel1.Top != forTextTags)
                uutPanel1.Top = forTextTags;
            if (assemblyDetailsPanel1.Top != forTextTags)
                assemblyDetailsPanel1.Top = forTextTags;
            if (testDetailsPanel1.Top != forTextTags)
                testDetailsPanel1.Top = forTextTags;

            // The outer split container always fills the whole control.
            if (splitContainer1.Size != Size)
                splitContainer1.Size = Size;
        }

        /// <summary>
        /// Keeps the inner split container filling splitPanel1 whenever that panel changes size.
        /// </summary>
        private void splitPanel1_Resize(
			object sender,
			EventArgs e)
		{
            if (splitContainer2.Size != splitPanel1.ClientSize)
                splitContainer2.Size = splitPanel1.ClientSize;
        }

		/// <summary>
		/// Stretches the tests label and panel to the panel width and gives the test panel the
		/// height below its title row. Example: client height 300 with the panel at top 20 gives
		/// 280.
		/// </summary>
		private void splitPanel2_Resize(
            object sender,
			EventArgs e)
		{
            var panelSize = splitPanel2.ClientSize;
            var widthOfSplitPanel = panelSize.Width;

            if (Label_Tests.Width != widthOfSplitPanel)
                Label_Tests.Width = widthOfSplitPanel;

            if (testDetailsPanel1.Width != widthOfSplitPanel)
                testDetailsPanel1.Width = widthOfSplitPanel;

            panelSize = splitPanel2.ClientSize;
            var heightOfTestDetailPanel = panelSize.Height - testDetailsPanel1.Top;

            if (testDetailsPanel1.Height != heightOfTestDetailPanel)
                testDetailsPanel1.Height = heightOfTestDetailPanel;
        }

		/// <summary>
		/// Sizes the UUT label and panel to the section width and places the expander as an 18 by
		/// 18 square, scaled per axis, 1 pixel from the top and right. Example at 100 percent and
		/// width 250: left is 250 - 18 - 1 = 231.
		/// </summary>
		private void splitPanel3_Resize(
			object sender,
			EventArgs e)
		{
            var panelSize = splitPanel3.ClientSize;
            var widthOfSplitPanel = panelSize.Width;

            if (Label_UUT.Width != widthOfSplitPanel)
                Label_UUT.Width = widthOfSplitPanel;

            if (uutPanel1.Width != widthOfSplitPanel)
                uutPanel1.Width = widthOfSplitPanel;

            var location = PointToScreen(new Point(
                Width / 2,
                Height / 2));
            location.GetFactoredScaleValues(DpiType.Effective, out var dpiXScale, out var dpiYScale);

            var buttonTop = Convert.ToInt32(1 * dpiYScale);
            if (Button_UUTExpander.Top != buttonTop)
                Button_UUTExpander.Top = buttonTop;

            var buttonHeight = Convert.ToInt32(18 * dpiYScale);
            if (Button_UUTExpander.Height != buttonHeight)
                Button_UUTExpander.Height = buttonHeight;

            var buttonWidth = Convert.ToInt32(18 * dpiXScale);
            if (Button_UUTExpander.Width != buttonWidth)
                Button_UUTExpander.Width = buttonWidth;

            var buttonLeft = widthOfSplitPanel - Button_UUTExpander.Width - Convert.ToInt32(1 * dpiXScale);
            if (Button_UUTExpander.Left != buttonLeft)
                Button_UUTExpander.Left = buttonLeft;

            // While collapsed the content height is left alone, because the section is only a
            // title row tall.
            if (!uutOpen)
                return;

            panelSize = splitPanel3.ClientSize;
            var heightOfUUTPanel = panelSize.Height - uutPanel1.Top;
            // A minimum of 20 pixels keeps the panel height from reaching zero or going negative
            // when the section is very short.
            if (heightOfUUTPanel < 20)
                heightOfUUTPanel = 20;

            if (uutPanel1.Height != heightOfUUTPanel)
                uutPanel1.Height = heightOfUUTPanel;
        }

		/// <summary>
		/// Same layout as the UUT section, applied to the assembly label, panel and expander
		/// button.
		/// </summary>
		private void splitPanel4_Resize(
			object sender,
			EventArgs e)
		{
            var panelSize = splitPanel4.ClientSize;
            var wigthOfPanel4 = panelSize.Width;

            if (Label_Assembly.Width != wigthOfPanel4)
                Label_Assembly.Width = wigthOfPanel4;

            if (assemblyDetailsPanel1.Width != wigthOfPanel4)
                assemblyDetailsPanel1.Width = wigthOfPanel4;

            var location = PointToScreen(new Point(
                Width / 2,
                Height / 2));
            location.GetFactoredScaleValues(DpiType.Effective, out var dpiXScale, out var dpiYScale);

            var buttonTop = Convert.ToInt32(1 * dpiYScale);
            if (Button_AssemblyExpander.Top != buttonTop)
                Button_AssemblyExpander.Top = buttonTop;

            var buttonHeight = Convert.ToInt32(18 * dpiYScale);
            if (Button_AssemblyExpander.Height != buttonHeight)
                Button_AssemblyExpander.Height = buttonHeight;

            var buttonWidth = Convert.ToInt32(18 * dpiXScale);
            if (Button_AssemblyExpander.Width != buttonWidth)
                Button_AssemblyExpander.Width = buttonWidth;

            var buttonLeft = wigthOfPanel4 - Button_AssemblyExpander.Width - Convert.ToInt32(1 * dpiXScale);
            if (Button_AssemblyExpander.Left != buttonLeft)
                Button_AssemblyExpander.Left = buttonLeft;

            // While collapsed the assembly content height is not recomputed.
            if (!asOpen)
                return;

            panelSize = splitPanel4.ClientSize;
            var heightOfAssemblyPanel = panelSize.Height - assemblyDetailsPanel1.Top;
            // Same 20 pixel minimum as the UUT section, so a tiny section never gives the panel a
            // zero or negative height.
            if (heightOfAssemblyPanel < 20)
                heightOfAssemblyPanel = 20;

            if (assemblyDetailsPanel1.Height != heightOfAssemblyPanel)
                assemblyDetailsPanel1.Height = heightOfAssemblyPanel;
        }
        #endregion

            #region Form Methods
            /// <summary>
            /// Releases designer-created components only on explicit disposal, then lets the base
            /// class dispose the control.
            /// </summary>
            protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region CustomLayoutEngine
		/// <summary>
		/// Handles the Layout of the DesignPropertiesPanel. We update the label heights, the panel positions and the size of the splitter container <br />
		/// to handle the scaling settings.
		/// </summary>
		private class CustomLayoutEngine : System.Windows.Forms.Layout.LayoutEngine
		{
			/// <summary>
			/// The do/while(false) block acts as a breakable scope: layout is skipped for other
			/// containers, before OnLoad completes, or before the labels exist. Returning false
			/// tells WinForms the parent does not need another layout pass.
			/// </summary>
			public override bool Layout(
				object container,
				LayoutEventArgs layoutEventArgs)
			{
				var panel = container as DesignPropertiesPanel;

				do
				{
					if (panel == null || !panel.isLoaded || panel.Label_UUT == null)
					{
						break;
					}
					panel.DoLayout();
				}
				while (false);

				return false;
			}
		}
		#endregion
	}
}
