/*
 * A user control that shows a selected set of objects in a grid and lets the user edit them in
 * place. gridControl1 supplies the active view settings and filter: SetSelectedObjects hands it
 * the collection and then FillGrid has those settings write the rows. Its events drive two refresh
 * paths: a contents-type change rebuilds columns and rows through ApplyViewSettings, while a
 * column or filter change only refills through FillGrid. Edits come from a drop-down list for
 * selection columns, a colour dialog or "R,G,B" text box for colour columns, and Ctrl+C/X/V and
 * Delete. The fillingGrid flag keeps values written during a fill from being sent back through the
 * view settings as user edits.
 */
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Controls;
using EVRALIX.Controls.GridView.ViewSettings;
using EVRALIX.Project;
using EVRALIX.Project.Views;
using EVRALIX.Utilities;
using EVRALIX.Workbench.Theme;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ListSortDirection = System.ComponentModel.ListSortDirection;
using Point = System.Drawing.Point;

namespace EVRALIX.Controls.GridView
{
    /// <summary>
    /// Control that contains a view grid.
    /// </summary>
    internal partial class GridViewControl : UserControl
    {
        #region Class Data Members

        /// <summary>
        /// Colour dialog opened by a double-click on a colour cell's swatch area; it is preset with
        /// the cell's current colour before being shown.
        /// </summary>
        private ColorDialog colorPicker;
        /// <summary>
        /// Backing value for ViewType; it is only stored here and read back by the getter.
        /// </summary>
        private GridViewType _viewType;

        /// <summary>
        /// Diagnostic whose data is shown in the grid.
        /// </summary>
        private EVRALIX.Workbench.WorkbenchDiagnostic _diagnostic;

        /// <summary>
        /// View Project which contains all view data.
        /// </summary>
        private EVRALIX.Project.ProjectData _design;

        /// <summary>
        /// Objects that are shown in the grid.
        /// </summary>
        private EVRALIX.Collections.SelectedObjects.SelectedObjectCollection2 _selectedObjects;

        /// <summary>
        /// Images added by BuildImageList in a fixed order, so each image's index is its position
        /// in that list (0 to 8).
        /// </summary>
        private ImageList nodeImages;
        /// <summary>
        /// List inside the drop-down form; each entry is a ListBoxItem pairing a raw choice with
        /// its display text.
        /// </summary>
        private ListBox  _listBox;
        /// <summary>
        /// Borderless, taskbar-less form holding _listBox; it is shown owned by the grid just below
        /// the clicked cell.
        /// </summary>
        private Form       _dropdownform;
        /// <summary>
        /// True while FillGrid writes cell values, so GridView_CellValueChanged ignores them
        /// instead of passing them to FormatRow as edits.
        /// </summary>
        private bool fillingGrid;
        /// <summary>
        /// Cell the open drop-down will write to; cleared when the drop-down is hidden and compared
        /// with the current cell to decide whether to hide it.
        /// </summary>
        private DataGridViewCell selectionCell;
        /// <summary>
        /// Overlay text box for typing a colour as "R,G,B"; its Tag carries the target cell as
        /// "row,col".
        /// </summary>
        private TextBox EditColorTextBox;



        #endregion

        public GridViewControl()
        {
            // Creates the grid, the split container and gridControl1, and wires all of the grid's
            // event handlers.
            InitializeComponent();
        }

        #region Properties

        public GridViewType ViewType
        {
            get { return _viewType; }
            set
            {
                // Assigning the same value again leaves the field untouched.
                if (_viewType == value) return;

                _viewType = value;
            }
        }

        /// <summary>
        /// Diagnostic whose data is shown in the grid.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EVRALIX.Workbench.WorkbenchDiagnostic Diagnostic
        {
            get { return _diagnostic; }
            set
            {
                // Same-value assignments return early, so gridControl1 and Design are only touched
                // on a real change.
                if (_diagnostic == value) return;

                // gridControl1 receives the same diagnostic, so both controls work on one
                // diagnostic at all times.
                _diagnostic = gridControl1.Diagnostic = value;

                // Design is derived from the diagnostic; a null diagnostic clears it. The grid
                // itself is not refilled here.
                if (_diagnostic != null) Design = _diagnostic.Design;
                else Design = null;
            }
        }

        /// <summary>
        /// View Project which contains all view data.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProjectData Design
        {
            get { return _design; }
            set
            {
                // Setting the same project again is a no-op.
                if (_design == value) return;
                _design = value;
            }
        }

        /// <summary>
        /// true  - make grid read only
        /// false - allow editting of grid cell items
        /// </summary>
        public bool GridReadOnly
        {
            // Passes straight through to the grid; the click, double-click and cut paths each
            // check DataGrid.ReadOnly before changing cells.
            get { return DataGrid.ReadOnly; }
            set { DataGrid.ReadOnly = value; }
        }

        public SelectedObjectCollection2 SelectedObjects
        {
            // Only SetSelectedObjects changes this collection; OnLoad installs an empty one if
            // none was set.
            get { return _selectedObjects; }
        }

        public void SetSelectedObjects(SelectedObjectCollection2 selectedObjects)
        {
            // gridControl1 gets the collection before FillGrid reads
            // gridControl1.SelectedViewSettings and Filter.
            _selectedObjects = selectedObjects;
            gridControl1.ApplySelectedObjects(selectedObjects);
            FillGrid();
        }

        #endregion

        #region Form Events

        protected override void OnLoad(EventArgs e)
        {
            // Lets the base class raise Load before the default selection is applied.
            base.OnLoad(e);

            // An empty collection keeps SelectedObjects non-null and runs one initial fill through
            // SetSelectedObjects.
            if (SelectedObjects == null)
                SetSelectedObjects(new SelectedObjectCollection2());
        }

