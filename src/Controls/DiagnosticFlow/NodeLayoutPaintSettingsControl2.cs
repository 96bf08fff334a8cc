/*
 * Edits a NodeLayoutPaintSettings object for a ProjectData design through a Telerik WinForms
 * panel. SetSetting stores both objects and calls BindValues, which fills the width box, the two
 * item selectors and the fault group fields from the settings. The change handlers then write each
 * user edit straight back into that same settings object. A settingValues flag, raised while
 * BindValues fills the controls, makes those handlers ignore the events that filling raises. A
 * custom layout engine positions the controls by calling InitializeLayout, which sizes gaps and
 * the title bar from a display scale factor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Telerik.WinControls.UI;
using EVRALIX.Project.Types;
using EVRALIX.Project;
using System.Windows.Forms.Layout;
using EVRALIX.Utility;

namespace EVRALIX.Controls.DiagnosticFlow
{
    public partial class NodeLayoutPaintSettingsControl2 : UserControl
    {
        /// <summary>
        /// True only while BindValues is pushing settings into the controls; every change handler
        /// returns early while it is set, so loading values does not echo back into Settings.
        /// </summary>
        private bool settingValues;
        /// <summary>
        /// Cache for the CustomLayoutEngine instance, created on the first read of the LayoutEngine
        /// property.
        /// </summary>
        private LayoutEngine layoutEngine;
        private System.ComponentModel.IContainer components;
        private NodeLayoutItemSelector2 Selector_Tests;
        private RadPageView PageView_SelectedElements;
        private RadPageViewPage TabPage_TestNodes;
        private RadPageViewPage TabPage_FaultGroupNodes;
        private NodeLayoutItemSelector2 Selector_FaultGroups;
        private RadLabel Label_NodeWidth;
        private RadTextBoxControl TextBox_NodeWidth;
        private RadTextBoxControl TextBox_RepairItemFormat;
        private RadLabel Label_RepairItemFormat;
        private RadCheckBox CheckBox_DisplayMainteanceType;
        private RadDropDownList ComboBox_FGDescriptionType;
        private RadLabel Label_DescriptionType;
        private DesignViewer.Themes.EDVTheme EDVTheme;
        private WorkbenchTitleBar TitleBar_SelectedNodeElements;

        public NodeLayoutPaintSettings Settings { get; private set; }
        public ProjectData Design { get; private set; }

        /// <summary>
        /// Keeps the references it is given, so later edits in the controls change the caller's
        /// settings object; passing null for either argument leaves the controls cleared.
        /// </summary>
        public void SetSetting(NodeLayoutPaintSettings settings, ProjectData design)
        {
            Settings = settings;
            Design = design;
            BindValues();
        }

        #region Default

        public NodeLayoutPaintSettingsControl2()
        {
            InitializeComponent();
            // Each item's value is a FaultGroupDescriptionType, which is what BindValues selects
            // by SelectedValue and what the selection handler type-checks before casting.
            this.ComboBox_FGDescriptionType.Items.Add(new RadListDataItem("Test Name", FaultGroupDescriptionType.TestName));
            this.ComboBox_FGDescriptionType.Items.Add(new RadListDataItem("Test Name, Outcome", FaultGroupDescriptionType.TestName_Outcome));
            this.ComboBox_FGDescriptionType.Items.Add(new RadListDataItem("Test Name, Outcome, Outcome Description", FaultGroupDescriptionType.TestName_Oucome_OutcomeDescription));
            this.ComboBox_FGDescriptionType.Items.Add(new RadListDataItem("Repair Item Name", FaultGroupDescriptionType.RepairItemName));
            this.TitleBar_SelectedNodeElements.Height = 24;
            // Settings and Design are still null at this point, so this call only clears the
            // controls.
            BindValues();
        }

        #endregion

        #region Bind

        public void BindValues()
        {
            // The resets below run before the flag is raised; the width and description handlers
            // return on empty text and on a null selection, so these resets do not write back.
            settingValues = false;
            this.TextBox_NodeWidth.Text = null;
            this.Selector_Tests.SetItems(null, null);
            this.Selector_FaultGroups.SetItems(null, null);
            this.ComboBox_FGDescriptionType.SelectedItem = null;
            settingValues = true;

            // With either object missing the controls stay empty and the flag is lowered before
            // returning.
            if ((Settings == null) || (Design == null))
            {
                settingValues = false;
                return;
            }

            this.TextBox_NodeWidth.Text = Settings.NodeWidth.ToString();

            // Test items already in the settings form the selected list; each built-in test
            // element and each qualifying attribute not found there is offered as a new unselected
            // item.
            NodeLayoutItemCollection selectedItems = Settings.TestSettings.TestItems; ;
            NodeLayoutItemsNotSelected notSelectedItems = new NodeLayoutItemsNotSelected();
            if (!selectedItems.HasItemOfTypeWithName(typeof(TestNodeNameNode), null))
                notSelectedItems.AddItem(new TestNodeNameNode(1));

            if (!selectedItems.HasItemOfTypeWithName(typeof(TestNameNode), null))
                notSelectedItems.AddItem(new TestNameNode(1));

            if (!selectedItems.HasItemOfTypeWithName(typeof(TestDescriptonNode), null))
                notSelectedItems.AddItem(new TestDescriptonNode(1));

            if (!selectedItems.HasItemOfTypeWithName(typeof(TestOutcomeNode), null))
                notSelectedItems.AddItem(new TestOutcomeNode(1));

            if (!selectedItems.HasItemOfTypeWithName(typeof(TestOutcomeDescription), null))
                notSelectedItems.AddItem(new TestOutcomeDescription(1));

            // Only attributes whose Entity passes HasAllFlagBits are offered on the test page, and
            // each is looked up among the selected items by attribute name.
            foreach (var attrib in this.Design.Attributes)
            {
                if (!EntityTypeExtensions.HasAllFlagBits(attrib.Entity))
                    continue;

                if (!selectedItems.HasItemOfTypeWithName(typeof(TestAttributeNode), attrib.Name))
                    notSelectedItems.AddItem(new TestAttributeNode(1, attrib.Name));
            }

            this.Selector_Tests.SetItems(selectedItems, notSelectedItems);

            // The test collection was handed to Selector_Tests, so a fresh collection is built for
            // the fault group page instead of reusing it.
            notSelectedItems = new NodeLayoutItemsNotSelected();
            selectedItems = Settings.FaultGroupSettings.FaultGroupItems;

            if (!selectedItems.HasItemOfTypeWithName(typeof(FaultGroupNameNode), null))
                notSelectedItems.AddItem(new FaultGroupNameNode(1));

            if (!selectedItems.HasItemOfTypeWithName(typeof(FaultGroupSizeNode), null))
                notSelectedItems.AddItem(new FaultGroupSizeNode(1));

            if (!selectedItems.HasItemOfTypeWithName(typeof(FaultGroupDescriptionNode), null))
                notSelectedItems.AddItem(new FaultGroupDescriptionNode(1));

            // Fault group attributes use a different filter, HasLowNibbleFlags, so one attribute
            // can be offered on one page, both or neither.
            foreach (var attrib in this.Design.Attributes)
            {
                if (!EntityTypeExtensions.HasLowNibbleFlags(attrib.Entity))
                    continue;

                if (!selectedItems.HasItemOfTypeWithName(typeof(FaultGroupAttributeNode), attrib.Name))
                    notSelectedItems.AddItem(new FaultGroupAttributeNode(1, attrib.Name));
            }

            this.Selector_FaultGroups.SetItems(selectedItems, notSelectedItems);

            this.TextBox_RepairItemFormat.Text = Settings.FaultGroupSettings.RepairItemDisplayFormat;
            this.ComboBox_FGDescriptionType.SelectedValue = Settings.FaultGroupSettings.FaultGroupDescriptionType;
            this.CheckBox_DisplayMainteanceType.Checked = Settings.FaultGroupSettings.DisplayMaintenanceTypeWithSize;
            // Lowered last, after every control holds its value, so only later user edits reach
            // the handlers.
            settingValues = false;
        }

        #endregion

        #region Field Changes

        private void TextBox_NodeWidth_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || (Settings == null))
                return;

            // Blank, non-numeric or out-of-range text, such as "abc" or "99999999999", is ignored
            // and NodeWidth keeps its value; any value Int32.TryParse accepts, including zero or a
            // negative number, is stored.
            int width = Settings.NodeWidth;
            if (String.IsNullOrWhiteSpace(this.TextBox_NodeWidth.Text))
                return;

            if (!Int32.TryParse(this.TextBox_NodeWidth.Text, out width))
                return;

            if (Settings.NodeWidth == width)
                return;

            Settings.NodeWidth = width;
        }

        #endregion

        #region Layout

        /// <summary>
        /// Replaces the default layout so every layout pass recomputes positions through
        /// InitializeLayout; the null check covers passes raised before InitializeComponent has
        /// assigned the controls.
        /// </summary>
        private class CustomLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                NodeLayoutPaintSettingsControl2 nlpsc = container as NodeLayoutPaintSettingsControl2;
                if ((nlpsc == null) || (nlpsc.Label_NodeWidth == null))
                    return true;

                nlpsc.InitializeLayout();

                return true;
            }
        }

        /// <summary>
        /// Returning the custom engine here routes all of this control's layout passes through
        /// CustomLayoutEngine.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (this.layoutEngine == null)
                    this.layoutEngine = new CustomLayoutEngine();
                return this.layoutEngine;
            }
        }

        private void InitializeLayout()
        {
            float dpx, dpy;
            var center = this.PointToClient(new Point(Width / 2, Height / 2));
            Utility.Drawing.GetScaleFactor(center, DpiType.DeviceDpi, out dpx, out dpy);
            // inn is the horizontal gap and div the vertical gap, each a sixteenth of the scale
            // factor; with a factor of 96 both are 6 pixels, and the title bar below gets 0.25 ×
            // 96 = 24, matching the height set in the constructor.
            int inn = (int)(0.0625f * dpx);
            int div = (int)(0.0625f * dpy);
            int lbl = 0;

            this.Label_NodeWidth.Left = (int)(0.0625f * dpx);
            this.TextBox_NodeWidth.Left = this.Label_NodeWidth.Right + inn;

            this.TitleBar_SelectedNodeElements.Left = this.PageView_SelectedElements.Left = 1;

            // Labels are right-aligned to a shared edge at the widest label plus one gap, and
            // inputs start one gap after it; with label widths 80 and 110 and a gap of 6, the edge
            // is 116, the labels start at 36 and 6, and the inputs at 122.
            lbl = new[] { this.Label_DescriptionType.Width, this.Label_RepairItemFormat.Width }.Max() + inn;
            this.Label_DescriptionType.Left = lbl - this.Label_DescriptionType.Width;
            this.Label_RepairItemFormat.Left = lbl - this.Label_RepairItemFormat.Width;

            this.CheckBox_DisplayMainteanceType.Left = this.ComboBox_FGDescriptionType.Left = this.TextBox_RepairItemFormat.Left = lbl + inn;
            this.TitleBar_SelectedNodeElements.Width = this.PageView_SelectedElements.Width = this.ClientSize.Width;

            this.Selector_Tests.Left = this.Selector_FaultGroups.Left = 1;
            // Both selectors and the fault group inputs are sized from the client area of
            // whichever page is currently selected.
            Size pageSize = this.PageView_SelectedElements.SelectedPage.ClientSize;
            this.Selector_Tests.Width = this.Selector_FaultGroups.Width = pageSize.Width;

            this.TextBox_RepairItemFormat.Width = this.ComboBox_FGDescriptionType.Width = pageSize.Width - this.ComboBox_FGDescriptionType.Left - inn;
            this.TextBox_NodeWidth.Top = div;

            // Centres the label vertically on the text box.
            this.Label_NodeWidth.Top = this.TextBox_NodeWidth.Top + (this.TextBox_NodeWidth.Height - this.Label_NodeWidth.Height) / 2;
            this.TitleBar_SelectedNodeElements.Top = this.TextBox_NodeWidth.Bottom + div;

            this.TitleBar_SelectedNodeElements.Height = (int)(0.25f * dpy);
            this.PageView_SelectedElements.Top = this.TitleBar_SelectedNodeElements.Bottom;

            // On the test page the selector fills the page from the top; on the fault group page
            // the checkbox, description list and format box stack first, each one vertical gap
            // apart, and the selector starts right under the format box.
            this.Selector_Tests.Top = 1;
            this.CheckBox_DisplayMainteanceType.Top = div;

            this.ComboBox_FGDescriptionType.Top = this.CheckBox_DisplayMainteanceType.Bottom + div;
            this.Label_DescriptionType.Top = this.ComboBox_FGDescriptionType.Top + (this.ComboBox_FGDescriptionType.Height - this.Label_RepairItemFormat.Height) / 2;

            this.TextBox_RepairItemFormat.Top = this.ComboBox_FGDescriptionType.Bottom + div;
            this.Label_RepairItemFormat.Top = this.TextBox_RepairItemFormat.Top + (this.TextBox_RepairItemFormat.Height - this.Label_RepairItemFormat.Height) / 2;

            this.Selector_FaultGroups.Top = this.TextBox_RepairItemFormat.Bottom;
            // The page view takes the rest of the control's height below the title bar, and each
            // selector then fills the remaining height of its own tab page.
            this.PageView_SelectedElements.Height = this.ClientSize.Height - PageView_SelectedElements.Top;

            this.Selector_Tests.Height = this.TabPage_TestNodes.ClientSize.Height - this.Selector_Tests.Top;
            this.Selector_FaultGroups.Height = this.TabPage_FaultGroupNodes.ClientSize.Height - this.Selector_FaultGroups.Top;
        }

        #endregion

        private void CheckBox_DisplayMainteanceType_CheckedChanged(object sender, EventArgs e)
        {
            if (settingValues || (Settings == null))
                return;

            if (Settings.FaultGroupSettings.DisplayMaintenanceTypeWithSize == this.CheckBox_DisplayMainteanceType.Checked)
                return;

            Settings.FaultGroupSettings.DisplayMaintenanceTypeWithSize = this.CheckBox_DisplayMainteanceType.Checked;
        }

        private void ComboBox_FGDescriptionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (settingValues || (Settings == null))
                return;

            if (this.ComboBox_FGDescriptionType.SelectedItem == null)
                return;

            // The type check on SelectedValue comes before the cast, so a value that is not a
            // FaultGroupDescriptionType is ignored instead of throwing.
            if (!(this.ComboBox_FGDescriptionType.SelectedValue is FaultGroupDescriptionType))
                return;

            FaultGroupDescriptionType val = (FaultGroupDescriptionType)this.ComboBox_FGDescriptionType.SelectedValue;

            if (Settings.FaultGroupSettings.FaultGroupDescriptionType == val)
                return;

            Settings.FaultGroupSettings.FaultGroupDescriptionType = val;
        }

        /// <summary>
        /// Every text change, including clearing the box, is stored as the display format; only an
        /// unchanged value is skipped.
        /// </summary>
        private void TextBox_RepairItemFormat_TextChanged(object sender, EventArgs e)
        {
            if (settingValues || (Settings == null))
                return;

            if (Settings.FaultGroupSettings.RepairItemDisplayFormat == this.TextBox_RepairItemFormat.Text)
                return;

            Settings.FaultGroupSettings.RepairItemDisplayFormat = this.TextBox_RepairItemFormat.Text;
        }

        /// <summary>
        /// Releases the designer's component container before the base class disposes the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

    }
}
