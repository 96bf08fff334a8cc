/*
 * Shows a failure rate for the whole design and one for the in-scope part, in a read-only grid of
 * one column and two rows that sizes its own height to fit them. The constructor turns off user
 * editing and resizing and calls SetupColumns, which builds the column, the two rows and the two
 * cell styles that FontSize later rescales. A font or size change ends in SetTableSize, which adds
 * the header height to the row heights to set the control's height. On resize, the column header
 * text switches between the long and short label, depending on whether the long one fits.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Controls;
using EVRALIX.Draw;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace DesignViewer.DesignProperties
{
    public class FailRateTable : StyledGrid
    {
        /// <summary>
        /// The single column, kept in a field so OnResize can change its header text later.
        /// </summary>
        DataGridViewTextBoxColumn FRColumn = new DataGridViewTextBoxColumn();
        /// <summary>
        /// Serves as the column header style and, through SetupColumns, as FRColumn's cell style,
        /// so its font decides how the values are drawn.
        /// </summary>
        DataGridViewCellStyle CenterAlignedHeaderStyle = new DataGridViewCellStyle();

        public string AggregateFailRate_Full
        {
            get
            {
                // Row 0 holds the whole-design rate and row 1 the in-scope rate; both rows are
                // made in SetupColumns. Reading before a value is set gives an empty string, since
                // Value is still null.
                return Convert.ToString(Rows[0].Cells[0].Value);
            }
            set
            {
                Rows[0].Cells[0].Value = value;
            }
        }

        public string AggregateFailRate_InScope
        {
            get
            {
                return Convert.ToString(Rows[1].Cells[0].Value);
            }
            set
            {
                Rows[1].Cells[0].Value = value;
            }
        }

        /// <summary>
        /// Becomes the grid's DefaultCellStyle, and FontSize reports this style's font size.
        /// </summary>
        DataGridViewCellStyle CellStyle = new DataGridViewCellStyle();

        [DefaultValue(8.25f)]
        [Description("The font size used for scaling the font and title bar text.")]
        public float FontSize
        {
            get
            {
                // Falls back to the control's own Font when CellStyle has no font.
                return CellStyle.Font != null ? CellStyle.Font.Size : Font.Size;
            }
            set
            {
                if (CellStyle != null)
                {
                    if (CellStyle.Font != null)
                    {
                        // Keeps the font family but not its style, unlike the header style below.
                        CellStyle.Font = new Font(CellStyle.Font.FontFamily, value);
                    }
                    else
                    {
                        CellStyle.Font = new Font("Microsoft Sans Serif", value);
                    }

                    // Header height is the font height plus 20 pixels; a font 13 pixels high gives
                    // 33.
                    ColumnHeadersHeight = CellStyle.Font.Height + 20;
                }

                if (CenterAlignedHeaderStyle != null)
                {
                    if (CenterAlignedHeaderStyle.Font != null)
                    {
                        CenterAlignedHeaderStyle.Font = new Font(CenterAlignedHeaderStyle.Font.FontFamily, value, CenterAlignedHeaderStyle.Font.Style);
                    }
                    else
                    {
                        CenterAlignedHeaderStyle.Font = new Font("Microsoft Sans Serif", value);
                    }
                }

                // The header height may have changed, so the control height is worked out again.
                SetTableSize();
            }
        }

        /// <summary>
        /// Named so the WinForms designer can find it by its Reset prefix and use it to restore
        /// FontSize's default.
        /// </summary>
        private void ResetFontSize()
        {
            FontSize = 8.25F;
        }

        /// <summary>
        /// Hidden from designer serialization, so the column collection is only ever built by
        /// SetupColumns.
        /// </summary>
        [Editor("System.Windows.Forms.Design.DataGridViewColumnCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewColumnCollection Columns
        {
            get
            {
                return base.Columns;
            }
        }

        /// <summary>
        /// Used in place of LongHeader when the long label is wider than the client area.
        /// </summary>
        string ShortHeader = "FR";
        string LongHeader = "Fail Rate";

        public FailRateTable() : base()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = false;
            AllowUserToResizeColumns = false;
            AllowUserToResizeRows = false;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Row headers are hidden, but the minimum width of 4 keeps them from taking space if
            // they are ever shown.
            RowHeadersWidth = 4;
            ColumnHeadersVisible = false;
            RowHeadersVisible = false;
            ScrollBars = ScrollBars.None;
            ShowEditingIcon = false;
            BorderStyle = BorderStyle.FixedSingle;
            RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            SelectionMode = DataGridViewSelectionMode.CellSelect;
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            SetupColumns();
            // Sums the heights the same way SetTableSize does, but also sets the width to 143.
            int Height = ColumnHeadersHeight;
            for (int j = 0; j < RowCount; j++)
            {
                Height += GetRowHeight(j);
            }
            Size = new Size(143, Height);
        }

        /// <summary>
        /// Returns the top offset of row Row, which is the header height plus the heights of all
        /// rows above it. With a header of 33 and row 0 at 22, row 1 gives 55, and row 0 gives just
        /// 33.
        /// </summary>
        public int RowLabelHeight(int Row, int LabelHeight)
        {
            int Height = ColumnHeadersHeight;
            for (int j = 0; j < Row; j++)
            {
                Height += GetRowHeight(j);
            }
            return Height;
        }

        private int GetRowHeight(int row) => Rows[row].Height;

        private void SetTableSize()
        {
            int Height = ColumnHeadersHeight;
            for (int j = 0; j < RowCount; j++)
            {
                Height += GetRowHeight(j);
            }
            // Setting Size raises OnResize, which calls this method again. This check ends that
            // second call, because by then the height already matches.
            if (this.Height != Height)
            {
                Size = new Size(Width, Height);
            }
        }

        private void SetupColumns()
        {
            FRColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            FRColumn.HeaderText = LongHeader;
            FRColumn.Name = "Value";
            FRColumn.ReadOnly = true;
            FRColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Cleared first so the grid holds only this one column.
            Columns.Clear();
            Columns.AddRange(FRColumn);
            Rows.Add();
            Rows.Add();
            CenterAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            CenterAlignedHeaderStyle.BackColor = Colors.Transparent.ToColor();
            CenterAlignedHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F);
            CenterAlignedHeaderStyle.ForeColor = Colors.White.ToColor();
            CenterAlignedHeaderStyle.Padding = new Padding(1, 1, 1, 1);
            CenterAlignedHeaderStyle.SelectionBackColor = Colors.Transparent.ToColor();
            CenterAlignedHeaderStyle.SelectionForeColor = Colors.Black.ToColor();
            CenterAlignedHeaderStyle.WrapMode = DataGridViewTriState.False;
            // Sets the starting header height from the header font, by the same rule FontSize
            // uses.
            ColumnHeadersHeight = CenterAlignedHeaderStyle.Font.Height + 20;
            ColumnHeadersDefaultCellStyle = CenterAlignedHeaderStyle;
            CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            CellStyle.BackColor = Colors.Transparent.ToColor();
            CellStyle.Font = new Font("Microsoft Sans Serif", 8.25F);
            CellStyle.ForeColor = Colors.White.ToColor();
            CellStyle.SelectionBackColor = Colors.Transparent.ToColor();
            CellStyle.SelectionForeColor = Colors.Black.ToColor();
            CellStyle.WrapMode = DataGridViewTriState.False;
            DefaultCellStyle = CellStyle;
            // A column's cell style takes precedence over DefaultCellStyle, so the cells are drawn
            // with the header style and its padding.
            FRColumn.DefaultCellStyle = CenterAlignedHeaderStyle;
            FRColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Records which label is showing, so the header text is only reassigned when it needs to
        /// change.
        /// </summary>
        bool UsingShortName = false;

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            using (Graphics G = CreateGraphics())
            {
                Size ClientSize = base.ClientSize;

                // The width the long label has to fit in is the client width minus the horizontal
                // padding.
                int AvailableWidth = ClientSize.Width - Padding.Horizontal;
                SizeF HeaderSize = G.MeasureString(LongHeader, CenterAlignedHeaderStyle.Font);
                // If "Fail Rate" measures 50 pixels and only 40 are available, the header changes
                // to "FR". It changes back once the width reaches 50.
                if (HeaderSize.Width <= AvailableWidth)
                {
                    if (UsingShortName)
                    {
                        FRColumn.HeaderText = LongHeader;
                        UsingShortName = false;
                    }
                }
                else if (!UsingShortName)
                {
                    FRColumn.HeaderText = ShortHeader;
                    UsingShortName = true;
                }
            }
            // Brings the height back into line with the rows after any resize.
            SetTableSize();
        }
    }
}
