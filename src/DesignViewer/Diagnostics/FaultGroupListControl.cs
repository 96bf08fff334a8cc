/*
 * A read-only grid that lists fault groups, with fixed name, size, cost, time and probability
 * columns plus one extra column for each qualifying design attribute. A right-click menu shows or
 * hides columns and raises two events for the host. The constructor builds that menu before
 * anything else. Setting Design then trims the cost and time items, adds the attribute columns and
 * their menu items, and calls FillFaultGroups. Changing the selection resolves the selected row's
 * Tag to a MaintenanceProcedure, which SelectedProcedure exposes.
 */
using EVRALIX.Controls;
using EVRALIX.Project.Design;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
namespace DesignViewer.Diagnostics
{
	public partial class FaultGroupListControl : StyledGrid
	{
		/// <summary>
		/// Raised from the "Find in Diagnostic Flow" menu item with no data, so a handler can read
		/// SelectedProcedure to learn which row it concerns.
		/// </summary>
		public event EventHandler FindInDiagnosticFlow;
		protected virtual void OnFindInDiagnosticFlow(EventArgs e)
		{
			// With no subscribers the delegate is null and nothing is raised.
			if (this.FindInDiagnosticFlow != null)
			{
				this.FindInDiagnosticFlow(this, e);
			}
		}

		private void MenuItem_FindInDiagnosticFlow_Click(object sender, EventArgs e)
		{
			OnFindInDiagnosticFlow(EventArgs.Empty);
		}

		public event EventHandler ShowIsolationSequence;
		protected virtual void OnShowIsolationSequence(EventArgs e)
		{
			if (this.ShowIsolationSequence != null)
			{
				this.ShowIsolationSequence(this, e);
			}
		}

		private void MenuItem_ShowIsolationSequence_Click(object sender, EventArgs e)
		{
			OnShowIsolationSequence(EventArgs.Empty);
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			// The selection is resolved before the base call, so handlers of SelectionChanged read
			// the newly selected procedure. It stays null when nothing is selected or
			// the row's Tag is not a MaintenanceProcedure.
			_selectedProcedure = null;

			if (SelectedCells.Count == 0)
			{
				base.OnSelectionChanged(e);
				return;
			}

			// Only the first selected cell decides the row.
			var index = SelectedCells[0].RowIndex;
			// The bounds check leaves the selection null if the row index is out of range.
			if (index >= 0 && index < Rows.Count)
			{
				var row = Rows[index];
				_selectedProcedure = row.Tag as MaintenanceProcedure;
			}
			base.OnSelectionChanged(e);
		}

		protected override void OnSortCompare(DataGridViewSortCompareEventArgs e)
		{
			// Cells are compared as text, so numbers sort lexically: "10" comes before "9". A null
			// value converts to null, and string.Compare orders null before any string.
			var val1 = e.CellValue1 != null ? e.CellValue1.ToString() : null;
			var val2 = e.CellValue2 != null ? e.CellValue2.ToString() : null;

			e.SortResult = string.Compare(val1, val2);
			// Handled tells the grid to use this SortResult instead of its own comparison.
			e.Handled = true;
			base.OnSortCompare(e);
		}

		/// <summary>
		/// A value set here lasts only until the next selection change, because OnSelectionChanged
		/// resets the field.
		/// </summary>
		public MaintenanceProcedure SelectedProcedure
		{
			get { return _selectedProcedure; }
			set { _selectedProcedure = value; }
		}

		#region Edit Menu
		/// <summary>
		/// The Show items are toggled by hand on Click. The matching CheckedChanged handler then
		/// shows or hides the column, so the menu check and the column visibility stay in step.
		/// </summary>
		private void MenuItem_ShowProbability_Click(object sender, EventArgs e)
		{
			MenuItem_ShowProbability.Checked = !MenuItem_ShowProbability.Checked;
		}
		private void MenuItem_ShowTime_Click(object sender, EventArgs e)
		{
			MenuItem_ShowTime.Checked = !MenuItem_ShowTime.Checked;
		}

		private void MenuItem_ShowCost_Click(object sender, EventArgs e)
		{
			MenuItem_ShowCost.Checked = !MenuItem_ShowCost.Checked;
		}

		private void MenuItem_ShowProbability_CheckedChanged(object sender, EventArgs e)
		{
			FaultGroupProbabilityColumn.Visible = MenuItem_ShowProbability.Checked;
		}

		private void MenuItem_ShowTime_CheckedChanged(object sender, EventArgs e)
		{
			FaultGroupTimeColumn.Visible = MenuItem_ShowTime.Checked;
		}

