/*
 * Shows a read-only grid of two rows and two columns that holds a name and a context for an object
 * and for a repair item. Its height is kept equal to the header plus both rows. The constructor
 * builds the columns, the shared styles and both rows, then sizes the control. The four string
 * properties read and write cells by column, then row, and setting either context decides whether
 * the Context column is visible. Construction, resizing and font-size changes all end in
 * SetTableSize, which changes only the height and leaves the width as it is.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Draw;

namespace DesignViewer.DesignProperties
{
    /// <summary>
    /// Cells are addressed as this[column, row]: column 0 holds names and column 1 contexts, while
    /// row 0 belongs to the object and row 1 to the repair item.
    /// </summary>
    public class ObjectNameTable : EVRALIX.Controls.StyledGrid
    {
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn ContextColumn;
        /// <summary>
        /// Shared by both header cells, so FontSize changes both headers at once by editing this
        /// one instance.
        /// </summary>
        private DataGridViewCellStyle CenterAlignedHeaderStyle;
        /// <summary>
        /// Becomes DefaultCellStyle, so every body cell without its own style follows the changes
        /// that FontSize makes to it.
        /// </summary>
        private DataGridViewCellStyle CellStyle;

        public string ObjectName
        {
            get
            {
                // Convert.ToString turns a null cell value into an empty string, so this getter
                // and the other three return "" rather than null for an unset cell.
                return Convert.ToString(this[0, 0].Value);
            }
            set
            {
                this[0, 0].Value = value;
            }
        }

        public string RepairItemName
        {
            get
            {
                return Convert.ToString(this[0, 1].Value);
            }
            set
            {
                this[0, 1].Value = value;
            }
        }

        public string ObjectContext
        {
            get
            {
                return Convert.ToString(this[1, 0].Value);
            }
            set
            {
                this[1, 0].Value = value;
                // A new context may show or hide the whole Context column.
                CheckColumnVisibility();
            }
        }

        public string RepairItemContext
        {
            get
            {
                return Convert.ToString(this[1, 1].Value);
            }
            set
            {
                this[1, 1].Value = value;
                CheckColumnVisibility();
            }
        }

        private void CheckColumnVisibility()
        {
            // The column shows when either context cell has non-empty text. For example, an empty
            // ObjectContext with a RepairItemContext of "x" still keeps it shown.
            if (this[1, 0].Value != null && !string.IsNullOrEmpty(this[1, 0].Value.ToString()) || this[1, 1].Value != null && !string.IsNullOrEmpty(this[1, 1].Value.ToString()))
            {
                if (!Columns[1].Visible)
                    Columns[1].Visible = true;
            }
            else
            {
                // Visible is written only when it actually changes.
                if (!Columns[1].Visible)
                    return;
                Columns[1].Visible = false;
            }
        }

        [Description("The font size used for scaling the font and title bar text.")]
        [DefaultValue(8.25f)]
        public float FontSize
        {
            get
            {
                // Falls back to the control's own font when CellStyle or its font is missing.
                return CellStyle != null && CellStyle.Font != null ? CellStyle.Font.Size : this.Font.Size;
            }
            set
            {
                // Body cells keep their font family but drop any style, while header cells keep
                // both family and style, so bold headers stay bold. Arial is used only when no
                // font exists yet.
                if (CellStyle != null && CellStyle.Font != null)
                    CellStyle.Font = new Font(CellStyle.Font.FontFamily, value);
                else if (CellStyle != null)
                    CellStyle.Font = new Font("Arial", value);
                if (CenterAlignedHeaderStyle != null)
                {
                    if (CenterAlignedHeaderStyle.Font != null)
                        CenterAlignedHeaderStyle.Font = new Font(CenterAlignedHeaderStyle.Font.FontFamily, value, CenterAlignedHeaderStyle.Font.Style);
                    else
                        CenterAlignedHeaderStyle.Font = new Font("Arial", value);
                }
                // Rows auto-size to AllCells, so a new font changes row heights and the control
                // height has to be recomputed.
                this.SetTableSize();
            }
        }

        /// <summary>
        /// The designer's Reset command for FontSize calls this, and it restores the 18-point size
        /// set in SetupColumns.
        /// </summary>
        private void ResetFontSize()
        {
            this.FontSize = 18f;
        }

        [MergableProperty(false)]
        [Editor("System.Windows.Forms.Design.DataGridViewColumnCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewColumnCollection Columns
        {
            get
            {
                return base.Columns;
            }
        }

        public ObjectNameTable()
        {
            this.NameColumn = new DataGridViewTextBoxColumn();
            this.ContextColumn = new DataGridViewTextBoxColumn();
            this.CenterAlignedHeaderStyle = new DataGridViewCellStyle();
            this.CellStyle = new DataGridViewCellStyle();
            this.ColumnHeadersVisible = true;
            this.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.ReadOnly = true;
            this.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.Margin = new Padding(12, 21, 21, 21);
            this.ScrollBars = ScrollBars.Both;
            this.SetupColumns();
            // The width starts at zero, and SetTableSize then sets only the height so that the
            // header and both rows fit.
            this.Size = new Size(0, 0);
            this.SetTableSize();
        }

        private void SetupColumns()
        {
            this.CenterAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.ReadOnly = false;
            this.NameColumn.HeaderCell.Style = this.CenterAlignedHeaderStyle;
            this.ContextColumn.HeaderText = "Context";
            this.ContextColumn.ReadOnly = false;
            this.ContextColumn.HeaderCell.Style = this.CenterAlignedHeaderStyle;
            this.CenterAlignedHeaderStyle.Padding = new Padding(1, 1, 1, 1);
            this.CenterAlignedHeaderStyle.Font = new Font("Arial", 18f, FontStyle.Bold);
            this.CenterAlignedHeaderStyle.BackColor = Colors.White.ToColor();
            this.CellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
            this.CellStyle.Font = new Font("Arial", 18f);
            this.CellStyle.ForeColor = Colors.Black.ToColor();
            this.CellStyle.BackColor = Colors.White.ToColor();
            this.CellStyle.WrapMode = DataGridViewTriState.True;
            this.CellStyle.SelectionBackColor = Colors.White.ToColor();
            this.CellStyle.SelectionForeColor = Colors.Black.ToColor();
            this.Columns.AddRange(this.NameColumn, this.ContextColumn);
            // Sized once both columns are in: Mono fails sizing an AllCells column before the new row has its cells.
            this.NameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.ContextColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // There are exactly two rows, and the name and context properties address them as 0
            // and 1.
            this.Rows.Add();
            this.Rows.Add();
            this.BackgroundColor = Colors.White.ToColor();
            this.DefaultCellStyle = this.CellStyle;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.DoubleBuffered = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.SetTableSize();
        }

        /// <summary>
        /// The height is the header height plus every row height. For example, a header of 40 with
        /// rows of 30 and 30 gives 100.
        /// </summary>
        private void SetTableSize()
        {
            int height = this.ColumnHeadersHeight;
            for (int row = 0; row < this.RowCount; ++row)
                height += this.Rows[row].Height;
            // Setting Size raises OnResize, which calls back into this method, so returning once
            // the height matches ends that loop.
            if (this.Height == height)
                return;
            this.Size = new Size(this.Width, height);
        }

        /// <summary>
        /// Returns the header height plus the heights of all rows above Row, which is that row's
        /// top edge inside the grid. Row 0 gives only the header height, and Row 1 gives the header
        /// plus row 0. Row must not exceed RowCount, or Rows[i] throws.
        /// </summary>
        public int RowLabelHeight(int Row, int LabelHeight)
        {
            int ApproxTableHeight = this.ColumnHeadersHeight;
            int i = 0;
            while (i < Row)
            {
                ApproxTableHeight += this.Rows[i].Height;
                ++i;
            }
            return ApproxTableHeight;
        }
    }
}
