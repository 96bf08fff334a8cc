using System.Collections.Generic;
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView
{
    /// <summary>The selected-column list as the view settings change it.</summary>
    internal static class GridContextItemListExtensions
    {
        public static void AddColumn(this List<GridContextItem> list, GridContextItem item) { list.Add(item); }
        public static bool RemoveColumn(this List<GridContextItem> list, GridContextItem item) { return list.Remove(item); }
        public static void AddObjectNoDup(this List<GridContextItem> list, GridContextItem item) { if (!list.Contains(item)) list.Add(item); }
        public static bool RemoveObject(this List<GridContextItem> list, GridContextItem item) { return list.Remove(item); }
    }

    /// <summary>Cell and row updates after the view settings set a value in code.</summary>
    internal static class GridCellExtensions
    {
        public static void SetInText(this DataGridViewCell cell, string text) { cell.Value = text; }
        public static void SetColumnReadOnly(this DataGridViewColumn column, bool readOnly) { column.ReadOnly = readOnly; }

        /// <summary>Repaints a cell whose value was set in code.</summary>
        public static void MarkForRefresh(this DataGridView grid, DataGridViewCell cell) { CellBinder.Refresh(grid, cell); }
        public static void BindCell(this DataGridViewRow row, DataGridViewCell cell) { if (row.DataGridView != null) row.DataGridView.MarkForRefresh(cell); }
        public static void SetHasChanges(this DataGridViewRow row, DataGridViewCell cell) { row.BindCell(cell); }
        public static void CorrectDataGridViewCellStyleOfRow(this DataGridViewRow row, DataGridViewCell cell) { row.BindCell(cell); }
    }
}