		private void MenuItem_ShowCost_CheckedChanged(object sender, EventArgs e)
		{
			FaultGroupCostColumn.Visible = MenuItem_ShowCost.Checked;
		}
		#endregion

		EVRALIX.Project.ProjectData _design;
		/// <summary>
		/// Each assignment runs SetupFaultGroupMenu and then FillFaultGroups. The attribute columns
		/// therefore exist before FillFaultGroups runs.
		/// </summary>
		public EVRALIX.Project.ProjectData Design
		{
			get { return _design; }
			set
			{
				_design = value;
				SetupFaultGroupMenu();
				FillFaultGroups();
			}
		}

		/// <summary>
		/// SetupFaultGroupMenu sets these flags from the first design item. Nothing here sets them
		/// back to false.
		/// </summary>
		bool hasCost = false;
		bool hasTime = false;

		/// <summary>
		/// Pairs each attribute template with its grid column index.
		/// </summary>
		private List<ColumnSelector> SelectorList = new List<ColumnSelector>();

		private void SetupFaultGroupMenu()
		{
			ToolStripMenuItem faultGroupMenuItem = null;

			// With no design or no items, no columns are added and the menu keeps its first three
			// items.
			if (Design == null)
				return;
			if (Design.Items.Count == 0)
				return;

			// Only the first item is checked for the "costsum" and "testtimesum" attributes. If
			// one is missing, only its menu item is removed; the fixed column stays visible.
			Item procedure = Design.Items.List[0];
			if (procedure.Attributes.Find("costsum") != null) hasCost = true;
			else ContextMenu_FaultGroups.Items.Remove(MenuItem_ShowCost);
			Attr testAttribute = procedure.Attributes.Find("testtimesum");
			if (testAttribute != null) hasTime = true;
			else ContextMenu_FaultGroups.Items.Remove(MenuItem_ShowTime);

			// Index 5 follows the five fixed columns (0–4). The first qualifying template gets
			// index 5, the next gets 6, and so on.
			int index = 5;
			foreach (ValueTemplate template in Design.Attributes)
			{
				// A template qualifies when its Entity passes HasLowNibbleFlags and its name is
				// neither of the two attribute names checked above.
				if (EntityTypeExtensions.HasLowNibbleFlags(template.Entity)
					&& (template.Name != "costsum")
					&& (template.Name != "testtimesum"))
				{
					DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn();

					textColumn.HeaderText = template.Name;
					textColumn.Tag = template;

					this.Columns.Add(textColumn);

					// The item's Tag holds the new column, so attrItem_CheckedChanged can find it.
					// The item starts checked to match the column, which starts visible.
					faultGroupMenuItem = new ToolStripMenuItem(string.Format("FaultGroupAttr:{0}", template.Name));
					faultGroupMenuItem.Checked = true;
					faultGroupMenuItem.Tag = textColumn;
					faultGroupMenuItem.Click += new EventHandler(attrItem_Click);
					faultGroupMenuItem.CheckedChanged += new EventHandler(attrItem_CheckedChanged);
					ContextMenu_FaultGroups.Items.Add(faultGroupMenuItem);
					SelectorList.Add(new ColumnSelector(template, index++));
				}
			}

			// The separator and the two action items are added last, so they sit below the column
			// toggles. SetupContextMenu leaves them out of the initial item list.
			ContextMenu_FaultGroups.Items.Add(Separator1);
			ContextMenu_FaultGroups.Items.Add(MenuItem_FindInDiagnosticFlow);
			ContextMenu_FaultGroups.Items.Add(MenuItem_ShowIsolationSequence);
		}