        #endregion

        #region GridView Control

        /// <summary>
        /// Rebuilds the grid from the currently selected view settings.
        /// </summary>
        public void ApplyViewSettings()
        {
            // Rows and columns are cleared first, so a missing selection or view leaves an empty
            // grid rather than stale columns.
            DataGrid.Rows.Clear();
            DataGrid.Columns.Clear();

            if (_selectedObjects == null)
                return;

            // The view settings both build the columns and, through FillGrid, fill the rows.
            var selectedView = gridControl1.SelectedViewSettings;

            if (selectedView is null)
            {
                return;
            }

            // The view settings create the grid's columns; every column is expected to carry a
            // GridContextItem in its Tag.
            selectedView.ApplyGridSettings(DataGrid);

            if (DataGrid.Columns.Count > 0)
            {
                // The first column becomes the ascending sort key before any rows are added.
                DataGrid.Sort(DataGrid.Columns[0], ListSortDirection.Ascending);
            }
            FillGrid();
        }

        private void FillGrid()
        {
            // Raised for the whole fill; each of the three exits below resets it to false.
            fillingGrid = true;

            AbstractViewSettings settings = gridControl1.SelectedViewSettings;
            if (settings == null)
            {
                // Without view settings there is nothing to fill with, so existing rows are
                // removed.
                DataGrid.Rows.Clear();
                fillingGrid = false;
                return;
            }

            // Adjusts rows and columns before any data is written.
            settings.AdjustRowColumnSetting(DataGrid);

            if (SelectedObjects == null)
            {
                // Without a selection the rows are emptied after the column adjustment above.
                DataGrid.Rows.Clear();
                fillingGrid = false;
                return;
            }

            // Fills the rows from the selected objects, restricted by the current filter text from
            // gridControl1.
            settings.ApplyGridSelection(DataGrid, SelectedObjects, Diagnostic, gridControl1.Filter);

            foreach (DataGridViewColumn column in DataGrid.Columns)
            {
                // Allow users to change sorting by clicking on column header.
                GridContextItem contextItem = column.Tag as GridContextItem;
                // Only Enum and List columns are switched to click-to-sort; other columns keep the
                // sort mode the settings gave them.
                if (contextItem != null)
                    if (contextItem.DataType == GridDataType.Enum ||
                        contextItem.DataType == GridDataType.List)
                        column.SortMode = DataGridViewColumnSortMode.Automatic;
            }

            // Reset before sizing so value changes after the fill count as user edits again.
            fillingGrid = false;

            // Columns and rows are sized to the freshly written values.
            AutoSizeGrid();
        }

