using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Enums;
using EVRALIX.Project.Types.Appearance;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>Column set-up shared by the view settings: one grid column per selected context item.</summary>
    public abstract partial class AbstractViewSettings
    {
        /// <summary>The name of the tree entry that lists the items of a view category.</summary>
        protected const string GridContextDataTypeString_items = "Items";

        /// <summary>Appends a column for each selected context item, after the columns already in the grid.</summary>
        protected void AddSelectedColumns(DataGridView grid)
        {
            foreach (GridContextItem item in SelectedColumns)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = column.HeaderText = item.ColumnName;
                column.Tag = item;
                column.ReadOnly = item.ReadOnly;
                if (item.MinimumColumnWidth > 0) column.MinimumWidth = item.MinimumColumnWidth;
                grid.Columns.Add(column);
            }
        }

        protected void ApplySelectedColumns(DataGridView grid) { AddSelectedColumns(grid); }
        protected void ApplyColumns(DataGridView grid) { AddSelectedColumns(grid); }
        protected void ConfigureGrid(DataGridView grid) { AddSelectedColumns(grid); }
        protected void DefaultConfigureColumns(DataGridView grid) { AddSelectedColumns(grid); }
        protected void SetupColumns(DataGridView grid) { AddSelectedColumns(grid); }
        protected void SetupGrid(DataGridView grid) { AddSelectedColumns(grid); }
        protected void AddColumnSettingsCols(DataGridView grid) { AddSelectedColumns(grid); }
        protected void ResizeColumns(DataGridView grid) { AddSelectedColumns(grid); }
        protected void FillUserNodes(DataGridView grid) { AddSelectedColumns(grid); }
        protected void AddRemoveColumns(DataGridView grid) { AddSelectedColumns(grid); }

        /// <summary>Headers with single borders; the columns sort when their header is clicked.</summary>
        protected void DrawSortGlyphAndAddBorder(DataGridView grid)
        {
            grid.AdvancedColumnHeadersBorderStyle.All = DataGridViewAdvancedCellBorderStyle.Single;
            foreach (DataGridViewColumn column in grid.Columns) column.SortMode = DataGridViewColumnSortMode.Automatic;
        }

        /// <summary>Adds an item to the selection once.</summary>
        protected void AddSelectedColumns(GridContextItem item)
        {
            if (!SelectedColumns.Contains(item)) SelectedColumns.Add(item);
        }

        /// <summary>Puts a hidden first column that holds the row's index.</summary>
        protected void AddIndexColumn(DataGridView grid)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = column.HeaderText = "Index";
            column.Visible = false;
            column.Tag = new GridContextItem("Index", GridDataType.Int, ContextItemType.Column, true);
            grid.Columns.Insert(0, column);
        }

        /// <summary>Column headers in bold, wrapped, left aligned.</summary>
        protected static void FormatHeaderCell(DataGridView grid)
        {
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.Font = new Font(grid.Font, FontStyle.Bold);
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }

        /// <summary>Before a refill: each tagged column gets its item's minimum width and is held to its widest automatic width.</summary>
        public void AdjustRowColumnSetting(DataGridView grid)
        {
            foreach (DataGridViewColumn column in grid.Columns)
            {
                GridContextItem item = column.Tag as GridContextItem;
                if (item == null) continue;
                if (item.MinimumColumnWidth > 0) column.MinimumWidth = item.MinimumColumnWidth;
                if (item.MaximumAutoColumnWidth > 0 && column.Width > item.MaximumAutoColumnWidth) column.Width = item.MaximumAutoColumnWidth;
            }
        }

        public void PrepareContentsGrid(DataGridView grid) { AdjustRowColumnSetting(grid); }

        /// <summary>Rows in the grid's colours: plain rows on the window colour, every second row slightly darker.</summary>
        protected static void SetGridRowColor(DataGridView grid)
        {
            grid.RowsDefaultCellStyle.BackColor = SystemColors.Window;
            grid.AlternatingRowsDefaultCellStyle.BackColor = ControlPaint.Light(SystemColors.ControlLight);
        }

        protected static string TrimAndLower(string s) { return (s ?? string.Empty).Trim().ToLowerInvariant(); }

        /// <summary>The shown text of an enum value: its display value, else its name.</summary>
        protected static string EnumToDisplayString(object value)
        {
            Enum e = value as Enum;
            if (e == null) return value == null ? string.Empty : value.ToString();
            string text = e.GetDisplayValue();
            return string.IsNullOrEmpty(text) ? e.ToString() : text;
        }

        protected static string TextJustificationToDisplayString(object value) { return EnumToDisplayString(value); }
        protected static string MessageDisplayStyleToDisplayString(object value) { return EnumToDisplayString(value); }
        protected static string ProjectViewTypeToString(object value) { return EnumToDisplayString(value); }
        protected static string TextStyleToString(object value) { return EnumToDisplayString(value); }

        protected static List<object> GetTextStyleItems(DataGridViewCell cell)
        {
            List<object> items = new List<object>();
            foreach (TextStyle style in Enum.GetValues(typeof(TextStyle))) items.Add(style);
            return items;
        }

        /// <summary>Shows a text style in the cell: the value, and the cell's font in that style.</summary>
        protected static void UpdateTextStyleCell(DataGridViewCell cell, TextStyle style)
        {
            cell.Value = style;
            Font font = cell.InheritedStyle != null ? cell.InheritedStyle.Font : null;
            if (font == null) return;
            FontStyle fs = FontStyle.Regular;
            if ((style & TextStyle.Bold) != 0) fs |= FontStyle.Bold;
            if ((style & TextStyle.Italic) != 0) fs |= FontStyle.Italic;
            if ((style & TextStyle.Underline) != 0) fs |= FontStyle.Underline;
            cell.Style.Font = new Font(font, fs);
        }

        /// <summary>Name and description cells show their text on one line, with a tooltip for the whole of it.</summary>
        protected static void FormatCellValues(DataGridViewCell cell, string value)
        {
            cell.ToolTipText = value;
            cell.Style.WrapMode = DataGridViewTriState.False;
        }

        /// <summary>A row is as tall as its tallest cell.</summary>
        protected static void FormatEachRow(DataGridViewRow row, DataGridViewCell cell)
        {
            if (row.DataGridView != null && row.Index >= 0) row.DataGridView.AutoResizeRow(row.Index, DataGridViewAutoSizeRowMode.AllCells);
        }
    }
}
