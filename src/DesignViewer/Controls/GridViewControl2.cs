/*
 * Shows the properties of a set of selected design objects in an editable DataGridView, with a
 * GridControl2 panel below it that picks the view settings and the filter. The grid holds no data
 * logic of its own: the selected AbstractViewSettings builds the columns, fills the rows from the
 * selected objects, and takes every edit back through FormatRow, FormatCell, ApplyCellValue or
 * OnCellsSelected, together with the current diagnostic. Around that it adds a pop-up list for
 * selection columns, a color dialog and an RGB text box for color columns, clipboard copy, cut and
 * paste, delete, and measured column and row sizing. The fillingGrid flag marks refills so that
 * changes made while filling are not sent back to the view settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Controls.GridView;
using EVRALIX.Controls.GridView.ViewSettings;
using EVRALIX.Project;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;

namespace DesignViewer.Controls
{
    public partial class GridViewControl2 : UserControl
    {
        private GridViewType _viewType;
        /// <summary>
        /// The diagnostic is kept here and on gridControl1, and is passed to every view-settings
        /// call that writes a value.
        /// </summary>
        private WorkbenchDiagnostic _diagnostic;
        private ProjectData _design;
        private SelectedObjectCollection2 _selectedObjects;

        /// <summary>
        /// One color dialog and one overlay text box are created once and reused for every color
        /// cell edit.
        /// </summary>
        private System.Windows.Forms.ColorDialog colorPicker = new ColorDialog();
        private TextBox EditColorTextBox = new TextBox();

        /// <summary>
        /// One borderless form holding one list box serves as the drop-down for every selection
        /// cell. Both are built in InitializeDropDown.
        /// </summary>
        private ListBox _listBox;
        private System.Windows.Forms.Form _dropdownform;
        /// <summary>
        /// True while FillGrid runs. GridView_CellValueChanged checks it, so values written while
        /// filling are not sent back through FormatRow.
        /// </summary>
        private bool fillingGrid;

        /// <summary>
        /// The cell the drop-down list is open for. It is set when the list is shown and cleared by
        /// HideSelectionBoxIfNecessary.
        /// </summary>
        private DataGridViewCell selectionCell;

        private System.ComponentModel.IContainer components;
        private RadSplitContainer splitContainer1;
        private SplitPanel panel1;
        private SplitPanel panel2;
        private GridControl2 gridControl1;
        public DataGridView GridView;
        private DesignViewer.Themes.EDVTheme EDVTheme;

        public GridViewType ViewType
        {
            get { return _viewType; }
            set
            {
                if (_viewType == value)
                    return;
                _viewType = value;
            }
        }


        /// <summary>
        /// A single assignment sets the diagnostic here and on gridControl1. Design then follows
        /// the new diagnostic's Design, and becomes null when the diagnostic is cleared. Setting
        /// the same value again does nothing.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkbenchDiagnostic Diagnostic
        {
            get { return _diagnostic; }
            set
            {
                if (_diagnostic == value)
                    return;
                _diagnostic = gridControl1.Diagnostic = value;
                if (_diagnostic != null)
                    Design = _diagnostic.Design;
                else
                    Design = null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProjectData Design
        {
            get { return _design; }
            set
            {
                if (_design == value)
                    return;
                _design = value;
            }
        }

        /// <summary>
        /// Passes straight through to the grid. Click, double-click and cut handling all check
        /// GridView.ReadOnly before editing.
        /// </summary>
        public bool GridReadOnly
        {
            get { return GridView.ReadOnly; }
            set { GridView.ReadOnly = value; }
        }

        public SelectedObjectCollection2 SelectedObjects
        {
            get { return _selectedObjects; }
        }

        /// <summary>
        /// The grid is refilled before gridControl1 receives the new selection. FillGrid therefore
        /// uses whatever view settings and filter gridControl1 holds at that moment.
        /// </summary>
        public void SetSelectedObject(SelectedObjectCollection2 selectedObjects)
        {
            _selectedObjects = selectedObjects;

            FillGrid();
            gridControl1.SetSelectedObjects(selectedObjects);

        }
        #region Constructors

        /// <summary>
        /// Constructor for the control
        /// </summary>
        public GridViewControl2()
        {
            InitializeComponent();
            // The drop-down form is built once per control and reused. It is shown and hidden
            // rather than recreated.
            InitializeDropDown();
        }

        #endregion

        #region Events 
        
        /// <summary>
        /// If no caller has supplied objects by load time, an empty collection is set.
        /// SetSelectedObject then runs one FillGrid pass, and SelectedObjects is not null after
        /// load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (SelectedObjects == null)
                SetSelectedObject(new SelectedObjectCollection2());
        }

        /// <summary>
        /// Rebuilds the grid from nothing when the content type changes. It clears rows and
        /// columns, lets the view settings create the columns, sorts ascending by the first column,
        /// then fills the rows. With no selection or no view settings, it leaves an empty grid with
        /// no columns.
        /// </summary>
        public void IntializeContentType()
        {
            GridView.Rows.Clear();

            GridView.Columns.Clear();

            if (_selectedObjects == null)
                return;

            // The active view settings always come from gridControl1. This control never holds its
            // own copy.
            AbstractViewSettings vs = gridControl1.SelectedViewSettings;

            if (vs == null)
                return;

            vs.ApplyGridSettings(GridView);

            // Sorting is applied only when the view settings created at least one column, because
            // Sort needs a column to sort by.
            if (GridView.Columns.Count > 0)
                GridView.Sort(GridView.Columns[0], System.ComponentModel.ListSortDirection.Ascending);

            FillGrid();
        }

        /// <summary>
        /// Refills the rows for the current view settings, selection, diagnostic and filter. With
        /// no view settings, or with no selected objects, the rows are cleared. Otherwise the view
        /// settings prepare the grid, apply the selection, color and text columns are made visible,
        /// and the grid is re-measured. fillingGrid is reset on every path out, including both
        /// early returns.
        /// </summary>
        private void FillGrid()
        {
            fillingGrid = true;

            AbstractViewSettings vs = gridControl1.SelectedViewSettings;
            // If no view, just exit...
            if (vs == null)
            {
                GridView.Rows.Clear();
                fillingGrid = false;
                return;
            }

            // PrepareContentsGrid runs before the selection check, so the grid is prepared even
            // when the rows are then cleared.
            vs.PrepareContentsGrid(GridView);

            // If no objects selected, just exit...
            if (SelectedObjects == null)
            {
                GridView.Rows.Clear();
                fillingGrid = false;
                return;
            }

            // The filter text from gridControl1 goes to the view settings with the selection.
            // Which rows appear depends on that call, not on ApplyFilter.
            vs.ApplyGridSelection(GridView, SelectedObjects, Diagnostic, gridControl1.Filter);

            // Columns whose context item has the Color or Text data type are forced visible after
            // every fill. Other columns keep whatever visibility the view settings gave them.
            foreach (DataGridViewColumn column in GridView.Columns)
            {
                GridContextItem item = column.Tag as GridContextItem;
                if (item != null && (item.DataType == GridDataType.Color || item.DataType == GridDataType.Text))
                    column.Visible = true;
            }

            fillingGrid = false;
            AutoSizeGrid();
        }

        /// <summary>
        /// Sizes columns and rows from measured text. A 1x1 bitmap supplies a Graphics, so no
        /// on-screen handle is needed. Each column's width is the largest of its
        /// MinimumColumnWidth, its header text and each cell's formatted text, with 30 added for a
        /// color swatch. If that largest width exceeds MaximumAutoColumnWidth, the column gets the
        /// maximum. Otherwise it gets the width plus 40. For example, minimum 50, header 35 and
        /// widest cell 80, with maximum 100, gives 80 + 40 = 120.
        /// </summary>
        private void AutoSizeGrid()
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    int rowCount = GridView.Rows.Count;

                    // Start with 0 heights...
                    float[] rowMaxHeights = new float[rowCount];
                    for (int r = 0; r < rowCount; r += 1)
                        rowMaxHeights[r] = 0;

                    float colWidth = 0;
                    float maxHeight = 0;

                    // A column may have a tag holding minimal cell size info
                    int columnCount = GridView.Columns.Count;
                    // Layout is suspended while every column width and row height changes, then
                    // resumed once at the end.
                    GridView.SuspendLayout();
                    for (int c = 0; c < columnCount; c += 1)
                    {
                        GridContextItem ci = GridView.Columns[c].Tag as GridContextItem;

                        float columnMinWidth = ci.MinimumColumnWidth;

                        string header = GridView.Columns[c].HeaderText;
                        SizeF headerSize = GridView.Columns[c].HeaderCell.Size;
                        // An empty header is measured as "X", so the column is at least one
                        // character wide.
                        if (string.IsNullOrEmpty(header))
                            header = "X";
                        SizeF colSize = g.MeasureString(header, GridView.DefaultCellStyle.Font, headerSize);
                        colWidth = colSize.Width;
                        if (colWidth > columnMinWidth)
                            columnMinWidth = colWidth;

                        for (int r = 0; r < rowCount; r += 1)
                        {
                            DataGridViewCell cell = GridView.Rows[r].Cells[c];

                            object value = cell.FormattedValue;
                            // A null formatted value resets both measurements to zero, so the
                            // previous cell's size does not carry over to this one.
                            if (value == null)
                            {
                                colWidth = 0;
                                maxHeight = 0;
                            }
                            else
                            {
                                string text = value.ToString();
                                if (string.IsNullOrEmpty(text))
                                    text = "X";

                                // The measuring width is limited to MaximumAutoColumnWidth. Longer
                                // text wraps and is measured as taller, not wider, which feeds the
                                // row heights.
                                SizeF cellSize = g.MeasureString(text, GridView.DefaultCellStyle.Font, ci.MaximumAutoColumnWidth);

                                colWidth = cellSize.Width;
                                maxHeight = cellSize.Height;

                                // The extra 30 pixels leave room for the swatch drawn beside the
                                // RGB text. It is added only when the cell really holds a Color in
                                // a Color column.
                                if (cell.Value is Color && ci.DataType == GridDataType.Color)
                                    colWidth += 30;
                            }

                            if (colWidth > columnMinWidth)
                                columnMinWidth = colWidth;

                            // rowMaxHeights collects the tallest cell in each row across all
                            // columns processed so far.
                            if (maxHeight > rowMaxHeights[r])
                                rowMaxHeights[r] = maxHeight;

                            // After the last column every cell in the row has been measured. The
                            // row's MinimumHeight becomes its tallest cell plus 3 pixels.
                            if (c == columnCount - 1)
                                GridView.Rows[r].MinimumHeight = (int) (rowMaxHeights[r] + 3);
                        }

                        // The cap is compared with the width before the 40-pixel padding is added.
                        if (ci.MaximumAutoColumnWidth < columnMinWidth)
                            GridView.Columns[c].Width = ci.MaximumAutoColumnWidth;
                        else
                            GridView.Columns[c].Width = (int) (columnMinWidth + 40);
                    }
                    GridView.ResumeLayout(true);
                }
            }
        }
        private void AutoSizeColumnWidths(Graphics g)
        {
            // Work with just column widths to avoid Auto size function in GridView,... Make it more responsive
            int columns = GridView.Columns.Count;
            int rows = GridView.Rows.Count;
            for (int c = 0; c < columns; c += 1)
            {
                GridContextItem ci = GridView.Columns[c].Tag as GridContextItem;

                float columnMinWidth = ci.MinimumColumnWidth;

                float colWidth = 0;
                SizeF headerSize = GridView.Columns[c].HeaderCell.Size;
                SizeF colSize = g.MeasureString(GridView.Columns[c].HeaderText, GridView.DefaultCellStyle.Font, headerSize);
                colWidth = colSize.Width;
                if (colWidth > columnMinWidth)
                    columnMinWidth = colWidth;

                for (int r = 0; r < rows; r += 1)
                {
                    object value = GridView.Rows[r].Cells[c].Value;

                    if (value == null)
                        colWidth = 0;

                    else
                    {
                        SizeF size = g.MeasureString(value.ToString(), GridView.DefaultCellStyle.Font);
                        colWidth = size.Width;
                    }

                    if (colWidth > columnMinWidth)
                        columnMinWidth = colWidth;
                }
                if (ci.MaximumAutoColumnWidth < columnMinWidth)
                    GridView.Columns[c].Width = ci.MaximumAutoColumnWidth;
                else
                    GridView.Columns[c].Width = (int) (columnMinWidth + 42);
            }

        }

        private void AutoSizeRowHeights()
        {

        }

        /// <summary>
        /// A content-type change rebuilds the columns as well as the rows.
        /// </summary>
        private void gridControl1_ContentsTypeChanged(object sender, EventArgs e)
        {
            IntializeContentType();
        }

        /// <summary>
        /// A column change only refills the rows. The columns already in the grid are kept and
        /// prepared again by FillGrid.
        /// </summary>
        private void gridControl1_ContentColumnsChanged(object sender, EventArgs e)
        {
            FillGrid();
        }

        private void PaintDropDownButton(Graphics g, Rectangle cellbounds)
        {
            int h = cellbounds.Height;
            if (h > 21)
            {
                using (SolidBrush bkgrBrush = new SolidBrush(Color.FromArgb(109, 109, 109)))
                {
                    g.FillRectangle(bkgrBrush, cellbounds.Left + cellbounds.Width - 24, cellbounds.Top, 21, cellbounds.Height - 1);
                }
                g.DrawLine(SystemPens.ControlLight, cellbounds.Left + cellbounds.Width - 21, cellbounds.Top,
                    cellbounds.Left + cellbounds.Width - 21, cellbounds.Top + cellbounds.Height - 2);
                g.DrawLine(SystemPens.ControlLight, cellbounds.Left + cellbounds.Width - 21, cellbounds.Top,
                    cellbounds.Left + cellbounds.Width - 2, cellbounds.Top);

                int triangleCenter = cellbounds.Left + cellbounds.Width - 11;
                int triangleMiddle = cellbounds.Top + cellbounds.Height / 2 - 2;

                g.DrawImage(Properties.Resources.GridViewDownArrow, triangleCenter, triangleMiddle);

                using (Pen lightPen = new Pen(Color.FromArgb(211, 211, 211)))
                {
                    g.DrawLine(lightPen, cellbounds.Left + cellbounds.Width - 20, cellbounds.Top + cellbounds.Height - 2,
                       cellbounds.Left + cellbounds.Width - 2, cellbounds.Top + cellbounds.Height - 2);
                    g.DrawLine(lightPen, cellbounds.Left + cellbounds.Width - 2, cellbounds.Top, cellbounds.Left + cellbounds.Width - 2,
                        cellbounds.Top + cellbounds.Height - 2);
                }
            }
        }

        /// <summary>
        /// Data errors raised by the grid are passed to the exception logger's debug display.
        /// </summary>
        private void GridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            EVRALIX.ExceptionLogger.ShowDebugException(e.Exception);
        }

        /// <summary>
        /// Sets up a borderless, taskbar-free form with no control box to act as the drop-down.
        /// AutoScaleMode None keeps the exact pixel sizes set in GridView_CellMouseClick from being
        /// rescaled. The list box is the form's active control, and losing focus hides the form.
        /// </summary>
        private void InitializeDropDown()
        {
            _dropdownform = new System.Windows.Forms.Form();
            _dropdownform.AutoScaleMode = AutoScaleMode.None;
            _dropdownform.FormBorderStyle = FormBorderStyle.None;
            _dropdownform.SizeGripStyle = SizeGripStyle.Hide;
            _dropdownform.ShowInTaskbar = false;
            _dropdownform.ControlBox = false;
            _dropdownform.MaximizeBox = false;

            _listBox = new ListBox();
            _listBox.LostFocus += new EventHandler(_listBox_LostFocus);

            _dropdownform.Controls.Add(_listBox);
            _dropdownform.ActiveControl = _listBox;
        }

        /// <summary>
        /// Hides the list when focus leaves it and either the grid is not focused, nothing is
        /// selected, or the selected cell is not the one the list was opened for. Focus returning
        /// to that same cell leaves the list open.
        /// </summary>
        private void _listBox_LostFocus(object sender, EventArgs e)
        {
            if (!GridView.Focused || GridView.SelectedCells == null || GridView.SelectedCells.Count == 0)
            {
                HideSelectionBoxIfNecessary();
            }

            if (GridView.SelectedCells != null && GridView.SelectedCells.Count > 0 && (selectionCell == null || GridView.SelectedCells[0] != selectionCell))
            {
                HideSelectionBoxIfNecessary();
            }
        }

        /// <summary>
        /// The selection handler is detached before the items are cleared, so clearing the list
        /// cannot run ListBox_SelectedIndexChanged and write a value into the grid.
        /// </summary>
        private void HideSelectionBoxIfNecessary()
        {
            if (_dropdownform.Visible)
            {
                _listBox.SelectedIndexChanged -= new EventHandler(ListBox_SelectedIndexChanged);
                selectionCell = null;
                _dropdownform.Hide();
                _listBox.Items.Clear();
            }
        }
        /// <summary>
        /// Decides on each click whether to open, toggle or close the drop-down. Header clicks,
        /// non-left buttons, and non-selection or read-only columns close it. Null and color cells
        /// return early. Only a left click in the rightmost 24 pixels of an editable selection cell
        /// opens it, and a second such click while it is open closes it.
        /// </summary>
        private void GridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            int maxDropDownCount = 25;
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            // A click on a different cell closes a list that was opened for another cell, before
            // the rest of the checks run.
            if (_dropdownform.Visible && selectionCell != GridView.CurrentCell)
            {
                HideSelectionBoxIfNecessary();
            }
            if (e.Button != MouseButtons.Left) // only respond to left click
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            GridContextItem item = GridView.Columns[e.ColumnIndex].Tag as GridContextItem;
            if (item == null)
                return;

            DataGridViewCell cell = GridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Null and color cells never open the list. An open list is closed here only when the
            // column is editable.
            if (cell.Value == null || item.DataType == GridDataType.Color)
            {
                if (!item.ReadOnly)
                    HideSelectionBoxIfNecessary();
                return;
            }

            if (!item.IsSelection || item.ReadOnly || GridView.ReadOnly)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            // e.X is measured from the cell's left edge. With a 120-pixel column, only clicks at X
            // 97 to 120 reach the code that opens the list.
            int x = GridView.Columns[e.ColumnIndex].Width;
            if (e.X <= x - 24)
                return;

            if (_dropdownform.Visible)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            _listBox.Items.Clear();

            // The choices come from the column's context item for this cell. The display text uses
            // ValueToString when it is set, otherwise ToString, and a null value shows as empty
            // text.
            foreach (object value in item.GetComboBoxItemsForCell(cell))
            {
                string valueString;
                if (item.ValueToString != null)
                    valueString = item.ValueToString(value);
                else
                {
                    if (value != null)
                        valueString = value.ToString();
                    else
                        valueString = string.Empty;
                }
                ListBoxItem drpitem = new ListBoxItem(value, valueString);
                _listBox.Items.Add(drpitem);
            }

            // Measures up to the first 25 items: the widest text sets the form width, and the
            // summed text heights are kept in height.
            Graphics graphics = CreateGraphics();
            float maxWidth = 0, height = 0;
            for (int rowindex = 0; rowindex < 25; rowindex++)
            {
                // get the maximum size of all the values in the control.                               
                if (rowindex >= _listBox.Items.Count)
                    break;

                ListBoxItem drpitem = _listBox.Items[rowindex] as ListBoxItem;
                if (drpitem != null)
                {
                    SizeF s = graphics.MeasureString(drpitem.Text, GridView.DefaultCellStyle.Font);
                    if (maxWidth < s.Width)
                        maxWidth = s.Width;

                    height += s.Height;
                }
            }
            maxWidth += 5; //small margin to ensure proper width.
            height += 1;
            int itemCount = _listBox.Items.Count;
            if (itemCount > maxDropDownCount)
                itemCount = maxDropDownCount;

            // The height allows at most 25 rows. For example, 30 items with an ItemHeight of 13
            // give 13 * 25 + 4 = 329. Setting MinimumSize and MaximumSize to the same value fixes
            // the form at that size.
            int listHeight = _listBox.ItemHeight * itemCount + 4; // extra for button and scrollbar
            _dropdownform.Size = _dropdownform.MaximumSize = _dropdownform.MinimumSize = new Size((int) maxWidth, listHeight);
            _listBox.Size = _dropdownform.ClientSize;
            _listBox.Refresh();
            _dropdownform.Refresh();
            // The selection handler is attached only after the list is filled and sized, so
            // filling the list does not write to the grid.
            _listBox.SelectedIndexChanged += new EventHandler(ListBox_SelectedIndexChanged);

            // Finds the cell's position on screen. It starts after the row headers, adds the
            // widths of the columns to the left and the heights of the rows up to and including
            // the clicked row, then subtracts the scroll offsets. The list therefore opens just
            // below the clicked cell.
            Point origin = GridView.PointToScreen(new Point(0, 0));
            int left = GridView.RowHeadersWidth;
            int top = GridView.ColumnHeadersHeight;
            for (int c = 0; c < e.ColumnIndex; c += 1)
                left += GridView.Columns[c].Width;
            for (int r = 0; r <= e.RowIndex; r += 1)
                top += GridView.Rows[r].Height;
            top -= GridView.VerticalScrollingOffset;
            left -= GridView.HorizontalScrollingOffset;

            selectionCell = cell;
            _dropdownform.StartPosition = FormStartPosition.Manual;
            _dropdownform.Location = new Point(origin.X + left + 3, origin.Y + top);

            // Passing GridView as owner ties the drop-down form to the grid's window.
            if (!_dropdownform.Visible)
                _dropdownform.Show(GridView);

            _dropdownform.Size = new Size((int) maxWidth, (int) height);
        }

        /// <summary>
        /// Edits a color cell on a left double-click when neither the grid nor the column is
        /// read-only. Within 21 pixels of the cell's left edge, it opens the color dialog.
        /// Elsewhere, it lays a text box over the cell, 90 pixels in from its left edge, holding
        /// the color as RGB text. The text box is read back by ProcessEditColorTextBox.
        /// </summary>
        private void GridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            GridContextItem item = GridView.Columns[e.ColumnIndex].Tag as GridContextItem;
            if (e.Button != MouseButtons.Left)
                return;

            if (item == null || GridView.ReadOnly || item.ReadOnly || item.DataType != GridDataType.Color)
                return;

            object o = GridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (!(o is Color))
                return;

            Color color = (Color) o;
            if (e.X < 21)
            {
                colorPicker.Color = color;
                // A cancelled dialog, or a color equal to the current one, leaves the cell
                // untouched, so CellValueChanged does not fire.
                if (colorPicker.ShowDialog(this) != DialogResult.OK)
                    return;

                if (color.Equals(colorPicker.Color))
                    return;

                GridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = colorPicker.Color;
                GridView.InvalidateCell(e.ColumnIndex, e.RowIndex);
            }
            else
            {
                // This y is the top of the cell, from the row heights before the clicked row, so
                // the text box covers the cell. The drop-down instead opens below its cell.
                int y = GridView.ColumnHeadersHeight;
                for (int r = 0; r < e.RowIndex; r += 1)
                {
                    y += GridView.Rows[r].Height;
                }

                int x = GridView.RowHeadersWidth;
                for (int c = 0; c < e.ColumnIndex; c += 1)
                {
                    x += GridView.Columns[c].Width;
                }
                x -= GridView.HorizontalScrollingOffset;
                y -= GridView.VerticalScrollingOffset;

                // The row and column are stored in the text box's Tag. ProcessEditColorTextBox
                // reads them back expecting two integers separated by '|'.
                EditColorTextBox.Tag = string.Format(StringResolver.GetString(17765), e.RowIndex, e.ColumnIndex);
                EditColorTextBox.Text = string.Format(StringResolver.GetString(17753), color.R, color.G, color.B);
                // The LostFocus handler is attached for each edit. ProcessEditColorTextBox
                // detaches it when the edit ends.
                EditColorTextBox.LostFocus += new EventHandler(EditColorTextBox_LostFocus);
                EditColorTextBox.Top = y;
                EditColorTextBox.Left = x + 90;
                EditColorTextBox.Width = GridView.Columns[e.ColumnIndex].Width - 90;
                EditColorTextBox.Height = GridView.Rows[e.RowIndex].Height - 1;

                GridView.Controls.Add(EditColorTextBox);
                GridView.InvalidateCell(e.ColumnIndex, e.RowIndex);
                EditColorTextBox.Focus();
            }

        }

        private void EditColorTextBox_LostFocus(object sender, EventArgs e)
        {
            ProcessEditColorTextBox();
        }

        /// <summary>
        /// Commits the overlay text box. The do/while(false) lets each failed check break straight
        /// to removing the box, so the box is removed on success and on every failure. The text
        /// must be three '|'-separated integers from 0 to 255. For example, "10|20|30" sets the
        /// cell to that color, while "10|20|300" shows the range error and leaves the cell
        /// unchanged.
        /// </summary>
        private void ProcessEditColorTextBox()
        {
            // The handler is detached first, so removing the box, which can move focus, does not
            // call this method again.
            EditColorTextBox.LostFocus -= new EventHandler(EditColorTextBox_LostFocus);

            int row = -1;
            int column = -1;
            int r, g, b;
            string tag = EditColorTextBox.Tag as string;
            string text = EditColorTextBox.Text;
            // Empty entries are dropped, so a doubled separator does not produce an extra value.
            string[] values = tag.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            do
            {
                if (values.Length != 2)
                    break;
                if (!int.TryParse(values[0], out row))
                    break;
                if (!int.TryParse(values[1], out column))
                    break;

                values = text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                if (values.Length != 3)
                {
                    MessageBox.Show(this, StringResolver.GetString(16787), StringResolver.GetString(24255), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }

                if (!int.TryParse(values[0], out r) || !int.TryParse(values[1], out g) || !int.TryParse(values[2], out b))
                {
                    MessageBox.Show(this, StringResolver.GetString(16452), StringResolver.GetString(16502), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }

                if (r < 0 || g < 0 || b < 0 || r > 255 || g > 255 || b > 255)
                {
                    MessageBox.Show(this, StringResolver.GetString(18252), StringResolver.GetString(16502), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }
                GridView.Rows[row].Cells[column].Value = Color.FromArgb(r, g, b);
                GridView.InvalidateCell(column, row);
            }
            while (false);

            GridView.Controls.Remove(EditColorTextBox);
        }

        //User selected an option from the dropdown listbox
        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // don't want enter dropdown loop
            _listBox.SelectedIndexChanged -= new EventHandler(ListBox_SelectedIndexChanged);

            // Applies the chosen item to every selected cell, or to selectionCell alone when
            // nothing is selected. With view settings, each cell goes through FormatCell with its
            // own column's context item and row tag. Without them, the item's value is written
            // directly and the cell is repainted. The list is then hidden and emptied.
            ListBoxItem item = ((ListBox) sender).SelectedItem as ListBoxItem;
            AbstractViewSettings vs = gridControl1.SelectedViewSettings;
            if (item != null && selectionCell != null)
            {
                //if multiple rows were selected, update them properly
                if (GridView.SelectedCells.Count > 0)
                {
                    // Every selected cell receives the value, including cells in columns other
                    // than the one whose list was opened.
                    foreach (DataGridViewCell cell in GridView.SelectedCells)
                    {
                        if (vs != null)
                        {
                            GridContextItem temp = GridView.Columns[cell.ColumnIndex].Tag as GridContextItem;
                            object o = GridView.Rows[cell.RowIndex].Tag;
                            vs.FormatCell(cell, o, temp, item.Item, this.Diagnostic);
                            continue;
                        }
                        cell.Value = item.Item;
                        GridView.InvalidateCell(cell);
                    }
                }
                else
                {
                    if (vs != null)
                    {
                        GridContextItem gitem = GridView.Columns[selectionCell.ColumnIndex].Tag as GridContextItem;
                        object o = GridView.Rows[selectionCell.RowIndex].Tag;

                        vs.FormatCell(selectionCell, o, gitem, item.Item, this.Diagnostic);
                    }
                    else
                    {
                        selectionCell.Value = item.Item;
                        GridView.InvalidateCell(selectionCell);
                    }
                }
            }
            // The selection handler was already detached on entry, so clearing the items here does
            // not run this method again.
            _dropdownform.Hide();
            _listBox.Items.Clear();
        }

        /// <summary>
        /// Sends a user edit back to the view settings through FormatRow, with the row's tag, the
        /// column's context item and the new value. Nothing is sent during FillGrid, when there are
        /// no view settings, or when the row tag or the context item is missing.
        /// </summary>
        private void GridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!fillingGrid)
            {
                AbstractViewSettings vs = gridControl1.SelectedViewSettings;
                if (vs == null)
                    return;

                object rowTag = GridView.Rows[e.RowIndex].Tag;
                GridContextItem item = GridView.Columns[e.ColumnIndex].Tag as GridContextItem;
                object o = GridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

                if (rowTag != null && item != null)
                    vs.FormatRow(GridView.Rows[e.RowIndex], rowTag, item, o, this.Diagnostic);
            }
        }
        /// <summary>
        /// In cut mode, SelectedCellsString also clears the editable cells. The text is stored on
        /// the clipboard under a data format named by a resource string.
        /// </summary>
        private void CopyContents(bool isCut)
        {
            string clipboard = SelectedCellsString(isCut);
            Clipboard.SetData(StringResolver.GetString(24093), clipboard);
        }

        /// <summary>
        /// Pastes clipboard text as a block starting at the top-left selected cell. Rows are split
        /// on any newline style with empty lines dropped, and cells are split on tabs. Each pasted
        /// row writes from the first selected column onward, however many columns the selection
        /// spans. The block repeats downward until the last selected row is covered. For example,
        /// with rows 2 to 6 selected and two clipboard rows, rows 2 to 7 are written in three
        /// passes.
        /// </summary>
        private void PasteContents()
        {
            if (GridView.SelectedCells.Count == 0)
                return;

            AbstractViewSettings vs = gridControl1.SelectedViewSettings;
            if (vs == null)
                return;
            // check to see which cells are actually selected
            List<DataGridViewCell> list = new List<DataGridViewCell>(GridView.SelectedCells.Count);
            foreach (DataGridViewCell cell in GridView.SelectedCells)
                list.Add(cell);

            // Sorting by row and then column makes list[0] the top-left cell and the last entry
            // the lowest selected row.
            list.Sort(CompareRowsThanColumns);

            int i = -1;
            int firstRow = -1;
            int firstColumn = -1;
            int lastRow = -1;
            firstRow = list[0].RowIndex;
            firstColumn = list[0].ColumnIndex;
            lastRow = list[list.Count - 1].RowIndex;
            int rowIndex = firstRow;
            i = firstColumn;

            IDataObject clipObj = Clipboard.GetDataObject();
            // Reads the standard "Text" clipboard format. If no text is present, nothing is
            // pasted.
            string clipboard = (string) clipObj.GetData("Text");

            if (clipboard == null)
                return;

            string[] allrows = clipboard.Replace("\r\n", "\n").Replace("\r", "\n").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<string[]> cellsRA = new List<string[]>(allrows.Length);

            foreach (string row in allrows)
                cellsRA.Add(row.Split('\t'));

            if (cellsRA.Count == 0)
                return;

            do
            {
                foreach (string[] rowCells in cellsRA)
                {
                    i = firstColumn;
                    foreach (string s in rowCells)
                    {
                        // The view settings convert each string and store it in the grid.
                        vs.ApplyCellValue(GridView, rowIndex, i, s, this.Diagnostic);
                        i += 1;
                    }
                    rowIndex += 1;
                }
            } while (rowIndex <= lastRow);
        }

        /// <summary>
        /// Delete passes the whole selection to the view settings' OnCellsSelected with the
        /// diagnostic. This method does not change the grid itself.
        /// </summary>
        private void DeleteContents()
        {
            if (GridView.SelectedCells.Count == 0)
                return;

            AbstractViewSettings vs = gridControl1.SelectedViewSettings;
            if (vs == null)
                return;

            vs.OnCellsSelected(Diagnostic, GridView.SelectedCells);
        }

        /// <summary>
        /// Orders cells by row, then by column. This makes copied text and the paste anchor follow
        /// row-major order whatever order SelectedCells returns.
        /// </summary>
        private int CompareRowsThanColumns(DataGridViewCell c1, DataGridViewCell c2)
        {
            int x = c1.RowIndex;
            int y = c2.RowIndex;

            int result = x.CompareTo(y);

            if (result != 0)
                return result;

            x = c1.ColumnIndex;
            y = c2.ColumnIndex;

            result = x.CompareTo(y);

            return result;
        }

        /// <summary>
        /// Turns the selection into tab-separated text with CRLF between rows. Colors use one
        /// resource format for opaque colors and one that includes alpha for the rest. ViewCategory
        /// values are written as their ID, and null as empty. A value containing CRLF is written
        /// only in quoted form. In cut mode, with a grid that is not read-only, each editable
        /// non-selection cell is reset to a default value for its DataType.
        /// </summary>
        private string SelectedCellsString(bool isCut)
        {
            int count = 0;
            bool nonemptyCells = false;
            int prevRow = -1;
            StringBuilder s = new StringBuilder();

            // check to see which cells are actually selected
            List<DataGridViewCell> list = new List<DataGridViewCell>(GridView.SelectedCells.Count);
            foreach (DataGridViewCell cell in GridView.SelectedCells)
                list.Add(cell);

            list.Sort(CompareRowsThanColumns);

            foreach (DataGridViewCell cell in list)
            {
                // A tab goes between cells of the same row. A CRLF starts each new row. The first
                // cell gets neither.
                if (prevRow != -1)
                {
                    if (prevRow == cell.RowIndex)
                        s.Append("\t");
                    else
                    {
                        s.Append("\r\n");
                        prevRow = cell.RowIndex;
                    }
                }
                else
                    prevRow = cell.RowIndex;

                string value;
                if (cell.Value is Color)
                {
                    Color color = (Color) cell.Value;
                    // An alpha of 255 means fully opaque, so the shorter three-component format is
                    // used. Any other alpha uses the format that also includes A.
                    if (color.A == 255)
                        value = string.Format(StringResolver.GetString(21560), color.R, color.G, color.B);
                    else
                        value = string.Format(StringResolver.GetString(21167), color.A, color.R, color.G, color.B);
                }
                else if (cell.Value is ViewCategory)
                {
                    int id = ((ViewCategory) cell.Value).ID;
                    value = id.ToString();
                }
                else
                    value = (cell.Value == null) ? string.Empty : cell.Value.ToString();
                if (!value.Contains("\r\n"))
                    s.Append(value);

                GridContextItem item = GridView.Columns[cell.ColumnIndex].Tag as GridContextItem;

                // count includes every cell processed in cut mode, whether or not it is cleared.
                if (isCut && !GridView.ReadOnly)
                {
                    count += 1;

                    // Only the listed data types are reset. Color and any other type keep their
                    // value even though the cell counts as editable.
                    if (item.ReadOnly == false && item.IsSelection == false)
                    {
                        switch (item.DataType)
                        {
                            case GridDataType.String:
                                cell.Value = string.Empty;
                                break;
                            case GridDataType.Boolean:
                                cell.Value = false;
                                break;
                            case GridDataType.Float:
                                cell.Value = 0d;
                                break;
                            case GridDataType.Integer:
                                cell.Value = 0;
                                break;
                            case GridDataType.Date:
                                cell.Value = new DateTime();
                                break;
                            case GridDataType.Unit:
                                cell.Value = 0d;
                                break;
                            case GridDataType.Time:
                                cell.Value = 0d;
                                break;
                            default:
                                break;
                        }
                        // Each processed cell overwrites this flag, so after the loop it reflects
                        // only the last cell in row-major order.
                        nonemptyCells = true;
                    }
                    else
                        nonemptyCells = false;
                }
                // A value that contains CRLF is appended only here, wrapped in the
                // resource-defined quoting, instead of as a plain copy.
                if (value.Contains("\r\n"))
                {
                    value = value.Replace(StringResolver.GetString(21128), "");
                    value = value.Replace(StringResolver.GetString(21142), StringResolver.GetString(21187));

                    s.Append(string.Concat(StringResolver.GetString(21142), value, StringResolver.GetString(21142)));

                }
            }

            // A cut can shorten values, so columns and rows are measured again.
            if (isCut == true)
                AutoSizeGrid();

            if (nonemptyCells == true)
            {
                // The plural suffix is "s" when more than one cell was processed, otherwise a
                // space.
                string notification = string.Format(StringResolver.GetString(21014), count > 1 ? "s" : " ");
                MessageBox.Show(this, notification, StringResolver.GetString(21493), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            return s.ToString();
        }

        /// <summary>
        /// Ctrl+C, Ctrl+X, Ctrl+V and Delete go to this control's clipboard and delete handlers.
        /// Each is marked handled so the grid does not process the key further.
        /// </summary>
        private void GridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                CopyContents(false);
                e.Handled = true;
                return;
            }

            if (e.Control && e.KeyCode == Keys.X)
            {
                CopyContents(true);
                e.Handled = true;
                return;
            }

            if (e.Control && e.KeyCode == Keys.V)
            {
                PasteContents();
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                DeleteContents();
                e.Handled = true;
            }

        }

        /// <summary>
        /// Prepares the grid's text editor when editing starts. Multiline follows the context item
        /// of the first selected cell's column. The editor and its parent get the window background
        /// and no padding, and the editor is moved to the top-left of its parent.
        /// </summary>
        private void GridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox textBox = e.Control as TextBox;
            if (textBox == null)
                return;

            if (GridView.SelectedCells.Count > 0 && GridView.SelectedCells[0].ColumnIndex >= 0)
            {
                GridContextItem item = GridView.Columns[GridView.SelectedCells[0].ColumnIndex].Tag as GridContextItem;
                if ((item != null))
                    (e.Control as TextBox).Multiline = item.Multiline;
            }

            (e.Control as TextBox).BackColor = SystemColors.Window;
            e.Control.Padding = new Padding(0);
            e.Control.Location = new Point(0, 0);

            if (e.Control.Parent != null)
                e.Control.Parent.BackColor = SystemColors.Window;
            e.Control.Parent.Padding = new Padding(0);
        }

        /// <summary>
        /// Colors the background of unselected data cells. The column's DefaultColor is used unless
        /// ValueColors is set, in which case GetColorForValue picks a color from the cell's value.
        /// An empty color keeps the style's own background.
        /// </summary>
        private void GridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || (e.State & DataGridViewElementStates.Selected) != 0)
                return;
            GridContextItem item = GridView.Columns[e.ColumnIndex].Tag as GridContextItem;
            if (item == null)
                return;
            Color back = item.ValueColors == null ? item.DefaultColor : item.GetColorForValue(e.Value);
            if (!back.IsEmpty)
                e.CellStyle.BackColor = back;
        }

        /// <summary>
        /// Converts cell values to display text. Color columns show the color's RGB through a
        /// resource format. Other columns use the context item's ValueToString. Columns with no
        /// context item, or with no delegate that are not Color, use the grid's default formatting.
        /// FormattingApplied stops the grid from converting the value again.
        /// </summary>
        private void GridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0)
                return;
            GridContextItem item = GridView.Columns[e.ColumnIndex].Tag as GridContextItem;
            if (item == null)
                return;
            ToStringDelegate toStringDelegate = item.ValueToString;
            if (toStringDelegate == null && item.DataType != GridDataType.Color)
                return;
            if (item.DataType == GridDataType.Color)
            {
                if (e.Value is Color)
                {
                    Color color = (Color) e.Value;
                    e.Value = string.Format(StringResolver.GetString(11744), color.R, color.G, color.B);
                }
            }
            else
            {
                e.Value = item.ValueToString(e.Value);
            }
            e.FormattingApplied = true;
        }

        private void gridControl1_FilterChanged(object sender, EventArgs e)
        {
            FillGrid();
        }

        /// <summary>
        /// Shows or hides rows by the filter text, checked against the column of the first selected
        /// cell. Rows with a null value are hidden. Other rows stay visible when their ToString
        /// contains the filter, compared case-sensitively. An empty filter shows every row. With a
        /// filter but no selection, rows are left as they are.
        /// </summary>
        public void ApplyFilter()
        {
            string filter = gridControl1.Filter;

            if (string.IsNullOrEmpty(filter))
            {
                foreach (DataGridViewRow row in GridView.Rows)
                {
                    row.Visible = true;
                }
            }
            else
            {
                if (GridView.SelectedCells.Count == 0)
                    return;

                int columnIndexToCheck = GridView.SelectedCells[0].ColumnIndex;
                if (columnIndexToCheck < 0)
                    return;

                foreach (DataGridViewRow row in GridView.Rows)
                {
                    object value = row.Cells[columnIndexToCheck].Value;
                    if (value == null)
                    {
                        row.Visible = false;
                    }
                    else
                    {
                        string valueText = value.ToString();
                        row.Visible = valueText.Contains(filter);
                    }
                }
            }
        }

        /// <summary>
        /// Leaving a cell while the color text box is in the grid commits it, in case focus moves
        /// without raising its LostFocus.
        /// </summary>
        private void GridView_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (GridView.Controls.Contains(EditColorTextBox))
            {
                ProcessEditColorTextBox();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a horizontal split container with the grid filling the upper panel
        /// and gridControl1 in a lower panel fixed at 100 pixels. The column headers use a
        /// wrapping, left-aligned style, and all of the grid's and gridControl1's event handlers
        /// are wired. Control names come from resource strings.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new Telerik.WinControls.UI.RadSplitContainer();
            this.panel1 = new Telerik.WinControls.UI.SplitPanel();
            this.panel2 = new Telerik.WinControls.UI.SplitPanel();
            this.GridView = new System.Windows.Forms.DataGridView();
            this.gridControl1 = new GridControl2();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridView)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.SplitPanels.Add(this.panel1);
            this.splitContainer1.SplitPanels.Add(this.panel2);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = StringResolver.GetString(9948);
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Size = new System.Drawing.Size(600, 400);
            this.splitContainer1.SplitterWidth = 4;
            this.splitContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.GridView);
            this.panel1.Name = StringResolver.GetString(10673);
            this.panel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Fill;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.gridControl1);
            this.panel2.Name = StringResolver.GetString(10548);
            this.panel2.SizeInfo.AbsoluteSize = new System.Drawing.Size(0, 100);
            this.panel2.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
            // 
            // GridView
            // 
            this.GridView.AllowUserToAddRows = false;
            this.GridView.AllowUserToDeleteRows = false;
            this.GridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.GridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.GridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font(StringResolver.GetString(10439), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.GridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.GridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridView.Location = new System.Drawing.Point(0, 0);
            this.GridView.Name = StringResolver.GetString(8455);
            this.GridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.GridView.RowTemplate.MinimumHeight = 16;
            this.GridView.ShowEditingIcon = false;
            this.GridView.ShowRowErrors = false;
            this.GridView.Size = new System.Drawing.Size(600, 4);
            this.GridView.TabIndex = 2;
            this.GridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.GridView_CellFormatting);
            this.GridView.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridView_CellLeave);
            this.GridView.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GridView_CellMouseClick);
            this.GridView.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GridView_CellMouseDoubleClick);
            this.GridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.GridView_CellPainting);
            this.GridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridView_CellValueChanged);
            this.GridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.GridView_DataError);
            this.GridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.GridView_EditingControlShowing);
            this.GridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridView_KeyDown);
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Filter = null;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.Name = StringResolver.GetString(9390);
            this.gridControl1.Size = new System.Drawing.Size(600, 96);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.UpdatingTreeControl = false;
            this.gridControl1.ContentsTypeChanged += new System.EventHandler(this.gridControl1_ContentsTypeChanged);
            this.gridControl1.ContentColumnsChanged += new System.EventHandler(this.gridControl1_ContentColumnsChanged);
            this.gridControl1.FilterChanged += new System.EventHandler(this.gridControl1_FilterChanged);
            // 
            // GridViewControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer1);
            this.Name = StringResolver.GetString(16007);
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
