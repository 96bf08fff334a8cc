/*
 * Holds the shared behaviour for grid view settings that choose which columns a grid shows, fill
 * its rows and write edited cell values back to project objects. Derived classes supply the tree,
 * node, grid and formatting steps through the abstract members. Each tree step comes in two
 * overloads: one for TreeControl and Node, one for Telerik's RadTreeView and RadTreeNode. The
 * column choice lives in SelectedColumns: the Add...Children helpers grow or shrink it as a node
 * is checked or unchecked, and the Apply...ToNode methods rebuild checked child nodes from it. A
 * refill runs PreFill first, then PostFillAndSelect with the new rows and the values PreFill
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Types;
using EVRALIX.Workbench;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    public abstract partial class AbstractViewSettings
    {
        public AbstractViewSettings()
        {
            this.SelectedColumns = new List<GridContextItem>();
        }

        /// <summary>
        /// The columns the user has chosen. The list is created once in the constructor, and only
        /// its contents change, through the tree helpers below. ApplySelectedItemsToNode matches
        /// entries with ==, while the attribute and classification methods match them by
        /// ColumnName.
        /// </summary>
        public List<GridContextItem> SelectedColumns { get; private set; }

        public abstract GridContentsType ContentsType { get; }

        /// <summary>
        /// Each tree and node step comes in a pair, one for TreeControl and Node and one for
        /// Telerik's RadTreeView and RadTreeNode, and a derived class has to implement both.
        /// </summary>
        public abstract void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection availableRows);
        public abstract void ApplyTreeSettings(Telerik.WinControls.UI.RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection availableRows);

        /// <summary>
        /// These hooks do nothing by default; a derived class overrides them to act while the tree
        /// is built.
        /// </summary>
        public virtual void OnTreeBuilding(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection availableRows) { }
        public virtual void OnTreeBuilding(Telerik.WinControls.UI.RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection availableRows) { }

        public abstract void ApplyNodeSettings(Node rootNode, WorkbenchDiagnostic diagnostic);
        public abstract void ApplyNodeSettings(Telerik.WinControls.UI.RadTreeNode rootNode, WorkbenchDiagnostic diagnostic);


        public abstract void ApplyGridSettings(DataGridView gridView);
        public abstract void ApplyGridSelection(DataGridView gridView, SelectedObjectCollection2 selectedObjects, WorkbenchDiagnostic diag, string modelName);
        /// <summary>
        /// These are abstract per-cell hooks; ApplyCellValue hands every accepted edit to
        /// FormatCell together with the row's Tag object.
        /// </summary>
        public abstract bool ShouldApplyValue(object toInvolke, string index, GridContextItem item, WorkbenchDiagnostic diag);
        public abstract void FormatRow(DataGridViewRow row, object toInvolke, GridContextItem item, object value, WorkbenchDiagnostic diag);
        public abstract void FormatCell(DataGridViewCell cell, object toInvolke, GridContextItem item, object value, WorkbenchDiagnostic diag);
        public virtual void OnCellsSelected(WorkbenchDiagnostic diag, DataGridViewSelectedCellCollection cells) { }


        /// <summary>
        /// Remembers where the selection was before a refill and then empties the grid, so the
        /// caller can pass selectedColumn and selectedItem on to PostFillAndSelect. With no
        /// selected cell, selectedColumn stays -1 and selectedItem stays null, which makes
        /// PostFillAndSelect fall back to the first cell.
        /// </summary>
        protected virtual void PreFill(
            DataGridView gridView,
            out int selectedColumn,
            out GridContextItem selectedItem
        )
        {
            selectedColumn = -1;
            selectedItem = null;

            if (gridView.SelectedCells.Count > 0)
            {
                // Only the first entry of SelectedCells is used, even when several cells are
                // selected.
                DataGridViewCell cell = gridView.SelectedCells[0];

                selectedColumn = cell.ColumnIndex;

                // The column's Tag carries its GridContextItem; the as cast leaves selectedItem
                // null if the Tag holds something else.
                selectedItem = gridView.Columns[selectedColumn].Tag as GridContextItem;
            }

            // Rows are cleared only after the selection has been read, because clearing them
            // removes the selected cells as well.
            gridView.Rows.Clear();
        }

        /// <summary>
        /// Each entry of rowvalues is one row: element 0 becomes the row's Tag and elements 1
        /// onward fill cells 0 onward. When readonlyvalues is not null it needs an entry for every
        /// row, and flag k applies to cell k+1, so the first cell takes its read-only state from
        /// its column alone. For example, {obj, "a", "b"} with flags {true} gives Tag obj, cell 0
        /// "a" read-only as its column says, and cell 1 "b" read-only.
        /// </summary>
        protected virtual void PostFillAndSelect(
            DataGridView gridView,
            List<object[]> rowvalues,
            GridContextItem selectedItem,
            int selectedColumn,
            List<bool[]> readonlyvalues
        )
        {
            // Rows.Add(count) creates that many empty rows at once, which the loop below then
            // fills by index; with no rows nothing is added.
            if (rowvalues.Count > 0)
                gridView.Rows.Add(rowvalues.Count);

            // Base read-only state per column: the column item's ReadOnly or the whole grid's
            // ReadOnly. The cast expects every column Tag to be a GridContextItem.
            bool[] ribase = new bool[gridView.Columns.Count];
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                ribase[i] = ((GridContextItem)gridView.Columns[i].Tag).ReadOnly || gridView.ReadOnly;
            }

            for (int r = 0; r < rowvalues.Count; r++)
            {
                object[] varr = rowvalues[r];
                bool[] rarr = readonlyvalues != null ? readonlyvalues[r] : null;

                // The row Tag keeps the source object; ApplyCellValue later reads it back and
                // passes it to FormatCell.
                gridView.Rows[r].Tag = varr[0];

                for (int c = 1; c < varr.Length; c++)
                {
                    gridView.Rows[r].Cells[c - 1].Value = varr[c];

                    // For cells after the first, a per-row flag replaces the column's own
                    // ReadOnly. A read-only grid still makes every cell read-only in all three
                    // branches.
                    if (c == 1)
                        gridView.Rows[r].Cells[c - 1].ReadOnly = ribase[c - 1];
                    else if (rarr != null)
                        gridView.Rows[r].Cells[c - 1].ReadOnly = rarr[c - 2] || gridView.ReadOnly;
                    else
                        gridView.Rows[r].Cells[c - 1].ReadOnly = ribase[c - 1];
                }
            }

            // Reapplies the grid's current sort so the refilled rows follow the order last chosen;
            // SortOrder.None keeps the fill order.
            if (gridView.SortedColumn != null)
            {
                switch (gridView.SortOrder)
                {
                    case System.Windows.Forms.SortOrder.Ascending:
                        gridView.Sort(gridView.SortedColumn, System.ComponentModel.ListSortDirection.Ascending);
                        break;

                    case System.Windows.Forms.SortOrder.Descending:
                        gridView.Sort(gridView.SortedColumn, System.ComponentModel.ListSortDirection.Descending);
                        break;
                }
            }

            #region New Select Column
            // Tries to reselect the column that was selected before PreFill. Property columns are
            // matched by reference to the same item. Other kinds are matched by ColumnName among
            // non-property columns, so a rebuilt column with a new item still matches when its
            // name is unchanged.
            if (selectedItem != null && gridView.Rows.Count > 0 && selectedColumn < gridView.Columns.Count)
            {
                gridView.ClearSelection();

                int newColumn = -1;

                foreach (DataGridViewColumn column in gridView.Columns)
                {
                    GridContextItem item = column.Tag as GridContextItem;

                    if (selectedItem.ItemType == ContextItemType.Property)
                    {
                        if (item == selectedItem)
                        {
                            newColumn = column.Index;
                            break;
                        }
                    }
                    else if (item.ItemType != ContextItemType.Property)
                    {
                        if (String.Equals(item.ColumnName, selectedItem.ColumnName))
                        {
                            newColumn = column.Index;
                            break;
                        }
                    }
                }

                // The match is selected in row 0, not in the row that was selected before; when
                // nothing matches, no cell is selected.
                if (newColumn >= 0)
                    gridView.Rows[0].Cells[newColumn].Selected = true;

                // Returns even when no column matched. The first-cell fallback below runs only
                // when there was no earlier selection, the grid has no rows, or selectedColumn is
                // out of range.
                return;
            }
            #endregion

            #region Select Column
            if (gridView.Rows.Count > 0 && gridView.Columns.Count > 0)
            {
                // Falls back to making the first cell of the first row current.
                gridView.CurrentCell = gridView.Rows[0].Cells[0];
            }
            #endregion
        }

        /// <summary>
        /// Attaches a display delegate to every item whose ColumnName equals contextName and marks
        /// it as a selection item. Several items with the same name all get the delegate, and no
        /// match changes nothing.
        /// </summary>
        internal static void SetValueToString(GridContextItem[] items, string contextName, ToStringDelegate toStringDelegate)
        {
            foreach (GridContextItem item in items)
            {
                if (String.Equals(item.ColumnName, contextName))
                {
                    item.IsSelection = true;
                    item.ValueToString = toStringDelegate;
                }
            }
        }

        /// <summary>
        /// Works the same as the overload above and also attaches the SetCellValueToString delegate
        /// to each matching item.
        /// </summary>
        internal static void SetValueToString(GridContextItem[] items, string contextName, ToStringDelegate toStringDelegate, SetCellValueToString setCellValueDelagate)
        {
            foreach (GridContextItem item in items)
            {
                if (String.Equals(item.ColumnName, contextName))
                {
                    item.IsSelection = true;
                    item.ValueToString = toStringDelegate;
                    item.SetCellValueToString = setCellValueDelagate;
                }
            }
        }

        /// <summary>
        /// Reports whether itemObject's classifications contain item under classification,
        /// returning false for any null argument; it changes nothing.
        /// </summary>
        protected bool UpdateItemClassification(IItemObject itemObject, Classification classification, ClassificationItem item)
        {
            if (itemObject == null || classification == null || item == null)
                return false;

            return itemObject.Classifications.ContainsItem(classification, item);
        }

        /// <summary>
        /// Writes value into every Basic attribute whose template name equals the column name, slot
        /// by slot according to each slot's PrimType. The value goes through its string form, with
        /// null becoming an empty string, and parsing uses the current culture. A numeric slot
        /// keeps its old value when the string does not parse as its type: "-3" sets a SignedInt
        /// slot to -3 and leaves an UnsignedInt slot unchanged. Each changed slot sets
        /// design.UpdateRequired when design is given.
        /// </summary>
        protected void UpdateAttribute(GridContextItem contextItem, AttributeCollection attributes, Object value, ProjectData design)
        {
            string strValue = value == null ? String.Empty : value.ToString();

            foreach (Attr attribute in attributes)
            {
                if (!String.Equals(attribute.Template.Name, contextItem.ColumnName))
                    continue;

                // Attributes of any other ValueType are skipped.
                if (attribute.Value.ValueType == EVRALIX.Project.Types.ValueType.Basic)
                {
                    PrimitiveValue primValue = (PrimitiveValue)attribute.Value;

                    int valueCount = primValue.values.Count;

                    // values and types are read in step by index, so types needs at least as many
                    // entries as values.
                    for (int i = 0; i < valueCount; i++)
                    {
                        switch (primValue.types[i])
                        {
                            // Slots of these types are left untouched by an edit from the grid.
                            case PrimType.URI:
                            case PrimType.Base64Binary:
                            case PrimType.ElaspedTime:
                            case PrimType.DateTime:
                            case PrimType.File:
                            case PrimType.SignedByte:
                            case PrimType.UnsignedByte:
                            case PrimType.SignedShort:
                            case PrimType.UnsignedShort:
                                break;

                            case PrimType.SignedInt:
                                {
                                    int iValue;
                                    // A failed parse breaks out of the case with the slot
                                    // unchanged and UpdateRequired not set; the numeric cases
                                    // below follow the same pattern.
                                    if (!int.TryParse(strValue, out iValue))
                                        break;

                                    primValue.values[i] = iValue;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }

                            case PrimType.UnsignedInt:
                                {
                                    uint uiValue;
                                    if (!uint.TryParse(strValue, out uiValue))
                                        break;

                                    primValue.values[i] = uiValue;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }

                            case PrimType.SignedLong:
                                {
                                    long lValue;
                                    if (!long.TryParse(strValue, out lValue))
                                        break;

                                    primValue.values[i] = lValue;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }

                            case PrimType.UnsignedLong:
                                {
                                    ulong ulValue;
                                    if (!ulong.TryParse(strValue, out ulValue))
                                        break;

                                    primValue.values[i] = ulValue;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }

                            case PrimType.Float:
                                {
                                    float fValue;
                                    if (!float.TryParse(strValue, out fValue))
                                        break;

                                    primValue.values[i] = fValue;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }

                            case PrimType.Double:
                                {
                                    double dValue;
                                    if (!double.TryParse(strValue, out dValue))
                                        break;

                                    primValue.values[i] = dValue;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }

                            case PrimType.String:
                                {
                                    // String slots take the text as it is, an empty string
                                    // included, so they always count as changed.
                                    primValue.values[i] = strValue;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }

                            case PrimType.Array:
                            case PrimType.Group:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes an edited value for one cell and hands it, with the row's Tag object and the
        /// column's item, to FormatCell. Edits beyond the last row or column, or in a column whose
        /// item is read-only, are dropped. A Color column given a string first has it parsed into a
        /// Color, and a string that cannot be read as one is dropped.
        /// </summary>
        public virtual void ApplyCellValue(DataGridView gridView, int rowIndex, int columnIndex, object value, WorkbenchDiagnostic diagnostic)
        {
            if (gridView == null || rowIndex >= gridView.Rows.Count || columnIndex >= gridView.Columns.Count)
                return;

            // The column Tag is expected to hold a GridContextItem, and the item's ReadOnly is
            // checked rather than the cell's.
            GridContextItem item = gridView.Columns[columnIndex].Tag as GridContextItem;

            if (item.ReadOnly)
                return;

            object rowObject = gridView.Rows[rowIndex].Tag;

            if (item.DataType == GridDataType.Color && value is string)
            {
                // The text is upper-cased so channel keys are found in either case, then split on
                // commas. Two forms are read: keyed parts in Color.ToString's form, such as "Color
                // [A=255, R=10, G=20, B=30]", and plain number lists such as "10,20,30" or
                // "128,10,20,30".
                string[] parts = ((string)value).ToUpper().Split(new char[] { ',' });

                int alpha = 0;
                int red = 0;
                int green = 0;
                int blue = 0;

                bool hasAlpha = false;
                bool hasRed = false;
                bool hasGreen = false;
                bool hasBlue = false;

                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i];

                    if (part.Contains('='))
                    {
                        // Only the last character before '=' picks the channel, so "COLOR [A"
                        // counts as A, and the trailing ']' is cut from the value, so "30]" reads
                        // as 30.
                        int separator = part.IndexOf('=');
                        string valueText = part.Substring(separator + 1).Trim().TrimEnd(']');
                        string key = separator > 0 ? part.Substring(0, separator).Trim() : String.Empty;

                        // A part that starts with '=' has no key and so no channel, and its value
                        // is ignored.
                        char channel = '\0';
                        if (key.Length > 0)
                            channel = key[key.Length - 1];

                        if (channel == 'A')
                        {
                            if (int.TryParse(valueText, out alpha))
                                hasAlpha = true;
                        }
                        else if (channel == 'R')
                        {
                            if (int.TryParse(valueText, out red))
                                hasRed = true;
                        }
                        else if (channel == 'G')
                        {
                            if (int.TryParse(valueText, out green))
                                hasGreen = true;
                        }
                        else if (channel == 'B')
                        {
                            if (int.TryParse(valueText, out blue))
                                hasBlue = true;
                        }
                    }
                    else if (parts.Length == 3)
                    {
                        switch (i)
                        {
                            case 0:
                                if (int.TryParse(part, out red))
                                    hasRed = true;
                                break;
                            case 1:
                                if (int.TryParse(part, out green))
                                    hasGreen = true;
                                break;
                            case 2:
                                if (int.TryParse(part, out blue))
                                    hasBlue = true;
                                break;
                        }
                    }
                    else if (parts.Length == 4)
                    {
                        switch (i)
                        {
                            case 0:
                                if (int.TryParse(part, out alpha))
                                    hasAlpha = true;
                                break;
                            case 1:
                                if (int.TryParse(part, out red))
                                    hasRed = true;
                                break;
                            case 2:
                                if (int.TryParse(part, out green))
                                    hasGreen = true;
                                break;
                            case 3:
                                if (int.TryParse(part, out blue))
                                    hasBlue = true;
                                break;
                        }
                    }
                }

                // Red, green and blue all have to have parsed; otherwise the edit is dropped
                // without calling FormatCell.
                if (!hasRed || !hasGreen || !hasBlue)
                    return;

                // Alpha is optional and defaults to fully opaque, so "10,20,30" becomes
                // Color.FromArgb(255, 10, 20, 30).
                if (!hasAlpha)
                    alpha = 255;

                // A component outside 0 to 255 drops the edit in the same way as a missing channel.
                if (alpha < 0 || alpha > 255 || red < 0 || red > 255 || green < 0 || green > 255 || blue < 0 || blue > 255)
                    return;

                // From here on, value is a Color instead of the typed string.
                value = Color.FromArgb(alpha, red, green, blue);
            }

            DataGridViewCell cell = gridView.Rows[rowIndex].Cells[columnIndex];

            // Values for other column types, and non-string values, reach FormatCell unchanged.
            FormatCell(cell, rowObject, item, value, diagnostic);
        }

        #region Internal Context Items Loads
        /// <summary>
        /// Restores a parent node from SelectedColumns. If any of availableItems is already
        /// selected, the node is checked, gets one child per available item (checked when that item
        /// is selected) and is expanded. With no overlap the node is left as it is and gets no
        /// children. SelectedColumns itself is not changed.
        /// </summary>
        public void ApplySelectedItemsToNode(Node node, GridContextItem[] availableItems)
        {
            bool isSelected = SelectedColumns.Any(selected => availableItems.Any(available => available == selected));

            if (!isSelected)
                return;

            node.Checked = true;

            foreach (GridContextItem item in availableItems)
            {
                bool isChecked = SelectedColumns.Any(selected => selected == item);
                AddChild(node, item, isChecked);
            }

            node.Expand();
        }

        /// <summary>
        /// RadTreeNode counterpart of ApplySelectedItemsToNode, with the same rules.
        /// </summary>
        public void ApplySelectedItemsToTreeNode(Telerik.WinControls.UI.RadTreeNode node, GridContextItem[] availableItems)
        {
            bool isSelected = SelectedColumns.Any(selected => availableItems.Any(available => available == selected));

            if (!isSelected)
                return;

            node.Checked = true;

            foreach (GridContextItem item in availableItems)
            {
                bool isChecked = SelectedColumns.Any(selected => selected == item);
                AddChild(node, item, isChecked);
            }

            node.Expand();
        }

        /// <summary>
        /// Checks and fills the node when any selected column is an attribute item, even one not in
        /// attributes; each attribute child is checked when a selected column has its name. The
        /// child items are newly created by AddAttributeChild and are not put into SelectedColumns.
        /// </summary>
        public void ApplyAttributesToNode(Node node, List<ValueTemplate> attributes)
        {
            bool isSelected = SelectedColumns.Any(selected => selected.ItemType == ContextItemType.Attribute);

            if (!isSelected)
                return;

            node.Checked = true;

            foreach (ValueTemplate attribute in attributes)
            {
                bool isChecked = SelectedColumns.Any(selected => String.Equals(attribute.Name, selected.ColumnName));
                AddAttributeChild(node, attribute, isChecked);
            }

            node.Expand();
        }

        /// <summary>
        /// RadTreeNode counterpart of ApplyAttributesToNode, with the same rules.
        /// </summary>
        public void ApplyAttributesToTreeNode(Telerik.WinControls.UI.RadTreeNode node, List<ValueTemplate> attributes)
        {
            bool isSelected = SelectedColumns.Any(selected => selected.ItemType == ContextItemType.Attribute);

            if (!isSelected)
                return;

            node.Checked = true;

            foreach (ValueTemplate attribute in attributes)
            {
                bool isChecked = SelectedColumns.Any(selected => String.Equals(attribute.Name, selected.ColumnName));
                AddAttributeChild(node, attribute, isChecked);
            }

            node.Expand();
        }

        /// <summary>
        /// Follows the same scheme as ApplyAttributesToNode for classifications: any selected
        /// classification item triggers it, and children are checked by name match.
        /// </summary>
        public void ApplyClassificationsToNode(Node node, ClassificationCollection classifications)
        {
            bool isSelected = SelectedColumns.Any(selected => selected.ItemType == ContextItemType.Classification);

            if (!isSelected)
                return;

            node.Checked = true;

            foreach (Classification classification in classifications)
            {
                bool isChecked = SelectedColumns.Any(selected => String.Equals(classification.Name, selected.ColumnName));
                AddClassificationChild(node, classification, isChecked);
            }

            node.Expand();
        }

        /// <summary>
        /// RadTreeNode counterpart of ApplyClassificationsToNode, with the same rules.
        /// </summary>
        public void ApplyClassificationsToTreeNode(Telerik.WinControls.UI.RadTreeNode node, ClassificationCollection classifications)
        {
            bool isSelected = SelectedColumns.Any(selected => selected.ItemType == ContextItemType.Classification);

            if (!isSelected)
                return;

            node.Checked = true;

            foreach (Classification classification in classifications)
            {
                bool isChecked = SelectedColumns.Any(selected => String.Equals(classification.Name, selected.ColumnName));
                AddClassificationChild(node, classification, isChecked);
            }

            node.Expand();
        }

        /// <summary>
        /// Runs after a parent node's check state changes. When checked, a checked child is added
        /// for every available item and each item is appended to SelectedColumns. When unchecked,
        /// the items of checked children are removed from SelectedColumns before all children are
        /// cleared, and items of children already unchecked are left alone.
        /// </summary>
        protected void AddRemoveChildren(Node node, GridContextItem[] availableItems)
        {
            if (node.Checked)
            {
                foreach (GridContextItem item in availableItems)
                {
                    AddChild(node, item, true);
                    SelectedColumns.Add(item);
                }

                node.Expand();
            }
            else
            {
                // Removal has to happen before Nodes.Clear, since the items are found only through
                // the child nodes' Tags.
                foreach (Node child in node.Nodes)
                {
                    if (child.Checked)
                    {
                        GridContextItem item = child.Tag as GridContextItem;
                        if (item != null)
                            SelectedColumns.Remove(item);
                    }
                }

                node.Nodes.Clear();
            }
        }

        /// <summary>
        /// RadTreeNode counterpart of AddRemoveChildren, with the same rules.
        /// </summary>
        protected void AddRemoveChildren(Telerik.WinControls.UI.RadTreeNode node, GridContextItem[] availableItems)
        {
            if (node.Checked)
            {
                foreach (GridContextItem item in availableItems)
                {
                    AddChild(node, item, true);
                    SelectedColumns.Add(item);
                }

                node.Expand();
            }
            else
            {
                foreach (Telerik.WinControls.UI.RadTreeNode child in node.Nodes)
                {
                    if (child.Checked)
                    {
                        GridContextItem item = child.Tag as GridContextItem;
                        if (item != null)
                            SelectedColumns.Remove(item);
                    }
                }

                node.Nodes.Clear();
            }
        }

        /// <summary>
        /// Adds one child node for an existing item, labelled with its ColumnName plus " (Read
        /// Only)" for read-only items. The item goes into Tag so AddRemoveChildren can find it
        /// later.
        /// </summary>
        protected void AddChild(Node parent, GridContextItem item, bool isChecked)
        {
            bool isReadOnly = item.ReadOnly;

            Node node;

            if (isReadOnly)
                node = new Node(String.Concat(item.ColumnName, " (Read Only)"));
            else
                node = new Node(item.ColumnName);

            node.Checked = isChecked;
            node.Tag = item;
            parent.Nodes.Add(node);
        }

        /// <summary>
        /// RadTreeNode counterpart of the AddChild above.
        /// </summary>
        protected void AddChild(Telerik.WinControls.UI.RadTreeNode parent, GridContextItem item, bool isChecked)
        {
            bool isReadOnly = item.ReadOnly;

            Telerik.WinControls.UI.RadTreeNode node;

            if (isReadOnly)
                node = new Telerik.WinControls.UI.RadTreeNode(String.Concat(item.ColumnName, " (Read Only)"));
            else
                node = new Telerik.WinControls.UI.RadTreeNode(item.ColumnName);

            node.Checked = isChecked;
            node.Tag = item;
            parent.Nodes.Add(node);
        }

        /// <summary>
        /// Attribute version of AddRemoveChildren. When checked, each attribute gets a new checked
        /// child whose item is capped at 360 for automatic column width and added to
        /// SelectedColumns. With design null no children are added, though the node is still
        /// expanded. Unchecking works as in AddRemoveChildren.
        /// </summary>
        protected void AddAttributeChildren(Node node, List<ValueTemplate> attributes, ProjectData design)
        {
            if (node.Checked)
            {
                if (design != null)
                {
                    List<ValueTemplate>.Enumerator attrEnumerator = attributes.GetEnumerator();
                    while (attrEnumerator.MoveNext())
                    {
                        ValueTemplate attribute = attrEnumerator.Current;
                        GridContextItem item = AddAttributeChild(node, attribute, true);
                        item.MaximumAutoColumnWidth = 360;
                        SelectedColumns.Add(item);
                    }
                }

                node.Expand();
            }
            else
            {
                foreach (Node child in node.Nodes)
                {
                    if (child.Checked)
                    {
                        GridContextItem item = child.Tag as GridContextItem;
                        if (item != null)
                            SelectedColumns.Remove(item);
                    }
                }

                node.Nodes.Clear();
            }
        }

        /// <summary>
        /// RadTreeNode counterpart of the AddAttributeChildren above.
        /// </summary>
        protected void AddAttributeChildren(
            Telerik.WinControls.UI.RadTreeNode node,
            List<ValueTemplate> attributes,
            ProjectData design
        )
        {
            if (node.Checked)
            {
                if (design != null)
                {
                    List<ValueTemplate>.Enumerator attrEnumerator = attributes.GetEnumerator();
                    while (attrEnumerator.MoveNext())
                    {
                        ValueTemplate attribute = attrEnumerator.Current;
                        GridContextItem item = AddAttributeChild(node, attribute, true);
                        item.MaximumAutoColumnWidth = 360;
                        SelectedColumns.Add(item);
                    }
                }

                node.Expand();
            }
            else
            {
                foreach (Telerik.WinControls.UI.RadTreeNode child in node.Nodes)
                {
                    if (child.Checked)
                    {
                        GridContextItem item = child.Tag as GridContextItem;
                        if (item != null)
                            SelectedColumns.Remove(item);
                    }
                }

                node.Nodes.Clear();
            }
        }

        /// <summary>
        /// Creates a new GridContextItem from the attribute template on every call, attaches it to
        /// a new child node named after the attribute, and returns it so the caller can register
        /// it.
        /// </summary>
        protected GridContextItem AddAttributeChild(Node parent, ValueTemplate attribute, bool isChecked)
        {
            Node node;

            GridContextItem item = new GridContextItem(attribute);
            node = new Node(attribute.Name);
            node.Checked = isChecked;
            node.Tag = item;
            parent.Nodes.Add(node);

            return item;
        }

        /// <summary>
        /// RadTreeNode counterpart of the AddAttributeChild above.
        /// </summary>
        protected GridContextItem AddAttributeChild(Telerik.WinControls.UI.RadTreeNode parent, ValueTemplate attribute, bool isChecked)
        {
            Telerik.WinControls.UI.RadTreeNode node;

            GridContextItem item = new GridContextItem(attribute);
            node = new Telerik.WinControls.UI.RadTreeNode(attribute.Name);
            node.Checked = isChecked;
            node.Tag = item;
            parent.Nodes.Add(node);

            return item;
        }

        /// <summary>
        /// Classification version of AddRemoveChildren; it adds a new checked child item per
        /// classification, with no design check and no width cap.
        /// </summary>
        protected void AddClassificationChildren(Node node, ClassificationCollection classifications)
        {
            if (node.Checked)
            {
                foreach (Classification classification in classifications)
                {
                    GridContextItem item = AddClassificationChild(node, classification, true);
                    SelectedColumns.Add(item);
                }

                node.Expand();
            }
            else
            {
                foreach (Node child in node.Nodes)
                {
                    if (child.Checked)
                    {
                        GridContextItem item = child.Tag as GridContextItem;
                        if (item != null)
                            SelectedColumns.Remove(item);
                    }
                }

                node.Nodes.Clear();
            }
        }

        /// <summary>
        /// RadTreeNode counterpart of the AddClassificationChildren above.
        /// </summary>
        protected void AddClassificationChildren(Telerik.WinControls.UI.RadTreeNode node, ClassificationCollection classifications)
        {
            if (node.Checked)
            {
                foreach (Classification classification in classifications)
                {
                    GridContextItem item = AddClassificationChild(node, classification, true);
                    SelectedColumns.Add(item);
                }

                node.Expand();
            }
            else
            {
                foreach (Telerik.WinControls.UI.RadTreeNode child in node.Nodes)
                {
                    if (child.Checked)
                    {
                        GridContextItem item = child.Tag as GridContextItem;
                        if (item != null)
                            SelectedColumns.Remove(item);
                    }
                }

                node.Nodes.Clear();
            }
        }

        /// <summary>
        /// Works like AddAttributeChild, with a new item built from the classification and the node
        /// named after it.
        /// </summary>
        protected GridContextItem AddClassificationChild(Node parent, Classification classification, bool isChecked)
        {
            Node node;

            GridContextItem item = new GridContextItem(classification);
            node = new Node(classification.Name);
            node.Checked = isChecked;
            node.Tag = item;
            parent.Nodes.Add(node);

            return item;
        }

        /// <summary>
        /// RadTreeNode counterpart of the AddClassificationChild above.
        /// </summary>
        protected GridContextItem AddClassificationChild(Telerik.WinControls.UI.RadTreeNode parent, Classification classification, bool isChecked)
        {
            Telerik.WinControls.UI.RadTreeNode node;

            GridContextItem item = new GridContextItem(classification);
            node = new Telerik.WinControls.UI.RadTreeNode(classification.Name);
            node.Checked = isChecked;
            node.Tag = item;
            parent.Nodes.Add(node);

            return item;
        }
        #endregion

        #region Static
        /// <summary>
        /// Formats a point as "(x,y)", so x 3 and y 4 give "(3,4)".
        /// </summary>
        protected static String ToPointString(int x, int y)
        {
            return String.Format("({0},{1})", x, y);
        }

        /// <summary>
        /// Uses the same "(w,h)" form for a size.
        /// </summary>
        protected static String ToSizeString(int width, int height)
        {
            return String.Format("({0},{1})", width, height);
        }

        /// <summary>
        /// Reads the first two comma-separated entries as x and y and returns true only when both
        /// parse. Empty entries are dropped first, so "3,,4" gives (3,4) and true, and entries
        /// after the second are ignored. A missing or bad part leaves 0 with false, so "3" gives
        /// (3,0) and false; null or blank text gives Point.Empty.
        /// </summary>
        public static bool TryParsePoint(String text, out Point p)
        {
            if (String.IsNullOrWhiteSpace(text))
            {
                p = Point.Empty;

                return false;
            }

            int x = 0;
            int y = 0;

            bool xParsed = false;
            bool yParsed = false;
            // int.TryParse accepts leading and trailing white space, so " 3, 4" parses as well.
            string[] points = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (points.Length > 0 && !String.IsNullOrWhiteSpace(points[0]))
                xParsed = int.TryParse(points[0], out x);

            if (points.Length > 1 && !String.IsNullOrWhiteSpace(points[1]))
                yParsed = int.TryParse(points[1], out y);

            p = new Point(x, y);

            return xParsed && yParsed;
        }

        /// <summary>
        /// Applies the same rules as TryParsePoint to width and height, so "10,20" gives a 10 by 20
        /// size and true.
        /// </summary>
        public static bool TryParseSize(String text, out Size d)
        {
            if (String.IsNullOrWhiteSpace(text))
            {
                d = Size.Empty;

                return false;
            }

            int width = 0;
            int height = 0;

            bool widthParsed = false;
            bool heightParsed = false;
            string[] points = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (points.Length > 0 && !String.IsNullOrWhiteSpace(points[0]))
                widthParsed = int.TryParse(points[0], out width);

            if (points.Length > 1 && !String.IsNullOrWhiteSpace(points[1]))
                heightParsed = int.TryParse(points[1], out height);

            d = new Size(width, height);

            return widthParsed && heightParsed;
        }
        #endregion
    }
}
