/*
 * Sets up a grid, and the tree used to choose its columns, for view panel layouts. One static
 * column definition for the layout type is built once. Both tree variants (TreeControl and Telerik
 * RadTreeView) show it as a checkable node, and node changes add it to or remove it from
 * SelectedColumns. ApplyGridSettings adds a Name column followed by the selected columns.
 * ApplyGridSelection builds one row per layout that passes the filter, and FormatRow and
 * FormatCell handle edited values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project.Scripting;
using EVRALIX.Workbench;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.GridView.ViewSettings
{
	internal class ViewPanelLayoutViewSettings : AbstractViewSettings
	{
		/// <summary>
		/// The same GridContextItem instances are shared by the trees, SelectedColumns and the
		/// grid, so removing a column from SelectedColumns relies on it being this exact object.
		/// </summary>
		private static GridContextItem[] _viewPanelDetails;

		public override GridContentsType ContentsType => GridContentsType.ViewPanelLayouts;


		public static GridContextItem[] ViewPanelDetails => _viewPanelDetails;

		static ViewPanelLayoutViewSettings()
		{
			// The dropdown choices are every PanelLayoutType enum value, boxed as objects, with no
			// value colors.
			_viewPanelDetails = new GridContextItem[1]
			{
				new GridContextItem("ViewPanelLayoutType", GridDataType.Dropdown, ContextItemType.Text, readOnly: false, Colors.FormElementColor.ToColor(), Enum.GetValues(typeof(PanelLayoutType)).Cast<object>().ToArray(), new ValueColor[0], typeof(PanelLayoutType))
			};
			_viewPanelDetails[0].MinimumColumnWidth = 120;
		}

		public override void ApplyTreeSettings(TreeControl treeBranch, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection columns)
		{
			Node viewPanelLayoutsNode = new Node("ViewPanelLayouts");
			ApplySelectedItemsToNode(viewPanelLayoutsNode, _viewPanelDetails);
			treeBranch.Nodes.Add(viewPanelLayoutsNode);
		}

		public override void ApplyTreeSettings(RadTreeView treeBranch, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection columns)
		{
			RadTreeNode viewPanelLayoutsNode = new RadTreeNode("ViewPanelLayouts");
			treeBranch.Nodes.Add(viewPanelLayoutsNode);
			ApplySelectedItemsToTreeNode(viewPanelLayoutsNode, _viewPanelDetails);
		}

		public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diagnostic)
		{
			if (node != null)
			{
				// The group node is matched by name, and handling it toggles all of its children
				// through AddRemoveChildren rather than a single column.
				if (string.Equals(node.Name, "ViewPanelLayouts", StringComparison.OrdinalIgnoreCase))
				{
					AddRemoveChildren(node, _viewPanelDetails);
					return;
				}
				GridContextItem item = node.Tag as GridContextItem;
				if (item != null)
				{
					// A node that is currently checked has its column removed; otherwise the
					// column is added, and AddObjectNoDup keeps a repeated add from creating a
					// duplicate.
					if (node.Checked)
					{
						SelectedColumns.RemoveObject(item);
						return;
					}
					SelectedColumns.AddObjectNoDup(item);
				}
			}
		}

		public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic diagnostic)
		{
			if (node != null)
			{
				// RadTreeNode is matched on Text, whereas the TreeControl variant matches on Name.
				if (string.Equals(node.Text, "ViewPanelLayouts", StringComparison.OrdinalIgnoreCase))
				{
					AddRemoveChildren(node, _viewPanelDetails);
					return;
				}
				GridContextItem item = node.Tag as GridContextItem;
				if (item != null)
				{
					if (node.Checked)
					{
						SelectedColumns.RemoveObject(item);
						return;
					}
					SelectedColumns.AddObjectNoDup(item);
				}
			}
		}

		public override void ApplyGridSettings(DataGridView dataGridView)
		{
			DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
			nameColumn.HeaderText = "Name";
			nameColumn.Visible = true;
			nameColumn.Tag = new GridContextItem("Name", GridDataType.Text, ContextItemType.Text, readOnly: false, Colors.FormElementColor.ToColor());
			dataGridView.Columns.Add(nameColumn);
			AddSelectedColumns(dataGridView);
		}

		public override void ApplyGridSelection(DataGridView dataGridView, SelectedObjectCollection2 selection, WorkbenchDiagnostic diagnostic, string filter)
		{
			int selectedRowIndex;
			GridContextItem filterColumn;
			PreFill(dataGridView, out selectedRowIndex, out filterColumn);
			SelectedViewPanelLayoutCollection viewPanelLayouts = selection.ViewPanelLayouts;
			int layoutCount = viewPanelLayouts.Count;
			// With no layouts the method returns after PreFill and never reaches
			// PostFillAndSelect.
			if (layoutCount <= 0)
			{
				return;
			}
			int columnCount = SelectedColumns.Count;
			List<object[]> rows = new List<object[]>(layoutCount);
			for (int i = 0; i < layoutCount; i++)
			{
				ViewPanelLayout viewPanelLayout = viewPanelLayouts[i];
				if (!ShouldApplyValue(viewPanelLayout, filter, filterColumn, diagnostic))
				{
					continue;
				}
				// Slot 0 holds the layout itself, slot 1 its name, and then there is one slot per
				// selected column. With one selected column a row has 3 entries.
				object[] row = new object[SelectedColumns.Count + 2];
				row[0] = viewPanelLayout;
				row[1] = viewPanelLayout.Name;
				for (int column = 0; column < columnCount; column++)
				{
					// Grid column 0 is Name, so selected column k sits at grid index k+1 but at
					// row index k+2. Columns other than the layout type are left null.
					string headerText = dataGridView.Columns[column + 1].HeaderText;
					if (string.Equals(headerText, "ViewPanelLayoutType", StringComparison.OrdinalIgnoreCase))
					{
						row[column + 2] = viewPanelLayout.LayoutType;
					}
				}
				rows.Add(row);
			}
			PostFillAndSelect(dataGridView, rows, filterColumn, selectedRowIndex, null);
		}

		public override bool ShouldApplyValue(object boundObj, string filter, GridContextItem item, WorkbenchDiagnostic diagnostic)
		{
			// An empty or whitespace filter, or no filter column, accepts every layout.
			if (string.IsNullOrWhiteSpace(filter) || item == null)
			{
				return true;
			}
			// Both sides are lowercased for a case-insensitive substring match, so "grid" matches
			// a layout named "MainGrid".
			string normalizedFilter = filter.ToLower();
			string columnName = item.ColumnName;
			ViewPanelLayout viewPanelLayout = boundObj as ViewPanelLayout;
			if (string.Equals(columnName, "Name", StringComparison.OrdinalIgnoreCase))
			{
				return viewPanelLayout.Name.ToLower().Contains(normalizedFilter);
			}
			if (string.Equals(columnName, "ViewPanelLayoutType", StringComparison.OrdinalIgnoreCase))
			{
				// The layout type is filtered by its displayed text from ValueToString, not by its
				// enum name.
				return item.ValueToString(viewPanelLayout.LayoutType).ToLower().Contains(normalizedFilter);
			}
			return true;
		}

		public override void FormatRow(DataGridViewRow row, object boundObj, GridContextItem item, object newValue, WorkbenchDiagnostic diagnostic)
		{
			ViewPanelLayout viewPanelLayout = boundObj as ViewPanelLayout;
			if (viewPanelLayout == null || item == null)
			{
				return;
			}
			string columnName = item.ColumnName;
			// Unlike ShouldApplyValue, the column names here are compared exactly and
			// case-sensitively.
			if (columnName == "Name")
			{
				if (newValue is string)
				{
					viewPanelLayout.Name = (string)newValue;
				}
				return;
			}
			if (columnName == "ViewPanelLayoutType")
			{
				if (newValue is string)
				{
					// A string value is treated as a type title and mapped back to the enum
					// through FindByTitle.
					viewPanelLayout.LayoutType = PanelLayoutTypeClass.FindByTitle((string)newValue);
					return;
				}
				// Values that are neither a string nor a PanelLayoutType leave the layout
				// unchanged.
				if (newValue is PanelLayoutType)
				{
					viewPanelLayout.LayoutType = (PanelLayoutType)newValue;
				}
			}
		}

		public override void FormatCell(DataGridViewCell cell, object boundObj, GridContextItem item, object newValue, WorkbenchDiagnostic diagnostic)
		{
			ViewPanelLayout viewPanelLayout = boundObj as ViewPanelLayout;
			if (viewPanelLayout == null || item == null)
			{
				return;
			}
			if (item.ColumnName == "Name")
			{
				// A null value becomes an empty string, so the cell never holds null for Name.
				cell.Value = (newValue == null) ? string.Empty : newValue.ToString();
			}
			else if (item.ColumnName == "ViewPanelLayoutType")
			{
				if (newValue is string)
				{
					cell.Value = PanelLayoutTypeClass.FindByTitle((string)newValue);
				}
				else if (newValue is PanelLayoutType)
				{
					cell.Value = (PanelLayoutType)newValue;
				}
			}
			// A repaint is requested only when the cell is attached to a grid.
			if (cell.DataGridView != null)
			{
				cell.DataGridView.InvalidateCell(cell);
			}
		}
	}
}
