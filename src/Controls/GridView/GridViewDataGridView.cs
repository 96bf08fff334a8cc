/*
 * Extends DataGridView so each column's Tag can hold a GridContextItem that controls how values
 * become text, whether a cell is read-only and whether it offers a pick list. A left click near
 * the right edge of a pick-list cell fills a list box on a borderless owned form with that item's
 * choices and shows it just below the cell. Picking an entry writes it to the selected cells,
 * either through SelectedViewSettings.FormatCell or directly, and then hides the list. The shared
 * selectionCell field records which cell the open list belongs to, and clicks or focus moving
 * elsewhere close the list. A separate text box path parses backtick-separated red, green and blue
 * values into a Color for one cell.
 */
using EVRALIX.Controls.GridView.ViewSettings;
using EVRALIX.Workbench;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView
{
    class GridViewDataGridView : DataGridView
    {
        private WorkbenchDiagnostic _diagnostic;
        private AbstractViewSettings _selectedViewSettings;
        private ListBox _listBox;
        private Form _dropdownform;
        /// <summary>
        /// Set nowhere in this class; it only holds its default value here.
        /// </summary>
        private bool fillingGrid;
        /// <summary>
        /// Cell the open pick list belongs to; set just before the list form is shown and cleared
        /// when it is hidden through HideSelectionBoxIfNecessary.
        /// </summary>
        private DataGridViewCell selectionCell;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkbenchDiagnostic Diagnostic
        {
            get => _diagnostic;
            set
            {
                // Assigning the same instance again is a no-op.
                if (_diagnostic == value)
                {
                    return;
                }
                _diagnostic = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AbstractViewSettings SelectedViewSettings
        {
            get => _selectedViewSettings;
            set
            {
                if (_selectedViewSettings == value)
                {
                    return;
                }
                _selectedViewSettings = value;
            }
        }

        /// <summary>
        /// Read-only view of the cell whose pick list is open, or null when none is.
        /// </summary>
        public DataGridViewCell SelectionCell
        {
            get => selectionCell;
        }

        /// <summary>
        /// The button is skipped for cells 85 pixels wide or narrower. With X=10, Width=120, Y=20
        /// and Height=22, the divider lines start at x=45, and the arrow image is drawn at (45,
        /// 29), since 20 + 22/2 - 2 = 29.
        /// </summary>
        private void PaintDropDownButton(Graphics g, Rectangle cellbounds)
        {
            if (cellbounds.Width <= 85)
            {
                return;
            }
            SolidBrush solidBrush = new SolidBrush(Color.FromArgb(109, 109, 109));
            try
            {
                // Gray fill from 50 pixels left of the right edge; the two lighter lines below
                // give the top and left edges.
                g.FillRectangle(solidBrush, cellbounds.Right - 50, cellbounds.Y, 85, cellbounds.Height - 1);
            }
            finally
            {
                if (solidBrush != null)
                {
                    solidBrush.Dispose();
                }
            }
            g.DrawLine(Pens.WhiteSmoke, cellbounds.Right - 85, cellbounds.Y, cellbounds.Right - 85, cellbounds.Bottom - 2);
            g.DrawLine(Pens.WhiteSmoke, cellbounds.Right - 85, cellbounds.Y, cellbounds.Right - 2, cellbounds.Y);
            int arrowX = cellbounds.X + cellbounds.Width - 85;
            int arrowY = cellbounds.Y + cellbounds.Height / 2 - 2;
            g.DrawImage(Properties.Resources.GridViewDownArrow, arrowX, arrowY);
            // A darker pen draws the bottom and right edges.
            Pen pen = new Pen(Color.FromArgb(68, 68, 68));
            try
            {
                g.DrawLine(pen, cellbounds.X + cellbounds.Width - 85, cellbounds.Y + cellbounds.Height - 2, cellbounds.X + cellbounds.Width - 2, cellbounds.Y + cellbounds.Height - 2);
                g.DrawLine(pen, cellbounds.X + cellbounds.Width - 2, cellbounds.Y, cellbounds.X + cellbounds.Width - 2, cellbounds.Y + cellbounds.Height - 2);
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
        }

        /// <summary>
        /// Logs the exception and does not call the base method, so the grid's default error dialog
        /// never appears.
        /// </summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            ExceptionLogger.Log(e.Exception);
        }

        /// <summary>
        /// Leaving FormattingApplied unset, as the early returns do, lets the grid use its normal
        /// formatting.
        /// </summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            Color color = default(Color);
            if (e.ColumnIndex < 0)
            {
                return;
            }
            GridContextItem gridContextItem = Columns[e.ColumnIndex].Tag as GridContextItem;
            if (gridContextItem == null)
            {
                return;
            }
            ToStringDelegate valueToString = gridContextItem.ValueToString;
            // Columns without a ValueToString delegate are formatted here only when their DataType
            // is 1.
            if (valueToString == null && (int)gridContextItem.DataType != 1)
            {
                return;
            }
            if ((int)gridContextItem.DataType == 1)
            {
                // A Color value such as (255, 128, 0) is shown as "R=255,G=128,B=0"; any other
                // value keeps its contents but is still marked as formatted.
                if (e.Value is Color)
                {
                    color = (Color)e.Value;
                    e.Value = string.Format("R={0},G={1},B={2}", color.R, color.G, color.B);
                }
            }
            else
            {
                e.Value = gridContextItem.ValueToString(e.Value);
            }
            e.FormattingApplied = true;
        }

        /// <summary>
        /// Commits the color text box when the current cell changes while the box is still hosted
        /// in the grid.
        /// </summary>
        protected override void OnCellLeave(DataGridViewCellEventArgs e)
        {
            if (Controls.Contains(EditColorTextBox))
            {
                ProcessEditColorTextBox();
            }
        }

        private void EditColorTextBox_LostFocus(object sender, EventArgs e)
        {
            ProcessEditColorTextBox();
        }

        /// <summary>
        /// Reads the target position from the box's Tag and the color from its Text, both
        /// backtick-separated. For example, Tag "3`5" with Text "255`128`0" sets row 3, column 5 to
        /// that Color. Empty pieces are dropped, so "3``5" parses the same way.
        /// </summary>
        private void ProcessEditColorTextBox()
        {
            // Unhooked first so a later LostFocus from the same box does not run this processing a
            // second time.
            EditColorTextBox.LostFocus -= EditColorTextBox_LostFocus;
            string positionText = EditColorTextBox.Tag as string;
            string colorText = EditColorTextBox.Text;
            string[] array = positionText.Split(new[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
            int rowIndex;
            int columnIndex;
            // When the Tag does not hold two integers, nothing is written and the box is simply
            // removed.
            if (array.Length == 2 && int.TryParse(array[0], out rowIndex) && int.TryParse(array[1], out columnIndex))
            {
                array = colorText.Split(new[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
                int red;
                int green;
                int blue;
                if (array.Length != 3)
                {
                    MessageBox.Show(this, "Enter the color as three values separated by '`'.", "Invalid Format.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (!int.TryParse(array[0], out red) || !int.TryParse(array[1], out green) || !int.TryParse(array[2], out blue))
                {
                    MessageBox.Show(this, "The color values must be integers.", "Invalid Value.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else if (red < 0 || green < 0 || blue < 0 || red > byte.MaxValue || green > byte.MaxValue || blue > byte.MaxValue)
                {
                    MessageBox.Show(this, "Blue Value is not a valid Integer.", "Invalid Value.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    Rows[rowIndex].Cells[columnIndex].Value = Color.FromArgb(red, green, blue);
                    // Asks the grid to refresh this cell's display so the new Color shows at once.
                    UpdateCellValue(columnIndex, rowIndex);
                }
            }
            // Runs on every path, including after a message box, so the text typed into the box is
            // dropped unless it was valid.
            Controls.Remove(EditColorTextBox);
        }

        /// <summary>
        /// Builds the borderless, non-taskbar form that hosts the pick list. It must run before any
        /// handler that reads _dropdownform.
        /// </summary>
        private void InitializeDropDown()
        {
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
            // Only focus loss is wired here; SelectedIndexChanged is attached each time the list
            // opens and removed when it closes.
            _listBox.LostFocus += _listBox_LostFocus;
        }

        private void _listBox_LostFocus(object sender, EventArgs e)
        {
            // Closes the list when the grid has no focus or no selection, and also when the first
            // selected cell is no longer the cell the list was opened for.
            if (!Focused || SelectedCells == null || SelectedCells.Count == 0)
            {
                HideSelectionBoxIfNecessary();
            }
            if (SelectedCells != null && SelectedCells.Count > 0)
            {
                if (selectionCell == null || selectionCell != SelectedCells[0])
                {
                    HideSelectionBoxIfNecessary();
                }
            }
        }

        /// <summary>
        /// Detaches itself first, so one list opening accepts only one pick.
        /// </summary>
        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _listBox.SelectedIndexChanged -= ListBox_SelectedIndexChanged;
            ListBoxItem listBoxItem = ((ListBox)sender).SelectedItem as ListBoxItem;
            AbstractViewSettings abstractViewSettings = SelectedViewSettings;
            // With a multi-cell selection the chosen item goes to every selected cell, each
            // formatted with its own column item and row Tag. With no selection, only
            // selectionCell is changed.
            if (listBoxItem != null && selectionCell != null)
            {
                if (SelectedCells.Count > 0)
                {
                    foreach (DataGridViewCell dataGridViewCell in SelectedCells)
                    {
                        if (abstractViewSettings != null)
                        {
                            GridContextItem gridContextItem = Columns[dataGridViewCell.ColumnIndex].Tag as GridContextItem;
                            object value = Rows[dataGridViewCell.RowIndex].Tag;
                            abstractViewSettings.FormatCell(dataGridViewCell, value, gridContextItem, listBoxItem.Item, Diagnostic);
                        }
                        else
                        {
                            dataGridViewCell.Value = listBoxItem.Item;
                            InvalidateCell(dataGridViewCell);
                        }
                    }
                }
                else if (abstractViewSettings != null)
                {
                    GridContextItem gridContextItem = Columns[selectionCell.ColumnIndex].Tag as GridContextItem;
                    object obj = Rows[selectionCell.RowIndex].Tag;
                    abstractViewSettings.FormatCell(selectionCell, obj, gridContextItem, listBoxItem.Item, Diagnostic);
                }
                else
                {
                    selectionCell.Value = listBoxItem.Item;
                    InvalidateCell(selectionCell);
                }
            }
            // Hidden directly rather than through HideSelectionBoxIfNecessary, so selectionCell
            // keeps its value.
            _dropdownform.Hide();
            _listBox.Items.Clear();
        }

        /// <summary>
        /// Does nothing when the form is already hidden, so it can be called freely from every
        /// click and focus path.
        /// </summary>
        private void HideSelectionBoxIfNecessary()
        {
            if (!_dropdownform.Visible)
            {
                return;
            }
            _listBox.SelectedIndexChanged -= ListBox_SelectedIndexChanged;
            _dropdownform.Hide();
            selectionCell = null;
            _listBox.Items.Clear();
        }

        /// <summary>
        /// Header clicks, clicks on another cell and non-left clicks close any open list before the
        /// clicked cell is examined.
        /// </summary>
        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                HideSelectionBoxIfNecessary();
                return;
            }
            if (_dropdownform.Visible && selectionCell != CurrentCell)
            {
                HideSelectionBoxIfNecessary();
            }
            if (e.Button != MouseButtons.Left)
            {
                HideSelectionBoxIfNecessary();
                return;
            }
            GridContextItem gridContextItem = Columns[e.ColumnIndex].Tag as GridContextItem;
            if (gridContextItem == null)
            {
                return;
            }
            DataGridViewCell cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Empty cells and DataType 1 cells never open a list; when the column is read-only an
            // open list is left as it is.
            if (cell.Value == null || (int)gridContextItem.DataType == 1)
            {
                if (gridContextItem.ReadOnly)
                {
                    return;
                }
                HideSelectionBoxIfNecessary();
                return;
            }
            if (!gridContextItem.IsSelection || gridContextItem.ReadOnly)
            {
                HideSelectionBoxIfNecessary();
                return;
            }
            int columnWidth = Columns[e.ColumnIndex].Width;
            // Only clicks in the rightmost 21 pixels of the cell open the list; with a 100-pixel
            // column, e.X must be above 79.
            if (e.X <= columnWidth - 21)
            {
                return;
            }
            // A second click on the button area while the list is showing closes it.
            if (_dropdownform.Visible)
            {
                HideSelectionBoxIfNecessary();
                return;
            }
            _listBox.Items.Clear();
            foreach (object var in gridContextItem.GetComboBoxItemsForCell(cell))
            {
                string text;
                // Item text comes from the column's ValueToString when it has one, otherwise from
                // ToString, with null shown as an empty string.
                if (gridContextItem.ValueToString != null)
                {
                    text = gridContextItem.ValueToString(var);
                }
                else
                {
                    text = ((var == null) ? string.Empty : var.ToString());
                }
                ListBoxItem value = new ListBoxItem(var, text);
                _listBox.Items.Add(value);
            }
            float textWidth = 0f;
            float textHeight = 0f;
            using (Graphics graphics = CreateGraphics())
            {
                // Text is measured for at most the first 25 items, matching the cap on visible
                // rows below.
                for (int i = 0; i < 25; i++)
                {
                    if (i >= _listBox.Items.Count)
                    {
                        break;
                    }
                    ListBoxItem listBoxItem = _listBox.Items[i] as ListBoxItem;
                    if (listBoxItem != null)
                    {
                        SizeF sizeF = graphics.MeasureString(listBoxItem.Text, DefaultCellStyle.Font);
                        if (textWidth < sizeF.Width)
                        {
                            textWidth = sizeF.Width;
                        }
                        textHeight += sizeF.Height;
                    }
                }
            }
            textWidth += 5f;
            textHeight += 1f;
            int itemCount = _listBox.Items.Count;
            if (itemCount > 25)
            {
                itemCount = 25;
            }
            // With 30 items and an ItemHeight of 13, the count is capped at 25, so the list is 25
            // * 13 + 4 = 329 pixels tall.
            int listHeight = _listBox.ItemHeight * itemCount + 4;
            _dropdownform.MinimumSize = _dropdownform.Size = _dropdownform.ClientSize = new Size((int)textWidth, listHeight);
            _listBox.Size = _dropdownform.ClientSize;
            _listBox.Refresh();
            _listBox.SelectedIndexChanged += ListBox_SelectedIndexChanged;
            _dropdownform.Refresh();
            // The position is summed from header sizes and column and row sizes. With
            // RowHeadersWidth 40 and columns of 100 and 80, a click in column 2 gives left = 220.
            // With ColumnHeadersHeight 23 and 22-pixel rows, row 1 gives top = 23 + 44 = 67, which
            // is the bottom edge of the clicked row.
            Point location = PointToScreen(new Point(0, 0));
            int left = RowHeadersWidth;
            int top = ColumnHeadersHeight;
            for (int column = 0; column < e.ColumnIndex; column++)
            {
                left += Columns[column].Width;
            }
            for (int row = 0; row <= e.RowIndex; row++)
            {
                top += Rows[row].Height;
            }
            // Scroll offsets are subtracted so the form follows the cell's on-screen position, not
            // its position in the full grid.
            top -= VerticalScrollingOffset;
            left -= HorizontalScrollingOffset;
            // Set before Show so the focus and click handlers can match the open list to this
            // cell.
            selectionCell = cell;
            _dropdownform.Location = new Point(location.X + left + 3, location.Y + top);
            _dropdownform.StartPosition = FormStartPosition.Manual;
            if (!_dropdownform.Visible)
            {
                // Shown as an owned form of the grid.
                _dropdownform.Show(this);
            }
            // After showing, the minimum size is reset to the measured text width and the summed
            // text height.
            _dropdownform.MinimumSize = new Size((int)textWidth, (int)textHeight);
        }

        /// <summary>
        /// Separate text box used for typing a color; ProcessEditColorTextBox removes it from the
        /// grid's Controls after each attempt.
        /// </summary>
        private TextBox EditColorTextBox = new TextBox();
    }
}
