/*
 * Shows a legend of the colors the design viewer uses, as tabs of tree nodes whose set depends on
 * the session's view mode. Setting Controller subscribes to the session's view-mode and
 * design-view events. Setting HierID, either of those events, or a direct call runs
 * DisplayViewTree, which clears the page view and then refills and re-adds only the tabs for the
 * current mode. Status entries come from the session's item statuses, test entries are fixed, and
 * object, I/O and net entries come from the design's color labels filtered by HierID. An
 * owner-draw handler paints a swatch and text for standard TreeView nodes whose Tag is a
 * ColorLabel.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using EVRALIX;
using EVRALIX.Controls.GridView;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Project.Types;

namespace DesignViewer.ColorLegend
{
	public partial class ColorLegendForm : Telerik.WinControls.UI.RadForm
	{
		/// <summary>
		/// Hierarchy id that SetupTree compares against each ColorLabel.HierID, so only labels of
		/// this level reach the object, I/O and net tabs.
		/// </summary>
		private int _hierID;

		#region Properties

		public int HierID
		{
			get { return _hierID; }
			// Every assignment rebuilds the visible tabs, even when the value is unchanged.
			set
			{
				_hierID = value;
				DisplayViewTree();
			}
		}

		private DesignViewerController _controller;

		public DesignViewerController Controller
		{
			get { return _controller; }
			set
			{
				// Assigning the same controller again does nothing, so its handlers are never
				// attached twice.
				if (_controller != value)
				{
					// Handlers leave the old session before the swap, so a replaced or nulled
					// controller stops triggering redraws here; Dispose relies on this by setting
					// Controller to null.
					if (_controller != null)
					{
						_controller.Session.DesignViewModeChanged -= _session_ViewModeChanged;
						_controller.Session.DesignViewChangedEvent -= _session_DesignViewChanged;
					}

					_controller = value;

					if (_controller != null)
					{
						_controller.Session.DesignViewModeChanged += _session_ViewModeChanged;
						_controller.Session.DesignViewChangedEvent += _session_DesignViewChanged;
					}
				}
			}
		}

		#endregion //Properties

		#region Constructor

		public ColorLegendForm(DesignViewerController controller, int hierID)
		{
			// The tabs and trees must exist before HierID is set, because its setter fills them at
			// once.
			InitializeComponent();

			// Controller is set before HierID so that the DisplayViewTree call from the HierID
			// setter finds a controller instead of returning early.
			Controller = controller;
            HierID = hierID;
		}

		void _session_DesignViewChanged(object sender, EventArgs e)
		{
			// While the session is in design view, a design-view change leaves the legend as it
			// is; in the other modes the tabs are rebuilt.
			if (Controller.Session.ViewMode != DesignViewMode.DesignView)
				DisplayViewTree();
		}

		void _session_ViewModeChanged(object sender, ViewModeChangedArgs e)
		{
			DisplayViewTree();
		}

		/// <summary>
		/// Builds a standard WinForms TreeView in OwnerDrawAll mode wired to tree_DrawNode, so
		/// every node is painted entirely by that handler.
		/// </summary>
		private TreeView SetupTreeView(string name)
		{
            TreeView result = new TreeView();
            result.Name = name;
            result.DrawNode += tree_DrawNode;
            result.HideSelection = true;
            result.ShowLines = false;
            result.ShowRootLines = false;
            result.ShowNodeToolTips = false;
            result.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            result.Dock = DockStyle.Fill;
			return result;
		}

		#endregion //Constructors
        
		#region Tab Display Management

		public void DisplayViewTree()
		{
			if (Controller == null)
				return;
			
			// A view mode other than these three leaves the current pages untouched.
			switch (Controller.Session.ViewMode)
			{
				case DesignViewMode.DesignView:
					ActivateObjectTrees();
					break;

				case DesignViewMode.DiagnosticView:
					ActivateStatusTrees();
					break;

                case DesignViewMode.TestView:
                    ActivateTestTrees();
                    break;
			}
		}

		public void ActivateStatusTrees()
		{
			// Clearing first ensures only the tabs of the current mode stay visible; the page
			// objects themselves are kept and re-added later.
			TreeView_ColorLegend.Pages.Clear();
			SetupStatusColors();
			TreeView_ColorLegend.Pages.Add(statusTab);
		}

		public void ActivateObjectTrees()
		{
			TreeView_ColorLegend.Pages.Clear();
			SetupObjectColors();
			TreeView_ColorLegend.Pages.Add(objectsTab);
			TreeView_ColorLegend.Pages.Add(ioTab);
			TreeView_ColorLegend.Pages.Add(netsTab);
		}

        public void ActivateTestTrees()
        {
            TreeView_ColorLegend.Pages.Clear();
            SetupTestColors();
            TreeView_ColorLegend.Pages.Add(testsTab);
        }

		#endregion //Tab Display Management

		#region Tree Setup and Population

		private void SetupStatusColors()
		{
			statusTree.Nodes.Clear();

			if (Controller == null)
				return;

			// A status entry appears only when at least one item currently holds that status.
			ItemStatuses colors = Controller.Session.ItemStatuses;

			if (colors.Isolated.Count > 0)
				AddColorLabel(statusTree.Nodes, DefaultColors.Isolated, "Isolated Tier", ColorLabelType.Equal);
			if (colors.IsolatedWithin.Count > 0)
				AddColorLabel(statusTree.Nodes, DefaultColors.IsolatedWithin, "within the Isolated Tier", ColorLabelType.Equal);
			if (colors.PrimarySuspect.Count > 0)
				AddColorLabel(statusTree.Nodes, DefaultColors.PrimarySuspect, "Primary Suspect", ColorLabelType.Equal);
			if (colors.SecondarySuspect.Count > 0)
				AddColorLabel(statusTree.Nodes, DefaultColors.SecondarySuspect, "Secondary Suspect", ColorLabelType.Equal);
			if (colors.Good.Count > 0)
				AddColorLabel(statusTree.Nodes, DefaultColors.Good, "Good Tier", ColorLabelType.Equal);
			if (colors.PartiallyGood.Count > 0)
				AddColorLabel(statusTree.Nodes, DefaultColors.PartiallyGood, "Partially Good Tier", ColorLabelType.Equal);

			// The session entry is always added; the location entry only when there is a current
			// step and its execution type is Init.
			AddColorLabel(statusTree.Nodes, DefaultColors.Session, "Tested in the current session", ColorLabelType.Equal);
			if (Controller.Session.CurrentStep != null && Controller.Session.CurrentStep.Execution.type == EVRALIX.Project.Diagnostics.StepType.Init)
				AddColorLabel(statusTree.Nodes, DefaultColors.Location, "Test Location", ColorLabelType.Equal);
		}

        private void SetupTestColors()
        {
            testTree.Nodes.Clear();

            AddColorLabel(testTree.Nodes, DefaultColors.Good, "Basic ratio", ColorLabelType.Equal);
            AddColorLabel(testTree.Nodes, DefaultColors.Interference, "Interference", ColorLabelType.Equal);
            AddColorLabel(testTree.Nodes, DefaultColors.Location, "Location", ColorLabelType.Equal);
            AddColorLabel(testTree.Nodes, DefaultColors.Stimuli, "Stimuli", ColorLabelType.Equal);
            AddColorLabel(testTree.Nodes, DefaultColors.RelatedNet, "Related Net", ColorLabelType.Equal);
        }

		private void AddColorLabel(Telerik.WinControls.UI.RadTreeNodeCollection nodes, Color color, string text, ColorLabelType labelType)
        {
            Telerik.WinControls.UI.RadTreeNode node = new Telerik.WinControls.UI.RadTreeNode(text);
            StringBuilder key = new StringBuilder();
            // Packs the color into a 24-bit RGB integer, ignoring alpha; for example R=255, G=128,
            // B=0 gives 16711680 + 32768 + 0 = 16744448, which is FF8000 in hex.
            int compositeColor = (color.R * 65536) + (color.G * 256) + color.B;
            string labelText = compositeColor.ToString("X");

            // Left-pads to six hex digits, so pure blue (0,0,255) gives "FF" and then "0000FF".
            while (labelText.Length < 6)
            {
                labelText = "0" + labelText;
            }

            // A label type outside these three cases adds neither prefix nor hex digits, leaving
            // only the suffix.
            switch (labelType)
            {
                case ColorLabelType.Equal:
                    key.Append("Equal");
                    key.Append(labelText);
                    break;

                case ColorLabelType.Greater:
                    key.Append("Greater");
                    key.Append(labelText);
                    break;

                case ColorLabelType.Less:
                    key.Append("Less");
                    key.Append(labelText);
                    break;
            }
            key.Append("ColorTag");

            string keyText = key.ToString();
            // The node's text is replaced by the built key, such as "EqualFF8000ColorTag"; the
            // text argument is used only in the node constructor.
            node.Text = keyText;
            nodes.Add(node);
        }

		private void SetupObjectColors()
		{
			// With no controller the three trees keep whatever nodes they already had.
			if (Controller == null)
				return;

			ColorLabels labels = Controller.Design.ColorLabels;

			SetupTree(objectTree, labels.Object_Labels);
			SetupTree(ioTree, labels.IO_Labels);
			SetupTree(netTree, labels.Net_Labels);
		}

		private void SetupTree(Telerik.WinControls.UI.RadTreeView tree, ColorLabelCollection labels)
		{
			int labelCount, labelIndex;

            // Nodes are cleared before refilling, so repeated calls never duplicate entries;
            // labels keep their collection order.
            tree.Nodes.Clear();
			labelCount = labels.Count;
			labelIndex = 0;

			while (labelIndex < labelCount)
			{
				ColorLabel label = labels[labelIndex];

				if (label.HierID == _hierID)
				{
					AddColorLabel(tree.Nodes, label.Color, label.Label, label.LabelType);
				}
				labelIndex++;
			}
		}

		#endregion //Tree Setup and Population

		#region Color Label Pain

		void tree_DrawNode(object sender, DrawTreeNodeEventArgs e)
		{
			Graphics g;
			Rectangle nodeBounds;
			Rectangle colorRec;
			int nodeHeight;
			Rectangle recText;
			ColorLabel colorLabel;
			string colorText;
			float x, y, width, height;
			RectangleF layoutRect;
			StringFormat format;

			g = e.Graphics;
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			nodeBounds = e.Node.Bounds;
			// The whole node area is painted white first, so a node without a ColorLabel tag is
			// drawn blank.
			g.FillRectangle(new SolidBrush(Color.White), nodeBounds);
			nodeHeight = e.Node.Bounds.Height;

			colorLabel = e.Node.Tag as ColorLabel;
			if (colorLabel == null)
				return;

			// Swatches are 25 pixels wide at a 1-pixel inset; with a node height of 20, Equal
			// fills rows 2 to 18, Less draws a 4-pixel bar at row 8, and Greater a 6-pixel bar at
			// row 7, each centered.
			colorRec = new Rectangle(nodeBounds.X + 1, nodeBounds.Y + 2, 25, nodeHeight - 4);

			switch (colorLabel.LabelType)
			{
				case ColorLabelType.Equal:
					colorRec = new Rectangle(nodeBounds.X + 1, nodeBounds.Y + 2, 25, nodeHeight - 4);
					break;

				case ColorLabelType.Less:
				{
					int colorY = (nodeHeight - 4) / 2;
					colorRec = new Rectangle(nodeBounds.X + 1, nodeBounds.Y + colorY, 25, 4);
					break;
				}

				case ColorLabelType.Greater:
				{
					int colorY = (nodeHeight - 6) / 2;
					colorRec = new Rectangle(nodeBounds.X + 1, nodeBounds.Y + colorY, 25, 6);
					break;
				}
			}

            using (var colorBrush = new SolidBrush(colorLabel.Color))
            {
                g.FillRectangle(colorBrush, colorRec);
                // Equal and Greater swatches get a gray outline; the thin Less bar is left
                // unoutlined.
                if (colorLabel.LabelType != ColorLabelType.Less)
                {
                    g.DrawRectangle(Pens.Gray, colorRec);
                }
            }

			colorText = colorLabel.Label;
			if (colorText == null)
				return;

			// Text begins 28 pixels in, past the 1-pixel inset, the 25-pixel swatch and a 2-pixel
			// gap, and is centered vertically using the form's font height.
			x = nodeBounds.X + 28;
			y = nodeBounds.Y + (nodeBounds.Height - Font.Height) / 2f;
			recText = e.Bounds;
			width = recText.Width - 28;
			height = nodeBounds.Height;
			layoutRect = new RectangleF(x, y, width, height);
			format = new StringFormat();
			// Text longer than the node width minus those 28 pixels ends in an ellipsis instead of
			// wrapping.
			format.Trimming = StringTrimming.EllipsisCharacter;
			g.DrawString(colorText, Font, Brushes.Black, layoutRect, format);
		}
        
		#endregion //Color Label Pain
	}



}