        /// <summary>
        /// Automatically resizes columns and rows in the grid view
        /// to just wide enough for the content.
        /// </summary>
        private void AutoSizeGrid()
        {
            // A 1x1 bitmap supplies a Graphics object for measuring text without drawing on
            // screen.
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b))
            {
                int numRows = DataGrid.Rows.Count;
                // One running maximum per row, since a row's height depends on cells in every
                // column.
                float[] maxRowCellHeights = new float[numRows];

                for (int r = 0; r < numRows; r++)
                    maxRowCellHeights[r] = 0;

                // Per column the width starts at MinimumColumnWidth and grows to the widest header
                // or cell text. For example, minimum 50 with widest text 80 and maximum 200 gives
                // 80 + 3 + 37 = 120 pixels.
                float maxColCellWidth = 0;
                float maxRowCellHeight = 0;
                int numCols = DataGrid.Columns.Count;
                // Layout is suspended so the many width and height changes cause a single relayout
                // at ResumeLayout.
                DataGrid.SuspendLayout();
                for (int c = 0; c < numCols; c++)
                {
                    // No null check: each column's Tag must be a GridContextItem or this throws.
                    GridContextItem viewContextItem = DataGrid.Columns[c].Tag as GridContextItem;

                    float width = viewContextItem.MinimumColumnWidth;
                    SizeF headerSize = DataGrid.Columns[c].HeaderCell.Size;
                    string text = DataGrid.Columns[c].HeaderText;
                    Font font = DataGrid.DefaultCellStyle.Font;

                    SizeF headerTextSize;
                    // The header is measured within the header cell's current size with the grid's
                    // default cell font.
                    if (!string.IsNullOrEmpty(text))
                        headerTextSize = g.MeasureString(text, font, headerSize);
                    else
                        headerTextSize = g.MeasureString("", font, headerSize);

                    maxColCellWidth = headerTextSize.Width;
                    if (maxColCellWidth > width) width = maxColCellWidth;

                    for (int r = 0; r < numRows; r++)
                    {
                        DataGridViewCell cell = DataGrid.Rows[r].Cells[c];
                        object value = cell.Value;
                        // An empty cell adds nothing to the column width or the row height.
                        if (value == null)
                        {
                            maxColCellWidth = 0;
                            maxRowCellHeight = 0;
                        }
                        else
                        {
                            text = value.ToString();
                            SizeF textSize = default;
                            if (!string.IsNullOrEmpty(text))
                                textSize = g.MeasureString(text, font, viewContextItem.MaximumAutoColumnWidth);
                            else
                                textSize = g.MeasureString("", font, viewContextItem.MaximumAutoColumnWidth);

                            maxColCellWidth = textSize.Width;
                            maxRowCellHeight = textSize.Height;

                            // Extra room for a colour swatch (12) or a check box (15) next to the
                            // text.
                            if (cell.Value is Color)
                                maxColCellWidth = maxColCellWidth + 12;
                            else if (viewContextItem.DataType == GridDataType.Bool)
                                maxColCellWidth = maxColCellWidth + 15;
                        }

                        if (maxColCellWidth > width) width = maxColCellWidth;
                        // The row keeps its tallest cell over all columns measured so far.
                        if (maxRowCellHeight > maxRowCellHeights[r]) maxRowCellHeights[r] = maxRowCellHeight;

                        // Row heights are only set on the last column, when every cell of the row
                        // has been measured; a tallest cell of 13.2 gives height 16.
                        if (c == numCols - 1)
                            DataGrid.Rows[r].Height = (int)(maxRowCellHeights[r] + 3);
                    }
                    // Columns wider than their limit are cut to MaximumAutoColumnWidth; others get
                    // 40 pixels of padding.
                    if (viewContextItem.MaximumAutoColumnWidth < width)
                        DataGrid.Columns[c].Width = viewContextItem.MaximumAutoColumnWidth;
                    else
                        DataGrid.Columns[c].Width = (int)width + 3 + 37;
                }

                // Applies all size changes in one layout pass.
                DataGrid.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Automatically resizes columns in the grid view
        /// to just wide enough for the content.
        /// </summary>
        private void AutoSizeColumnWidths(Graphics g)
        {
            // Same width rule as AutoSizeGrid using a caller-supplied Graphics: text is measured
            // without a wrap width, row heights are left alone and the padding is 49 pixels.
            float maxColCellWidth = 0;
            int numCols = DataGrid.Columns.Count;
            int numRows = DataGrid.Rows.Count;
            for (int c = 0; c < numCols; c++)
            {
                GridContextItem viewContextItem = DataGrid.Columns[c].Tag as GridContextItem;

                float width = viewContextItem.MinimumColumnWidth;
                SizeF headerSize = DataGrid.Columns[c].HeaderCell.Size;
                SizeF headerTextSize = g.MeasureString(DataGrid.Columns[c].HeaderText, DataGrid.DefaultCellStyle.Font, headerSize);
                maxColCellWidth = headerTextSize.Width;
                if (maxColCellWidth > width) width = maxColCellWidth;

                for (int r = 0; r < numRows; r++)
                {
                    DataGridViewCell cell = DataGrid.Rows[r].Cells[c];
                    object value = cell.Value;
                    if (value == null)
                    {
                        maxColCellWidth = 0;
                    }
                    else
                    {
                        SizeF textSize = g.MeasureString(value.ToString(), DataGrid.DefaultCellStyle.Font);
                        maxColCellWidth = textSize.Width;
                    }

                    if (maxColCellWidth > width) width = maxColCellWidth;
                }
                if (viewContextItem.MaximumAutoColumnWidth < width)
                    DataGrid.Columns[c].Width = viewContextItem.MaximumAutoColumnWidth;
                else
                    DataGrid.Columns[c].Width = (int)(width + 49);
            }
        }

        private void AutoSizeRowHeights()
        {
        }

        /// <summary>
        /// Loads nine resource images into a new nodeImages list, replacing any earlier list.
        /// </summary>
        private void BuildImageList()
        {
            nodeImages = new ImageList();
            nodeImages.Images.Add(Properties.Resources.MOItem);
            nodeImages.Images.Add(Properties.Resources.Component);
            nodeImages.Images.Add(Properties.Resources.Nets);
            nodeImages.Images.Add(Properties.Resources.FailureMode);
            nodeImages.Images.Add(Properties.Resources.Function);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.Assembly);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.Test);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// A new contents type needs new columns, so the grid is rebuilt from scratch.
        /// </summary>
        private void gridControl1_ContentsTypeChanged(object sender, EventArgs e)
        {
            ApplyViewSettings();
        }

        /// <summary>
        /// Columns changed inside the current view only need a refill.
        /// </summary>
        private void gridControl1_ContentColumnsChanged(object sender, EventArgs e)
        {
            FillGrid();
        }

