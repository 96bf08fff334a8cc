/*
 * Lets the user edit a NodeLayoutPaintSettings object against a ProjectData design, writing every
 * change straight back into that object. Bind stores both and calls PopulateSelectors, which fills
 * the width box, the two item selectors, the description-type combo, the format box and the
 * checkbox from the settings. The change handlers then copy user edits back, and they do nothing
 * until Settings is set. OnLoad and OnFontChanged place the child controls through
 * InitializeLayout, and OnResize stretches them through ResizeLayout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using EVRALIX.Project;
using EVRALIX.Project.Types;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Common;

namespace EVRALIX.Controls.DiagnosticFlow
{
	internal partial class NodeLayoutPaintSettingsControl : UserControl
	{
		/// <summary>
		/// This is true only while PopulateSelectors clears the controls, so the handlers that fire
		/// then do not write the cleared values into Settings.
		/// </summary>
		private bool settingValues; // control to know when layout is being updated and not to raise change events

		private VisualStyle visualStyle;
		/// <summary>
		/// The setter passes the style to the title bar, the tab control and both selectors, so a
		/// style set before or after Bind reaches all four.
		/// </summary>
		public VisualStyle Style
		{
			get
			{ return visualStyle; }
			set
			{
				visualStyle = value;
				TitleBar_SelectedElements.Style = value;
				TabControl_SelectedElements.Style = value;
				Selector_FaultGroups.Style = value;
				Selector_Tests.Style = value;
			}

		}

		public NodeLayoutPaintSettings Settings { get; private set; }
		public ProjectData Design { get; private set; }

		/// <summary>
		/// Both values must be non-null for PopulateSelectors to fill the controls, and until
		/// Settings is set every change handler returns early.
		/// </summary>
		public void Bind(NodeLayoutPaintSettings settings, ProjectData design)
		{
			this.Settings = settings;
			this.Design = design;
			PopulateSelectors();
		}

		/// <summary>
		/// The four enum values are added in this order, and their shown text comes from
		/// ComboBox_FGDescriptionType_Format. Because nothing is bound yet, PopulateSelectors only
		/// clears the controls here.
		/// </summary>
		public NodeLayoutPaintSettingsControl()
		{
			this.InitializeComponent();

			// set combobox items
			ComboBox_FGDescriptionType.Items.Add(FaultGroupDescriptionType.None);
			ComboBox_FGDescriptionType.Items.Add(FaultGroupDescriptionType.List);
			ComboBox_FGDescriptionType.Items.Add(FaultGroupDescriptionType.Count);
			ComboBox_FGDescriptionType.Items.Add(FaultGroupDescriptionType.Size);

			PopulateSelectors();
		}

		/// <summary>
		/// Each selector gets two lists: the items already in the settings collection, passed as
		/// they are, and a new list of candidates not yet present. The candidates are the fixed
		/// node types plus one attribute node for each qualifying design attribute.
		/// </summary>
		public void PopulateSelectors()
		{
			settingValues = true;

			// first clear controls (in case no design set)
			TextBox_NodeWidth.Text = null;
			Selector_Tests.BindItems(null, null);
			Selector_FaultGroups.BindItems(null, null);
			ComboBox_FGDescriptionType.SelectedItem = null;

			// The values filled in below are not guarded by the flag, so their handlers do run.
			// They find the control already equal to the setting and return without a change.
			settingValues = false;

			if (this.Settings == null || this.Design == null)
				return;

			this.TextBox_NodeWidth.Text = this.Settings.NodeWidth.ToString();

			var unselectedTestNodes = new NodeLayoutItemsNotSelected();
			var testNodes = this.Settings.TestSettings.TestItems;
			// A null name checks for the fixed node types. Attribute nodes are checked by
			// attribute name, so an attribute already in the layout is not offered again.
			if (!testNodes.HasItemOfTypeWithName(typeof(TestNodeNameNode), null))
				unselectedTestNodes.AddItem(new TestNodeNameNode(0));
			if (!testNodes.HasItemOfTypeWithName(typeof(TestNameNode), null))
				unselectedTestNodes.AddItem(new TestNameNode(0));
			if (!testNodes.HasItemOfTypeWithName(typeof(TestDescriptonNode), null))
				unselectedTestNodes.AddItem(new TestDescriptonNode(0));
			if (!testNodes.HasItemOfTypeWithName(typeof(TestOutcomeNode), null))
				unselectedTestNodes.AddItem(new TestOutcomeNode(0));
			if (!testNodes.HasItemOfTypeWithName(typeof(TestOutcomeDescription), null))
				unselectedTestNodes.AddItem(new TestOutcomeDescription(0));
			// Only attributes whose Entity passes HasAllFlagBits are offered as test nodes. The
			// fault group loop below uses HasLowNibbleFlags instead, so one attribute may be
			// offered in both tabs.
			foreach (var att in this.Design.Attributes)
            {
				// Test
				if (att.Entity.HasAllFlagBits())
				{
					if (!(testNodes.HasItemOfTypeWithName(typeof(TestAttributeNode), att.Name)))
						unselectedTestNodes.AddItem(new TestAttributeNode(0, att.Name));
				}
            }

			Selector_Tests.BindItems(testNodes, unselectedTestNodes);

			var unselectedFGNodes = new NodeLayoutItemsNotSelected();
			var fgNodes = this.Settings.FaultGroupSettings.FaultGroupItems;
			if (!fgNodes.HasItemOfTypeWithName(typeof(FaultGroupNameNode), null))
				unselectedFGNodes.AddItem(new FaultGroupNameNode(0));
			if (!fgNodes.HasItemOfTypeWithName(typeof(FaultGroupSizeNode), null))
				unselectedFGNodes.AddItem(new FaultGroupSizeNode(0));
			if (!fgNodes.HasItemOfTypeWithName(typeof(FaultGroupDescriptionNode), null))
				unselectedFGNodes.AddItem(new FaultGroupDescriptionNode(0));

			foreach (var att in this.Design.Attributes)
			{
				// FaultGroups
				if (att.Entity.HasLowNibbleFlags())
				{
					if (!(fgNodes.HasItemOfTypeWithName(typeof(FaultGroupAttributeNode), att.Name)))
						unselectedFGNodes.AddItem(new FaultGroupAttributeNode(0, att.Name));
				}
			}

			Selector_FaultGroups.BindItems(fgNodes, unselectedFGNodes);

			this.ComboBox_FGDescriptionType.SelectedItem = this.Settings.FaultGroupSettings.FaultGroupDescriptionType;
			this.TextBox_RepairItemFormat.Text = this.Settings.FaultGroupSettings.RepairItemDisplayFormat;
			this.CheckBox_DisplayMainteanceType.Checked = this.Settings.FaultGroupSettings.DisplayMaintenanceTypeWithSize;
		}

		private void TextBox_NodeWidth_TextChanged(object sender, EventArgs e)
		{
			if (settingValues) return;
			if (this.Settings == null) return;

			// TryParse sets val even when it fails, but the early return keeps that value out of
			// Settings. For example, "12a" or empty text changes nothing, while "120" stores 120.
			int val = this.Settings.NodeWidth;
			if (this.TextBox_NodeWidth.Text == null || !Int32.TryParse(this.TextBox_NodeWidth.Text, out val))
				return; // NO change is settings - as value is incorrect - perhaps user still typing

			// Because an equal value is never assigned, filling the box from Settings in
			// PopulateSelectors writes nothing back.
			if (this.Settings.NodeWidth == val)
				return; // NO change

			this.Settings.NodeWidth = val;
		}

		#region Layout

		// ---------------  Layout ---------------

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			InitializeLayout();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			InitializeLayout();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			ResizeLayout();
		}



		private void InitializeLayout()
		{
			SuspendLayout();

			this.Label_NodeWidth.Left = 3;
			this.TextBox_NodeWidth.Left = this.Label_NodeWidth.Right + 3;
			this.TitleBar_SelectedElements.Left = this.TabControl_SelectedElements.Left = 0;

			// Both labels end at the same right edge, with the inputs placed just after it. For
			// example, label widths of 90 and 140 give 143, which puts the description label at
			// Left 53, the format label at 3 and the inputs at 146.
			int maxLabelWidth = Math.Max(Label_DescriptionType.Width, Label_RepairItemFormat.Width) + 3;

			this.Label_DescriptionType.Left = maxLabelWidth - Label_DescriptionType.Width;
			this.Label_RepairItemFormat.Left = maxLabelWidth - Label_RepairItemFormat.Width;
			this.CheckBox_DisplayMainteanceType.Left = this.ComboBox_FGDescriptionType.Left = this.TextBox_RepairItemFormat.Left = maxLabelWidth + 3;
			this.Selector_Tests.Left = this.Selector_FaultGroups.Left = 0;

			this.TextBox_NodeWidth.Top = 3;
			// This centres the label against the text box: a box 23 high and a label 15 high give
			// the label a Top of 3 + 4 = 7.
			this.Label_NodeWidth.Top = this.TextBox_NodeWidth.Top + (TextBox_NodeWidth.Height - Label_NodeWidth.Height) / 2;
			this.TitleBar_SelectedElements.Top = this.TextBox_NodeWidth.Bottom + 3;
			this.TabControl_SelectedElements.Top = this.TitleBar_SelectedElements.Bottom;

			this.Selector_Tests.Top = 0;

			this.CheckBox_DisplayMainteanceType.Top = 3;
			this.ComboBox_FGDescriptionType.Top = this.CheckBox_DisplayMainteanceType.Bottom + 3;
			this.Label_DescriptionType.Top = this.ComboBox_FGDescriptionType.Top + (ComboBox_FGDescriptionType.Height - Label_DescriptionType.Height) / 2;
			this.TextBox_RepairItemFormat.Top = this.ComboBox_FGDescriptionType.Bottom + 3;
			this.Label_RepairItemFormat.Top = this.TextBox_RepairItemFormat.Top + (TextBox_RepairItemFormat.Height - Label_RepairItemFormat.Height) / 2;
			// The fault group selector starts just below the format box, and ResizeLayout fills
			// the rest of the tab page with it.
			this.Selector_FaultGroups.Top = this.TextBox_RepairItemFormat.Bottom + 1;

			// Sizes are set last because ResizeLayout reads the Top values set above.
			ResizeLayout();
		}

		private void ResizeLayout()
		{
			SuspendLayout();

			int width;

			// titles
			width = this.ClientSize.Width;
			this.TitleBar_SelectedElements.Width = width;
			this.TabControl_SelectedElements.Width = width;
			// The tab control stretches to the bottom of the control. The selector heights below
			// come from the tab pages' client heights, so this must happen first.
			this.TabControl_SelectedElements.Height = this.ClientSize.Height - TabControl_SelectedElements.Top;

			// selectors
			width = this.ClientSize.Width;
			this.Selector_Tests.Width = width;
			this.Selector_FaultGroups.Width = width;

			// Tests
			this.Selector_Tests.Height = this.TabPage_TestNodes.ClientSize.Height - Selector_Tests.Top;

			// FaultGroups
			this.Selector_FaultGroups.Height = this.TabPage_FaultGroupNodes.ClientSize.Height - Selector_FaultGroups.Top;

			ResumeLayout();
		}

		#endregion Layout


		private void CheckBox_DisplayMainteanceType_CheckedChanged(object sender, EventArgs e)
		{
			if (settingValues) return;
			if (this.Settings == null) return;

			if (this.Settings.FaultGroupSettings.DisplayMaintenanceTypeWithSize == this.CheckBox_DisplayMainteanceType.Checked)
				return; // no change in setting

			this.Settings.FaultGroupSettings.DisplayMaintenanceTypeWithSize = this.CheckBox_DisplayMainteanceType.Checked;
		}

		private void ComboBox_FGDescriptionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (settingValues) return;
			if (this.Settings == null) return;

			// This skips a cleared selection and any item that is not a FaultGroupDescriptionType,
			// so the cast below cannot fail.
			if (this.ComboBox_FGDescriptionType.SelectedItem == null || this.ComboBox_FGDescriptionType.SelectedItem is FaultGroupDescriptionType == false)
				return;

			var selected = (FaultGroupDescriptionType)this.ComboBox_FGDescriptionType.SelectedItem;
			if (this.Settings.FaultGroupSettings.FaultGroupDescriptionType == selected)
				return; // no change in setting

			this.Settings.FaultGroupSettings.FaultGroupDescriptionType = selected;
		}

		private void TextBox_RepairItemFormat_TextChanged(object sender, EventArgs e)
		{
			if (settingValues) return;
			if (this.Settings == null) return;

			// The text is stored as typed, with no check of its characters, so an empty box stores
			// an empty format.
			if (this.Settings.FaultGroupSettings.RepairItemDisplayFormat == this.TextBox_RepairItemFormat.Text)
				return; // no change in setting

			this.Settings.FaultGroupSettings.RepairItemDisplayFormat = this.TextBox_RepairItemFormat.Text;
		}

		/// <summary>Shows a description type by its display value, or by its name when it has none.</summary>
		private void ComboBox_FGDescriptionType_Format(object sender, ListControlConvertEventArgs e)
		{
			// Items that are not description types keep their default text. A type with no display
			// value falls back to its enum name.
			if (!(e.ListItem is FaultGroupDescriptionType)) return;
			string text = EVRALIX.Enums.EnumAttributeExtensions.GetDisplayValue((FaultGroupDescriptionType)e.ListItem);
			e.Value = string.IsNullOrEmpty(text) ? e.ListItem.ToString() : text;
		}
	}
}