		/// <summary>
		/// Works the same way as the fixed Show items: a click flips Checked, and
		/// attrItem_CheckedChanged applies it.
		/// </summary>
		private void attrItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem == null)
				return;
			menuItem.Checked = !menuItem.Checked;
		}

		private void attrItem_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem == null)
				return;
			// An item whose Tag is not a column is ignored.
			DataGridViewColumn col = menuItem.Tag as DataGridViewColumn;
			if (col == null)
				return;
			col.Visible = menuItem.Checked;
		}

		private void SetupContextMenu()
		{
			// The designer code leaves components null. The menu is created in this container so
			// the designer's Dispose releases it with the control.
			if (this.components == null)
				this.components = new System.ComponentModel.Container();
			this.ContextMenu_FaultGroups = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.MenuItem_ShowCost = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_ShowTime = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_ShowProbability = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuItem_ShowIsolationSequence = new System.Windows.Forms.ToolStripMenuItem();
			this.Separator1 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuItem_FindInDiagnosticFlow = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextMenu_FaultGroups.SuspendLayout();
			// 
			// ContextMenu_FaultGroups
			// 
			this.ContextMenu_FaultGroups.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.MenuItem_ShowCost,
			this.MenuItem_ShowTime,
			this.MenuItem_ShowProbability});
			this.ContextMenu_FaultGroups.Name = "ContextMenu_FaultGroups";
			this.ContextMenu_FaultGroups.Size = new System.Drawing.Size(195, 100);
			// 
			// MenuItem_ShowCost
			// 
			this.MenuItem_ShowCost.Checked = true;
			this.MenuItem_ShowCost.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuItem_ShowCost.Name = "MenuItem_ShowCost";
			this.MenuItem_ShowCost.Size = new System.Drawing.Size(194, 32);
			this.MenuItem_ShowCost.Text = "Cost";
			this.MenuItem_ShowCost.Click += new System.EventHandler(this.MenuItem_ShowCost_Click);
			this.MenuItem_ShowCost.CheckedChanged += new System.EventHandler(this.MenuItem_ShowCost_CheckedChanged);
			// 
			// MenuItem_ShowTime
			// 
			this.MenuItem_ShowTime.Checked = true;
			this.MenuItem_ShowTime.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuItem_ShowTime.Name = "MenuItem_ShowTime";
			this.MenuItem_ShowTime.Size = new System.Drawing.Size(194, 32);
			this.MenuItem_ShowTime.Text = "Test Time";
			this.MenuItem_ShowTime.Click += new System.EventHandler(this.MenuItem_ShowTime_Click);
			this.MenuItem_ShowTime.CheckedChanged += new System.EventHandler(this.MenuItem_ShowTime_CheckedChanged);
			// 
			// MenuItem_ShowProbability
			// 
			this.MenuItem_ShowProbability.Checked = true;
			this.MenuItem_ShowProbability.CheckState = System.Windows.Forms.CheckState.Checked;
			this.MenuItem_ShowProbability.Name = "MenuItem_ShowProbability";
			this.MenuItem_ShowProbability.Size = new System.Drawing.Size(194, 32);
			this.MenuItem_ShowProbability.Text = "Probability";
			this.MenuItem_ShowProbability.Click += new System.EventHandler(this.MenuItem_ShowProbability_Click);
			this.MenuItem_ShowProbability.CheckedChanged += new System.EventHandler(this.MenuItem_ShowProbability_CheckedChanged);
			// 
			// Separator1
			// 
			this.Separator1.Name = "Separator1";
			// 
			// MenuItem_FindInDiagnosticFlow
			// 
			this.MenuItem_FindInDiagnosticFlow.Name = "MenuItem_FindInDiagnosticFlow";
			this.MenuItem_FindInDiagnosticFlow.Size = new System.Drawing.Size(194, 32);
			this.MenuItem_FindInDiagnosticFlow.Text = "Find in Diagnostic Flow";
			this.MenuItem_FindInDiagnosticFlow.Click += new System.EventHandler(this.MenuItem_FindInDiagnosticFlow_Click);
			// 
			// MenuItem_ShowIsolationSequence
			// 
			this.MenuItem_ShowIsolationSequence.Name = "MenuItem_ShowIsolationSequence";
			this.MenuItem_ShowIsolationSequence.Size = new System.Drawing.Size(194, 32);
			this.MenuItem_ShowIsolationSequence.Text = "Isolation Sequence";
			this.MenuItem_ShowIsolationSequence.Click += new System.EventHandler(this.MenuItem_ShowIsolationSequence_Click);
			this.ContextMenu_FaultGroups.ResumeLayout(false);
		}

		private ToolStripMenuItem MenuItem_ShowCost;
		private ToolStripMenuItem MenuItem_ShowTime;
		private ToolStripMenuItem MenuItem_ShowProbability;
		private ToolStripMenuItem MenuItem_ShowIsolationSequence;
		private ToolStripSeparator Separator1;
		private ToolStripMenuItem MenuItem_FindInDiagnosticFlow;
		private ContextMenuStrip ContextMenu_FaultGroups;

		public FaultGroupListControl()
		{
			// InitializeComponent must run first because it creates the column fields that the
			// Show handlers toggle. The menu must exist before Design is set, since
			// SetupFaultGroupMenu edits it.
			InitializeComponent();

			SetupContextMenu();
			this.ContextMenuStrip = this.ContextMenu_FaultGroups;
			// With single selection, the first selected cell in OnSelectionChanged always belongs
			// to the one selected row.
			this.MultiSelect = false;
		}

		MaintenanceProcedure _selectedProcedure;
	}
}
