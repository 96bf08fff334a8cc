using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project.Overlays;
using EVRALIX.Workbench;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.GridView.ViewSettings
{
	/// <summary>
	/// OverlayViewSettings.
	/// </summary>
	internal class OverlayViewSettings : AbstractViewSettings
	{
		#region Fields (2) 

		private static GridContextItem[] _overlayDetails;
		/// <summary>
		/// Gets the type of the contents.
		/// </summary>
		/// <value>The type of the contents.</value>
		public override GridContentsType ContentsType => GridContentsType.Overlays;

		public static GridContextItem[] OverlayDetails => _overlayDetails;

		#endregion Fields 

		#region Constructors (1) 
		static OverlayViewSettings()
		{
			EVRALIX.Draw.Colors blue = EVRALIX.Draw.Colors.LightBlue;
			ColorsExtensions.ToColor(blue);
			// The first entry is the collapsible overlay parent and the other two are its child
			// lines; both tree builders and AddRemoveChildren use this array.
			GridContextItem[] overlayDetails = new GridContextItem[3]
			{
				new GridContextItem(ContextItemTypes.CI_OVERLAY, GridDataType.GD_COLLAPSIBLE, ContextItemType.Filename, false),
				new GridContextItem(ContextItemTypes.CI_OVERLAYPAGE, GridDataType.GD_LINE, ContextItemType.Filename, true),
				new GridContextItem(ContextItemTypes.CI_OVERLAYDESCRIPTION, GridDataType.GD_LINE, ContextItemType.Filename, true)
			};
			_overlayDetails = overlayDetails;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OverlayViewSettings" /> class.
		/// </summary>
		public OverlayViewSettings()
		{
		}

		#endregion Constructors 

		#region Methods (9) 

		/// <summary>
		/// Adds the overlay node and its details to the tree.
		/// </summary>
		/// <param name="tree">The tree.</param>
	public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection selectedColumns)
	{
			Node node = new Node(ContextItemTypes.CI_OVERLAY);

			tree.Nodes.Add(node);
			ApplySelectedItemsToNode(node, _overlayDetails);
		}

		/// <summary>
		/// Adds the overlay node and its details to the tree.
		/// </summary>
		/// <param name="tree">The tree.</param>
		public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection selectedColumns)
	{
			RadTreeNode node = new RadTreeNode(ContextItemTypes.CI_OVERLAY);
			node.Name = ContextItemTypes.CI_OVERLAY;

			tree.Nodes.Add(node);
			ApplySelectedItemsToTreeNode(node, _overlayDetails);
		}

		/// <summary>
		/// Does the pre fill for settings.
		/// </summary>
		/// <param name="node">The node.</param>
		public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic d)
		{
			Node n = node;

			if (n != null)
			{
				bool result = node.Text.IsEqual(ContextItemTypes.CI_OVERLAY);

				if (result == true)
				{
					AddRemoveChildren(node, OverlayDetails);
					return;
				}

				if (node.Tag is GridContextItem data)
				{
					// A checked node has its column removed and an unchecked one added, so this
					// runs with the state from before the check changes; calling it after the
					// toggle would invert the selection.
					if (node.Checked)
					{
						SelectedColumns.Remove(data);
						return;
					}
					else
					{
						SelectedColumns.Add(data);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Does the pre fill for settings.
		/// </summary>
		/// <param name="node">The node.</param>
		public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic d)
		{
			RadTreeNode n = node;

			if (n != null)
			{
				// The RadTreeView node is matched on Name, while the Node overload matches on
				// Text, because ApplyTreeSettings builds each kind of node differently.
				bool result = node.Name.IsEqual(ContextItemTypes.CI_OVERLAY);

				if (result == true)
				{
					AddRemoveChildren(node, OverlayDetails);
					return;
				}

				if (node.Tag is GridContextItem data)
				{
					if (node.Checked)
					{
						SelectedColumns.Remove(data);
						return;
					}
					else
					{
						SelectedColumns.Add(data);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Adds the overlay column to the grid.
		/// </summary>
		/// <param name="grid">The grid.</param>
		public override void ApplyGridSettings(DataGridView grid)
		{
			DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();

			col.HeaderText = ContextItemTypes.CI_OVERLAY;
			col.Visible = true;
			col.Tag = new GridContextItem(ContextItemTypes.CI_OVERLAY, GridDataType.GD_LINE, ContextItemType.Filename, true, ColorsExtensions.ToColor(EVRALIX.Draw.Colors.LightBlue));
			col.Width = 200;
			grid.Columns.Add(col);
			this.AddRemoveColumns(grid);
		}

		/// <summary>
		/// Posts the fill.
		/// </summary>
		/// <param name="grid">The grid.</param>
		/// <param name="objects">The objects.</param>
		/// <param name="workbenchDiagnostic">The workbench diagnostic.</param>
		public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 objects, WorkbenchDiagnostic workbenchDiagnostic, string filter)
		{
			GridContextItem dummyLine;
			int lengthOfSelectedColumns;

			this.PreFill(grid, out lengthOfSelectedColumns, out dummyLine);

			var results = objects.OverlayReferences;
			int cnt = results.Count;

			// With no overlay references the method returns after PreFill and never reaches
			// PostFillAndSelect.
			if (cnt <= 0)
				return;

			int colCnt = this.SelectedColumns.Count;
			int i = 0;
			var list = new List<object[]>(cnt);

			for (; i < cnt; ++i)
			{
				var res = results[i];

				// Rows the filter rejects are skipped, so the list can end up shorter than cnt or
				// even empty before PostFillAndSelect runs.
				if (!this.ShouldApplyValue(res, filter, dummyLine, workbenchDiagnostic))
					continue;

				// Two leading slots hold the OverlayReference itself and its file name, so
				// selected column iCol is written at iCol + 2; the array size must match that
				// offset.
				object[] obj = new object[this.SelectedColumns.Count + 2];

				obj[0] = res;
				obj[1] = res.Filename;
				//We start from the second column. The first is hidden.
				for (int iCol = 0; iCol < colCnt; iCol++)
				{
					// Grid column 0 is skipped here, so column iCol + 1 is assumed to line up with
					// SelectedColumns[iCol]; adding or reordering grid columns ahead of them
					// breaks the match.
					var colName = grid.Columns[iCol + 1].HeaderText;
					var dummyItem = SelectedColumns[iCol].ColumnName;

					if (colName.IsEqual(ColumnHeader.CI_OVERLAY_PAGE))
					{
						obj[iCol + 2] = res.Page;
					}
					else if (colName.IsEqual(ColumnHeader.CI_OVERLAY_DESCRIPITON))
					{
						obj[iCol + 2] = "Test and Export";
					}
					else if (colName.IsEqual(ColumnHeader.CI_OVERLAY_FILENAME))
					{
						obj[iCol + 2] = "Test Sgysfs and Export";
					}
				}

				list.Add(obj);
			}

			this.PostFillAndSelect(grid, list, dummyLine, lengthOfSelectedColumns, null);
		}

		/// <summary>
		/// Matcheses the filter.
		/// </summary>
		/// <param name="itemColumn">The item column.</param>
		/// <param name="filter">The filter.</param>
		/// <returns>System.Boolean.</returns>
		public override bool ShouldApplyValue(object itemColumn, string filter, GridContextItem dummyLine, WorkbenchDiagnostic workbenchDiagnostic)
		{
			// An empty filter or no filter column lets every row through.
			if ((string.IsNullOrEmpty(filter) == true) || (dummyLine == null))
				return true;

			// Both sides are lowered, so the match ignores case: filter "ovl" matches file name
			// "MyOVL.pdf", and filter "1" matches pages 1, 10 and 21.
			string lowerCaseFilter = filter.ToLower();

			string columnName = dummyLine.ColumnName;
			// res is not checked for null, so itemColumn must be an OverlayReference whenever a
			// filter is set on the file or page column.
			var res = itemColumn as OverlayReference;

			if (columnName.IsEqual(ColumnHeader.CI_FILE))
			{
				return res.Filename.ToLower().Contains(lowerCaseFilter);
			}

			if (columnName.IsEqual(ColumnHeader.CI_OVERLAY_PAGE))
			{
				return res.Page.ToString().ToLower().Contains(lowerCaseFilter);
			}

			// Columns with no rule here never filter anything out.
			return true;
		}

		/// <summary>
		/// Cs the li specific fill.
		/// </summary>
		/// <param name="newLine">The new line.</param>
		/// <param name="itemColumn">The item column.</param>
		public override void FormatRow(DataGridViewRow newLine, object itemColumn, GridContextItem item, object data, WorkbenchDiagnostic workbenchDiagnostic)
		{
			var line = itemColumn as OverlayReference;

			if (line == null)
				return;

			OverlayReference i = line;

			var columnName = item.ColumnName;

			// Only the file and page columns write back to the OverlayReference; edits in any
			// other column are dropped.
			switch (columnName)
			{
				case ColumnHeader.CI_FILE:
					if (data is string ch)
						i.Filename = ch;
					return;

				case ColumnHeader.CI_OVERLAY_PAGE:
					// Page edits may come as an int or as text; text that does not parse as an int
					// leaves Page as it was.
					if (data is int cCp)
						i.Page = cCp;
					if (data is string cOCpString)
					{
						if (int.TryParse(cOCpString, out int iSC))
							i.Page = iSC;
					}
					return;

			}
		}

		/// <summary>
		/// Fills the cell specifics.
		/// </summary>
		/// <param name="newCell">The cell.</param>
		/// <param name="itemColumn">The item column.</param>
		public override void FormatCell(DataGridViewCell newCell, object itemColumn, GridContextItem item, object data, WorkbenchDiagnostic workbenchDiagnostic)
		{
			string columnName = item.ColumnName;
			switch (columnName)
			{
				case ColumnHeader.CI_FILE:
					if (data is string sFile)
						newCell.Value = sFile;
					break;

				case ColumnHeader.CI_OVERLAY_PAGE:
					if (data is int)
					{
						newCell.Value = (int)data;
					}
					else if (data is string sSc)
					{
						// Page text that does not parse leaves the cell value as it was.
						if (int.TryParse(sSc, out int iSC))
							newCell.Value = iSC;
					}
					break;
			}

			// Row styling is only fixed up once the cell belongs to a row.
			if (newCell.OwningRow != null)
				newCell.OwningRow.CorrectDataGridViewCellStyleOfRow(newCell);
		}
		#endregion Methods 
	}
}