        /// <summary>
        /// Draws a drop-down button at a cell's right edge when the cell is wider than 22 pixels: a
        /// gray 22-pixel block starting 50 pixels from the right edge, dark top and left lines and
        /// white bottom and right lines around the last 22 pixels, and the arrow image centred
        /// vertically.
        /// </summary>
        private void PaintDropDownButton(Graphics g, Rectangle cellbounds)
        {
            int x;
            int y;
            int Colwidth = cellbounds.Width;
            int Rowheight = 22;

            if (Colwidth > Rowheight)
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(109, 109, 109)))
                {
                    g.FillRectangle(brush, cellbounds.Right - 50, cellbounds.Top, Rowheight, cellbounds.Height - 1);
                }
                g.DrawLine(new Pen(Color.FromArgb(69, 69, 69)), cellbounds.Right - 22, cellbounds.Top, cellbounds.Right - 22, cellbounds.Top + cellbounds.Height - 2);
                g.DrawLine(new Pen(Color.FromArgb(69, 69, 69)), cellbounds.Right - 22, cellbounds.Top, cellbounds.Right - 2, cellbounds.Top);
                x = cellbounds.Right - 12;
                y = cellbounds.Top + cellbounds.Height / 2 - 2;
                g.DrawImage(Properties.Resources.GridViewDownArrow, x, y);//Draw the image in the cell 
                using (Pen whitePen = new Pen(Color.FromArgb(255, 255, 255)))
                {
                    g.DrawLine(whitePen, cellbounds.Right - 21, cellbounds.Top + cellbounds.Height - 2, cellbounds.Right - 2, cellbounds.Top + cellbounds.Height - 2);
                    g.DrawLine(whitePen, cellbounds.Right - 2, cellbounds.Top, cellbounds.Right - 2, cellbounds.Top + cellbounds.Height - 2);
                }
            }
        }

        /// <summary>
        /// Handling this event keeps the grid from showing its own error dialog; the exception text
        /// only goes to debug output.
        /// </summary>
        private void GridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine(e.Exception.ToString());
        }

        private void InitializeDropDown()
        {
            // Builds the borderless drop-down form and its list; the form must exist before any
            // click handler reads _dropdownform.Visible.
            _dropdownform = new Form();
            _dropdownform.FormBorderStyle = FormBorderStyle.None;
            _dropdownform.ControlBox = false;
            _dropdownform.MaximizeBox = false;
            _dropdownform.SizeGripStyle = SizeGripStyle.Hide;
            _listBox = new ListBox();
            _dropdownform.Controls.Add(_listBox);
            _dropdownform.ActiveControl = _listBox;
            _dropdownform.AutoScaleMode = AutoScaleMode.None;
            _dropdownform.ShowInTaskbar = false;
            // Losing focus from the list is what closes the drop-down when the user clicks
            // elsewhere.
            _listBox.LostFocus += new EventHandler(_listBox_LostFocus);
        }

        /// <summary>
        /// The drop-down is hidden if the grid lost focus or has no selection, or if the selected
        /// cell is no longer the one the drop-down edits.
        /// </summary>
        private void _listBox_LostFocus(object sender, EventArgs e)
        {
            // Hide the custom drop down box when the focus moves away from its cell.
            if (!DataGrid.Focused || DataGrid.SelectedCells == null || DataGrid.SelectedCells.Count == 0)
                HideSelectionBoxIfNecessary();

            if (DataGrid.SelectedCells != null && DataGrid.SelectedCells.Count > 0)
                if (selectionCell == null || selectionCell != DataGrid.SelectedCells[0])
                    HideSelectionBoxIfNecessary();
        }

        private void HideSelectionBoxIfNecessary()
        {
            // Does nothing when already hidden, so callers may call it freely.
            if (_dropdownform.Visible)
            {
                // The handler is unhooked before the items are cleared, so the clearing cannot
                // apply a value to a cell.
                _listBox.SelectedIndexChanged -= new EventHandler(ListBox_SelectedIndexChanged);
                _dropdownform.Hide();
                selectionCell = null;
                _listBox.Items.Clear();
            }
        }

        /// <summary>
        /// Opens the drop-down for left clicks on the arrow area of editable selection cells and
        /// closes it in every other case. Guards run in order: header clicks, a cell change,
        /// non-left buttons, and cells that are null, colour, non-selection or read-only.
        /// </summary>
        private void GridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            // Clicking a different cell closes a drop-down left open on another cell.
            if (_dropdownform.Visible && selectionCell != DataGrid.CurrentCell)
            {
                HideSelectionBoxIfNecessary();
            }

            if (e.Button != MouseButtons.Left)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            var contextItem = DataGrid.Columns[e.ColumnIndex].Tag as GridContextItem;
            if (contextItem == null)
                return;

            DataGridViewCell clickedCell = DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Empty cells and colour cells never get a list; colour cells are edited by
            // double-click instead.
            if (clickedCell.Value == null || contextItem.DataType == GridDataType.Color)
            {
                if (contextItem.ReadOnly)
                    return;

                HideSelectionBoxIfNecessary();
                return;
            }

            if (contextItem.IsSelection == false || contextItem.ReadOnly)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            if (DataGrid.ReadOnly)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            int width = DataGrid.Columns[e.ColumnIndex].Width;
            // Only clicks in the rightmost 25 pixels of the cell open the list; with a 100-pixel
            // column, X must exceed 75.
            if (e.X <= width - 25)
                return;

            // Clicking the arrow again while the list is open closes it.
            if (_dropdownform.Visible == true)
            {
                HideSelectionBoxIfNecessary();
                return;
            }

            _listBox.Items.Clear();
            // The column item supplies the choices for this particular cell.
            var choices = contextItem.GetComboBoxItemsForCell(clickedCell);
            foreach (object item in choices)
            {
                string text;
                // Display text comes from ValueToString when the column has one, otherwise from
                // ToString, and is empty for a null choice.
                if (contextItem.ValueToString != null)
                    text = contextItem.ValueToString(item);
                else if (item != null)
                    text = item.ToString();
                else
                    text = String.Empty;

                ListBoxItem li = new ListBoxItem(item, text);
                _listBox.Items.Add(li);
            }

            // At most the first eight items are measured: width is the widest text plus 5 and
            // height is the summed text heights plus 1.
            Graphics g = CreateGraphics();
            float w = 0.0f;
            float h = 0.0f;
            for (int i = 0; i < 8; i++)
            {
                if (i >= _listBox.Items.Count) break;

                ListBoxItem li = _listBox.Items[i] as ListBoxItem;
                if (li != null)
                {
                    SizeF textSize = g.MeasureString(li.Text, DataGrid.DefaultCellStyle.Font);

                    if (w < textSize.Width)
                        w = textSize.Width;
                    h = h + textSize.Height;
                }
            }
            w = w + 5;
            h = h + 1;
            int index;
            // The initial form height shows up to eight rows at the list's item height plus 4
            // pixels of border.
            int rows = _listBox.Items.Count;
            if (rows > 8)
            {
                rows = 8;
            }
            int scrollheight = _listBox.ItemHeight * rows + 4;

            // Hooked only while the list is open; both the hide path and the selection handler
            // unhook it.
            _listBox.SelectedIndexChanged += new EventHandler(ListBox_SelectedIndexChanged);
            Size dropdownSize = new Size((int)w, scrollheight);
            // Equal minimum and maximum fix the form at this size until it is resized after being
            // shown.
            _dropdownform.MaximumSize = dropdownSize;
            _dropdownform.MinimumSize = dropdownSize;
            _dropdownform.Size = dropdownSize;
            // The y loop adds every row up to and including the clicked one, so the form opens
            // under the cell. With a 20-pixel header and 16-pixel rows, row 2 gives 20 + 48 = 68.
            int y = DataGrid.ColumnHeadersHeight;
            Point gridOrigin = DataGrid.PointToScreen(new Point(0, 0));
            _dropdownform.Refresh();
            index = 0;
            _listBox.Refresh();
            int x = DataGrid.RowHeadersWidth;
            _listBox.Size = _dropdownform.ClientSize;
            for (; index < e.ColumnIndex; index++)
            {
                x += DataGrid.Columns[index].Width;
            }
            for (index = 0; index <= e.RowIndex; index++)
            {
                y += DataGrid.Rows[index].Height;
            }
            // Scroll offsets move the position back to where the cell is shown on screen.
            y -= DataGrid.VerticalScrollingOffset;
            x -= DataGrid.HorizontalScrollingOffset;
            selectionCell = clickedCell;
            // Grid-relative coordinates are turned into screen coordinates using the grid's screen
            // origin, plus a 3-pixel horizontal offset.
            _dropdownform.Location = new Point(gridOrigin.X + x + 3, gridOrigin.Y + y);
            _dropdownform.StartPosition = FormStartPosition.Manual;

            if (_dropdownform.Visible == false)
            {
                // Shown with the grid as owner, so it stays above the grid's window.
                _dropdownform.Show(DataGrid);
            }

            // The final size uses the measured text width and height instead of the item-height
            // estimate.
            _dropdownform.Size = new Size((int)w, (int)h);
        }

        /// <summary>
        /// Double-clicks edit colour cells only, and only when neither the grid nor the column is
        /// read-only.
        /// </summary>
        private void GridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0) return;
            if (e.RowIndex < 0) return;

            GridContextItem contextItem = DataGrid.Columns[e.ColumnIndex].Tag as GridContextItem;
            if (e.Button != MouseButtons.Left)
                return;

            if (contextItem == null
                || DataGrid.ReadOnly
                || contextItem.ReadOnly
                || contextItem.DataType != GridDataType.Color)
                return;

            // The leftmost 22 pixels are the swatch area; double-clicking there opens the colour
            // dialog instead of the text box.
            if (e.X < 22)
            {
                object value = DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                if (!(value is Color))
                    return; // if the value is not a color, don't allow editting.
                Color color = (Color)value;

                colorPicker.Color = color;

                // Get response prior to reading color
                if (colorPicker.ShowDialog(this) != DialogResult.OK)
                    return;

                // An unchanged colour is not written back, so no CellValueChanged and no FormatRow
                // call follow.
                if (color.Equals(colorPicker.Color))
                    return;

                DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = colorPicker.Color;
                DataGrid.InvalidateCell(e.ColumnIndex, e.RowIndex); return;
            }

            object cellValue = DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (!(cellValue is Color))
                return;

            Color cellColor = (Color)cellValue;

            // The cell's coordinates travel in Tag, since the commit step runs later from
            // LostFocus or CellLeave.
            EditColorTextBox.Tag = string.Format("{0},{1}", e.RowIndex, e.ColumnIndex);
            EditColorTextBox.LostFocus += new EventHandler(EditColorTextBox_LostFocus);
            EditColorTextBox.Text = ((string.Format("{0},{1},{2}", cellColor.R, cellColor.G, cellColor.B)));

            // Unlike the drop-down, rows before the clicked one are summed, so the box sits on top
            // of the cell.
            var y = DataGrid.ColumnHeadersHeight;
            for (int i = 0; i < e.RowIndex; i++)
            {
                y += DataGrid.Rows[i].Height;
            }
            var x = DataGrid.RowHeadersWidth;
            for (int i = 0; i < e.ColumnIndex; i++)
            {
                x += DataGrid.Columns[i].Width;
            }
            x -= DataGrid.HorizontalScrollingOffset;
            y -= DataGrid.VerticalScrollingOffset;

            // The box starts 20 pixels in, leaving the swatch visible, and covers the rest of the
            // cell.
            EditColorTextBox.Left = x + 20;
            EditColorTextBox.Top = y;
            EditColorTextBox.Width = DataGrid.Columns[e.ColumnIndex].Width - 20;
            EditColorTextBox.Height = DataGrid.Rows[e.RowIndex].Height - 1;

            // Adding the box to the grid's own controls makes the grid-relative coordinates above
            // valid.
            DataGrid.Controls.Add(EditColorTextBox);
            DataGrid.InvalidateCell(e.ColumnIndex, e.RowIndex);

            EditColorTextBox.Focus();
        }

        private void EditColorTextBox_LostFocus(object sender, EventArgs e)
        {
            ProcessEditColorTextBox();
        }

        /// <summary>
        /// Commits the overlay text box to its cell. The do/while(false) lets each failed check
        /// break out and still remove the box. "255,128,0" becomes an opaque orange; a four-part
        /// "A,R,G,B" string as copied for translucent colours is rejected as the wrong count.
        /// </summary>
        private void ProcessEditColorTextBox()
        {
            // Unhooked first so the focus change caused by removing the box cannot run this method
            // again.
            EditColorTextBox.LostFocus -= new EventHandler(EditColorTextBox_LostFocus);

            do
            {
                int row;
                int col;
                int colorR;
                int colorG;
                int colorB;
                string stringrColor;
                string stringgColor;
                string stringbColor;
                string[] colors;

                string cellText = EditColorTextBox.Tag as string;
                string textvalue = EditColorTextBox.Text;
                // Empty parts are dropped, so ",3,4" still yields two indices.
                string[] cellIndices = cellText.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                if (cellIndices.Length != 2)
                {
                    break;
                }

                string rowText = cellIndices[0];
                string colText = cellIndices[1];
                if (!int.TryParse(rowText, out row))
                {
                    break;
                }
                if (!int.TryParse(colText, out col))
                {
                    break;
                }

                colors = textvalue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Exactly three numbers are required; an error message is shown and the cell is
                // left unchanged.
                if (colors.Length != 3)
                {
                    MessageBox.Show(this, "You've entered an invalid number of args for the color item." + Environment.NewLine + Environment.NewLine + @"Item Not Changed ", @"Data Entry Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }

                stringrColor = colors[0];
                stringgColor = colors[1];
                stringbColor = colors[2];
                if (!int.TryParse(stringrColor, out colorR)
                    || !int.TryParse(stringgColor, out colorG)
                    || !int.TryParse(stringbColor, out colorB))
                {
                    MessageBox.Show(this, @"You've entered a color value that is not a number.  " + Environment.NewLine + Environment.NewLine + @"Item not changed " + Environment.NewLine + Environment.NewLine, @"Data Entry Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }

                // Each channel must lie in 0 to 255, the range Color.FromArgb accepts.
                if (colorR < 0 || colorG < 0 || colorB < 0 || colorR > 255 || colorG > 255 || colorB > 255)
                {
                    MessageBox.Show(this, @"You've entered an invalid color value for the item.  " + Environment.NewLine + Environment.NewLine + @"Value should be between 0 and 255 " + Environment.NewLine + Environment.NewLine + @"Item not changed " + Environment.NewLine + Environment.NewLine, @"Data Entry Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }

                // Writing the cell raises CellValueChanged, which passes the new colour to the
                // view settings.
                DataGrid.Rows[row].Cells[col].Value = Color.FromArgb(colorR, colorG, colorB);
                DataGrid.InvalidateCell(col, row);
            } while (false);

            // Removed on success and on every failed check alike.
            DataGrid.Controls.Remove(EditColorTextBox);

        }

        /// <summary>
        /// Applies the chosen choice and closes the drop-down. When cells are selected the value
        /// goes to all of them, each with its own column's item and row object; otherwise to
        /// selectionCell alone.
        /// </summary>
        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unhooked first so clearing the list at the end does not run this handler again.
            _listBox.SelectedIndexChanged -= new EventHandler(ListBox_SelectedIndexChanged);
            ListBoxItem item = ((ListBox)sender).SelectedItem as ListBoxItem;

            if (item != null)
            {
                var settings = gridControl1.SelectedViewSettings;
                if (selectionCell != null)
                {
                    if (DataGrid.SelectedCells.Count > 0)
                    {
                        foreach (DataGridViewCell cell in DataGrid.SelectedCells)
                        {
                            if (settings != null)
                            {
                                var contextItem = DataGrid.Columns[cell.ColumnIndex].Tag as GridContextItem;
                                var parentObj = DataGrid.Rows[cell.RowIndex].Tag;
                                // The view settings store the choice and format the cell; the raw
                                // value is only written directly when no settings are active.
                                settings.FormatCell(cell, parentObj, contextItem, item.Item, Diagnostic);
                            }
                            else
                            {
                                cell.Value = item.Item;
                                DataGrid.InvalidateCell(cell);
                            }
                        }
                    }
                    else if (settings != null)
                    {
                        var contextItem = DataGrid.Columns[selectionCell.ColumnIndex].Tag as GridContextItem;
                        var parentObj = DataGrid.Rows[selectionCell.RowIndex].Tag;
                        settings.FormatCell(selectionCell, parentObj, contextItem, item.Item, Diagnostic);
                    }
                    else
                    {
                        selectionCell.Value = item.Item;
                        DataGrid.InvalidateCell(selectionCell);
                    }
                }
            }

            _dropdownform.Hide();
            _listBox.Items.Clear();
        }

        /// <summary>
        /// Passes a user edit to the view settings together with the row's object and the column's
        /// item.
        /// </summary>
        private void GridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Values written by FillGrid are not edits and are ignored.
            if (fillingGrid) return;

            var settings = gridControl1.SelectedViewSettings;
            if (settings == null) return;

            var parentObj = DataGrid.Rows[e.RowIndex].Tag;
            GridContextItem contextItem = DataGrid.Columns[e.ColumnIndex].Tag as GridContextItem;
            object value = DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            // Rows without an object or columns without an item are not sent to the view settings.
            if (parentObj != null && contextItem != null)
            {
                settings.FormatRow(DataGrid.Rows[e.RowIndex], parentObj, contextItem, value, Diagnostic);
            }
        }

        private void CopyContents(bool isCut)
        {
            string selectedCellsString = SelectedCellsString(isCut);
            // The text goes to the clipboard under the "Text" format, which PasteContents reads
            // back.
            System.Windows.Forms.Clipboard.SetData("Text", selectedCellsString);
        }

        /// <summary>
        /// Pastes tab-separated clipboard text starting at the top-left selected cell. The
        /// clipboard block is written at least once and then repeated below until it reaches the
        /// last selected row: selected rows 2 to 5 with two clipboard lines fill rows 2-3, then
        /// 4-5, and stop at row 6.
        /// </summary>
        private void PasteContents()
        {
            if (DataGrid.SelectedCells.Count == 0)
                return;

            var settings = gridControl1.SelectedViewSettings;
            if (settings == null)
                return;

            List<DataGridViewCell> sortedCells =
                new List<DataGridViewCell>(DataGrid.SelectedCells.Count);
            foreach (DataGridViewCell cell in DataGrid.SelectedCells)
                sortedCells.Add(cell);
            // Row-then-column order puts the top-left selected cell first and a cell of the last
            // selected row at the end.
            sortedCells.Sort(CompareRowsThanColumns);

            int startingRow = sortedCells[0].RowIndex;
            int startingCol = sortedCells[0].ColumnIndex;
            int row = startingRow;
            int col = startingCol;
            int lastRow = sortedCells[sortedCells.Count - 1].RowIndex;

            IDataObject dataObject = Clipboard.GetDataObject();
            object value = (string)dataObject.GetData("Text");

            // Nothing is pasted when the clipboard holds no text.
            if (value == null || !(value is string))
                return;

            // Line endings are normalised and blank lines dropped, so "a\tb\r\nc\td" becomes two
            // rows of two values.
            string[] rows = ((string)value).Replace("\r\n", "\n").Replace("\r", "\n").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<string[]> valuesList = new List<string[]>(rows.Length);
            foreach (string s in rows)
            {
                var stringSplit = s.Split('\t');
                valuesList.Add(stringSplit);
            }

            if (valuesList.Count == 0)
                return;

            do
            {
                foreach (string[] split in valuesList)
                {
                    col = startingCol;
                    foreach (string val in split)
                    {
                        // Each value is handed to the view settings as text; they convert it and
                        // write the cell.
                        settings.ApplyCellValue(DataGrid, row, col, val, Diagnostic);
                        col++;
                    }
                    row++;
                }
            } while (row <= lastRow);
        }

        /// <summary>
        /// Clears the contents of the selected cells.
        /// </summary>
        private void DeleteContents()
        {
            if (DataGrid.SelectedCells.Count == 0)
                return;

            var settings = gridControl1.SelectedViewSettings;
            if (settings == null)
                return;

            settings.OnCellsSelected(Diagnostic, DataGrid.SelectedCells);
        }

        /// <summary>
        /// Orders cells by row and then by column, so (2,5) comes before (3,0) and (3,0) before
        /// (3,1).
        /// </summary>
        private int CompareRowsThanColumns(DataGridViewCell c1, DataGridViewCell c2)
        {
            int result = c1.RowIndex;
            int col = c2.RowIndex;
            result = result.CompareTo(col);
            if (result == 0)
            {
                col = c1.ColumnIndex;
                result = col.CompareTo(c2.ColumnIndex);
            }
            return result;
        }

        /// <summary>
        /// Builds clipboard text from the selected cells: tabs between cells of a row and CRLF
        /// between rows. When cutting in an editable grid, writable non-selection cells are reset
        /// to their type's empty value. isReadOnlyCells is overwritten per cut cell, so the message
        /// depends on the last cell in row-column order.
        /// </summary>
        private string SelectedCellsString(bool isCut)
        {
            int countCells = 0;
            bool isReadOnlyCells = false;
            var infoString = new StringBuilder();

            // Get selected cells, sorted by row and column index
            List<DataGridViewCell> sortedCells = new List<DataGridViewCell>(DataGrid.SelectedCells.Count);
            foreach (DataGridViewCell cell in DataGrid.SelectedCells)
                sortedCells.Add(cell);
            sortedCells.Sort(CompareRowsThanColumns);

            // -1 marks the first cell, which gets no separator in front of it.
            int rowIndex = -1;
            foreach (DataGridViewCell cell in sortedCells)
            {
                if (rowIndex != -1)
                {
                    if (rowIndex == cell.RowIndex)
                        infoString.Append("\t"); // tab
                    else
                    {
                        infoString.Append("\r\n"); // new line
                        rowIndex = cell.RowIndex;
                    }
                }
                else
                    rowIndex = cell.RowIndex;

                string text;
                if (cell.Value is Color)
                {
                    Color color = (Color)cell.Value;
                    // Opaque colours copy as "R,G,B"; others carry alpha first as "A,R,G,B".
                    if (color.A == 255)
                        text = $"{color.R},{color.G},{color.B}";
                    else
                        text = $"{color.A},{color.R},{color.G},{color.B}";
                }
                else if (cell.Value is ViewCategory)
                {
                    // Categories copy as their numeric ID rather than their display text.
                    int identifier = ((ViewCategory)cell.Value).ID;
                    text = identifier.ToString();
                }
                else
                    text = cell.Value == null ? string.Empty : cell.Value.ToString();

                // Text spanning several lines is quoted so that it stays in one cell.
                if (text.Contains("\r\n"))
                {
                    text = text.Replace("\r", "");
                    text = text.Replace("\"", "\"\"");
                    text = "\"" + text + "\"";
                }

                infoString.Append(text);

                GridContextItem contextItem = DataGrid.Columns[cell.ColumnIndex].Tag as GridContextItem;
                // Cut only clears cells when the grid is editable; each column's Tag must then be
                // a GridContextItem.
                if (isCut && !DataGrid.ReadOnly)
                {
                    countCells++;

                    if (!contextItem.ReadOnly && !contextItem.IsSelection)
                    {
                        switch (contextItem.DataType)
                        {
                            // Each writable type is reset to its empty value: empty text, false, 0
                            // or a default DateTime.
                            case GridDataType.String:
                                cell.Value = string.Empty;
                                break;
                            case GridDataType.Bool:
                                cell.Value = false;
                                break;
                            case GridDataType.Int:
                                cell.Value = 0;
                                break;
                            case GridDataType.Enum:
                                cell.Value = 0;
                            break;
                            case GridDataType.Date:
                                cell.Value = new DateTime();
                                break;
                            case GridDataType.Float:
                                cell.Value = 0;
                                break;
                            case GridDataType.Decimal:
                                cell.Value = 0;
                                break;
                        }
                        isReadOnlyCells = false;
                    }
                    else
                    {
                        isReadOnlyCells = true;
                    }
                }
            }

            // Cleared values can shrink columns, so the grid is resized after a cut.
            if (isCut)
                AutoSizeGrid();

            if (isReadOnlyCells)
            {
                string msg = "" + (countCells > 0 ? "" : "") + "";
                MessageBox.Show(this, msg, @"Read/Only Column", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            return infoString.ToString();
        }

        private void GridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies, Ctrl+X cuts, Ctrl+V pastes and Delete clears; each marks the key
            // handled so the grid's own handling is skipped.
            if (e.Control && e.KeyCode == Keys.C)// copy
            {
                CopyContents(false);
                e.Handled = true;
            }
            else if (e.Control && e.KeyCode == Keys.X)//cut
            {
                CopyContents(true);
                e.Handled = true;
            }
            else if (e.Control && e.KeyCode == Keys.V) //paste
            {
                PasteContents();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Delete)//delete
            {
                DeleteContents();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shrink editing cell control size to fit grid column size.
        /// </summary>
        private void GridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only text box editors are adjusted; other editor types are left as the grid made
            // them.
            TextBox t = e.Control as TextBox;
            if (t == null)
                return;

            // Multiline follows the column of the first selected cell.
            if (DataGrid.SelectedCells.Count > 0 && DataGrid.SelectedCells[0].ColumnIndex >= 0)
            {
                GridContextItem contextItem = DataGrid.Columns[DataGrid.SelectedCells[0].ColumnIndex].Tag as GridContextItem;
                if (contextItem != null)
                {
                    t.Multiline = contextItem.Multiline;
                }
            }
            // The editor and its panel take the canvas colour and lose their margins and offset so
            // the editor fills the cell.
            t.BackColor = BackgroundFactory.CanvasBackgroundColor;
            e.Control.Margin = new Padding(0);
            e.Control.Location = Point.Empty;
            if (e.Control.Parent != null)
                e.Control.Parent.BackColor = BackgroundFactory.CanvasBackgroundColor;
            e.Control.Parent.Margin = new Padding(0);
        }


        /// <summary>
        /// Paints unselected cells in the colour their column's item gives their value.
        /// </summary>
        private void GridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells and selected cells are skipped, so the selection highlight still shows.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || (e.State & DataGridViewElementStates.Selected) != 0)
                return;
            GridContextItem item = DataGrid.Columns[e.ColumnIndex].Tag as GridContextItem;
            if (item == null)
                return;
            // The column's ValueColors decide the colour when present, otherwise DefaultColor; an
            // empty colour leaves the style alone. Painting itself is left to the grid.
            Color back = item.ValueColors == null ? item.DefaultColor : item.GetColorForValue(e.Value);
            if (!back.IsEmpty)
                e.CellStyle.BackColor = back;
        }

        /// <summary>
        /// Formats cell values for display.
        /// </summary>
        private void GridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0)
                return;

            GridContextItem contextItem = DataGrid.Columns[e.ColumnIndex].Tag as GridContextItem;
            // Nothing is done unless the column has a ValueToString or is a colour column.
            if (contextItem == null || contextItem.ValueToString == null && contextItem.DataType != GridDataType.Color)
                return;

            if (contextItem.DataType == GridDataType.Color)
            {
                if (e.Value is Color)
                {
                    Color color = (Color)e.Value;
                    // Colours show as "R,G,B" with alpha dropped, so Color.FromArgb(10,20,30)
                    // reads "10,20,30".
                    e.Value = string.Format("{0},{1},{2}", color.R, color.G, color.B);
                }
            }
            else
            {
                e.Value = contextItem.ValueToString(e.Value);
            }
            // Set even when a colour column holds a non-Color value, which then keeps that value
            // unformatted.
            e.FormattingApplied = true;
        }

        private void gridControl1_FilterChanged(object sender, EventArgs e)
        {
            // The filter is applied inside ApplyGridSelection, so a refill is all that is needed.
            FillGrid();
        }


        /// <summary>
        /// Shows only the rows whose value in the first selected column contains the filter text.
        /// </summary>
        public void ApplyRowFilter()
        {
            string filterText = gridControl1.Filter;
            // An empty filter makes every row visible again.
            if (string.IsNullOrEmpty(filterText))
            {
                foreach (DataGridViewRow row in DataGrid.Rows)
                {
                    row.Visible = true;
                }
                return;
            }

            if (DataGrid.SelectedCells.Count == 0)
                return;

            // The column of the first selected cell is the one matched against the filter.
            int column = DataGrid.SelectedCells[0].ColumnIndex; // first selected column

            if (column < 0)
                return;
            foreach (DataGridViewRow row in DataGrid.Rows)
            {
                object value = row.Cells[column].Value;
                // Matching uses the value's ToString, not its formatted display text; rows with no
                // value are hidden.
                if (value != null)
                {
                    string displayText = value.ToString();
                    row.Visible = displayText.ContainsIgnoreCase(filterText);
                }
                else
                {
                    row.Visible = false;
                }
            }
        }

        /// <summary>
        /// Applies the color being edited when leaving the cell.
        /// </summary>
        private void GridView_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Leaving the cell commits a pending colour edit; ProcessEditColorTextBox unhooks
            // LostFocus, so the same edit is not applied twice.
            if (DataGrid.Controls.Contains(EditColorTextBox))
                ProcessEditColorTextBox();
        }
        #endregion
    }
}
