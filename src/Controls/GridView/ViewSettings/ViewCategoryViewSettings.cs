#region Using directives

using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Workbench;
using EVRALIX.Draw;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;

using Telerik.WinControls.UI;

using TN_prd = Telerik.WinControls.UI.RadTreeNode;
#endregion

namespace EVRALIX.Controls.GridView.ViewSettings
{
    class ViewCategoryViewSettings : AbstractViewSettings
    {
        #region Class Overrides

        public override GridContentsType ContentsType
        {
            get
            {
                return GridContentsType.SelectedObjects;
            }
        }

        #endregion Class Overrides

        #region Private Class Members

        private static GridContextItem[] _categoryDetails;

        #endregion Private Class Members

        #region Public Static Properties

        public static GridContextItem[] CategoryDetails
        {
            get
            {
                return _categoryDetails;
            }
        }

        #endregion Public Static Properties

        #region Construction

        // Make sure we have a single arbitrary column in the selected data to display
        static ViewCategoryViewSettings()
        {
            Color backcolor = Colors.LightGreen.ToColor();
            
            // This single required Name item is shared by every instance and backs both tree
            // overloads and the subtree check.
            _categoryDetails = new GridContextItem[]
            {
                // Do not localize: variable
                new GridContextItem("Name", GridDataType.String, ContextItemType.RequiredProperty,false),
            };
        }

        #endregion Construction

        #region For Column Settings TreeControl

        /// <summary>
        /// Populates the tree with a root node holding the category columns.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostics,
            SelectedObjectGridContextTypeCollection optionalList = null)
        {
            Node root = new Node("root");
            tree.Nodes.Add(root);

            // The root node is added to the tree before it is filled.
            ApplySelectedItemsToNode(root, _categoryDetails);
        }

        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic diagnostics,
             SelectedObjectGridContextTypeCollection optionalList = null)
        {
            TN_prd root = new TN_prd("root");
            tree.Nodes.Add(root);

            ApplySelectedItemsToTreeNode(root, _categoryDetails);
        }



        /// <summary>
        /// Synchronizes the tree when the user makes changes to what columns are shown.
        /// </summary>
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diagnostics)
        {
            if (node == null)
                return;

            // The tree control matches the subtree node by its Text, while the RadTreeView
            // overload below matches it by Name.
            if (node.Text == GridContextDataTypeString_items)
            {
                // This must be a check to add or remove the whole sub-tree
                AddRemoveChildren(node, _categoryDetails);
                return;
            }

            // Otherwise, it's a single check
            var column = node.Tag as GridContextItem;
            if (column != null)
            {
                // A checked node removes its column and an unchecked one adds it, so this is
                // called with the check state from before the change.
                if (node.Checked)
                    SelectedColumns.Remove(column);
                else
                    SelectedColumns.Add(column);
            }

        }

        /// <summary>
        /// Synchronizes the tree when the user makes changes to what columns are shown.
        /// </summary>
        public override void ApplyNodeSettings(TN_prd node, WorkbenchDiagnostic diagnostics)
        {
            if (node == null)
                return;

            if (node.Name == GridContextDataTypeString_items)
            {
                // This must be a check to add or remove the whole sub-tree
                AddRemoveChildren(node, _categoryDetails);
                return;
            }

            // Otherwise, it's a single check
            var column = node.Tag as GridContextItem;
            if (column != null)
            {
                if (node.Checked)
                    SelectedColumns.Remove(column);
                else
                    SelectedColumns.Add(column);
            }

        }

        #endregion For Column Settings TreeControl

        #region For Column Settings DataGridView

        public override void ApplyGridSettings(DataGridView grid)
        {
            // Add the name column
            DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            nameColumn.HeaderText = "Name";
            // The settings columns are added before the name column, so the name column always
            // comes after them.
            AddColumnSettingsCols(grid);
            grid.Columns.Add(nameColumn);
            // The tag is set after the column has been added to the grid; it carries the light
            // green back colour that the static list leaves out.
            nameColumn.Tag = new GridContextItem("Name", GridDataType.String, ContextItemType.RequiredProperty, false, Colors.LightGreen.ToColor());
            nameColumn.Visible = true;
        }

        #endregion For Column Settings DataGridView

        #region For Content Settings DataGridView

        /// <summary>
        /// Fills datagridview rows with Selected Object View in dataset, selected Column, SQL Filter
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 list, WorkbenchDiagnostic diagnostics, string stringQuery)
        {
            PreFill(grid, out var numberSelectedColumns, out var checkedNameForInstanceRows);
            SelectedViewCategoryCollection UncheckedCategories = list.ViewCategories;
            // With no categories the method returns before PostFillAndSelect, so the grid keeps
            // whatever PreFill left in it.
            if (UncheckedCategories.Count == 0) return;
            int columnCount = SelectedColumns.Count;
            List<object[]> instanceRows = new List<object[]>(UncheckedCategories.Count);
            for (int i = 0; i < UncheckedCategories.Count; i++)
            {
                ViewCategory UC = UncheckedCategories[i];
                if (!ShouldApplyValue(UC, stringQuery, checkedNameForInstanceRows, diagnostics))
                    continue;
                // Two leading slots come before the selected columns: slot 0 holds the category
                // itself and slot 1 its name, so a selected column j lands at j + 2. With 3
                // selected columns each row has 5 cells.
                object[] row = new object[SelectedColumns.Count + 2];
                row[1] = UC.Name;
                row[0] = UC;
                for (int j = 0; j < columnCount; j++)
                {
                    // Grid column 0 is skipped, so selected column j is read from grid column j +
                    // 1; the description is written only where the selected column is the
                    // description column.
                    var columnName = grid.Columns[j + 1].HeaderText;
                    var columnNameProperty = SelectedColumns[j].ColumnName;
                    if (columnNameProperty == ConstantsProject.DescriptionName)
                        row[j + 2] =UC.Description;
                }
                instanceRows.Add(row);
            }
            PostFillAndSelect(grid, instanceRows, checkedNameForInstanceRows, numberSelectedColumns, null);
        }

        public override bool ShouldApplyValue(object selectedObject, string stringQuery, GridContextItem checkedNameForInstanceRows, WorkbenchDiagnostic diagnostics)
        {
            // If no condition is specified, than the row is accepted.

            if (stringQuery.IsNothingOrEmptyTrim()) return true;

            // If no column is specified, the row is accepted too.
            if (checkedNameForInstanceRows == null) return true;

            // Have a valid condition, Get the object
            ViewCategory UC = selectedObject as ViewCategory;

            string propertyName = checkedNameForInstanceRows.ColumnName;
            string upperCaseCond = stringQuery.ToUpper().Trim();

            
            // Get property from selected object and value
            if (propertyName == ConstantsProject.NameName)
                return (UC.Name.ToUpper().Trim()).Contains(upperCaseCond);
            else if (propertyName == ConstantsProject.DescriptionName)
                return (UC.Description.ToUpper().Trim()).Contains(upperCaseCond);
            else
                return false;
        }

        #endregion For Content Settings DataGridView

        #region For Properties Settings DataGridView

        /// <summary>
        /// Fill gridview related to Properties Settings of the SOVF selected object
        /// </summary>
        public override void FormatRow(DataGridViewRow row, object rowTagObject,
            GridContextItem colTagGridContextItem, object value, WorkbenchDiagnostic diagnostics)
        {
            ViewCategory uc = rowTagObject as ViewCategory;
            // Rows not tagged with a ViewCategory and columns without a context item are ignored.
            if (uc == null || colTagGridContextItem == null)
                return;
            var colName = colTagGridContextItem.ColumnName;
            var strValue = value as string;
            // Only string values are written back; a null or non-string value leaves the category
            // unchanged, as does any other column name.
            if (colName == ConstantsProject.NameName && strValue != null)
                uc.Name = strValue;
            else if (colName == ConstantsProject.DescriptionName && strValue != null)
                uc.Description = strValue;

        }

        #endregion For Properties Settings DataGridView

        #region For Properties Settings DataGridView Value Cells

        /// <summary>
        /// Fill the property value cells.
        /// </summary>
        public override void FormatCell(DataGridViewCell cell, object rowTagObject,
            GridContextItem colTagGridContextItem, object value, WorkbenchDiagnostic diagnostics)
        {
            // Only name and description cells get value formatting, but every cell that has an
            // owning row is passed on to row formatting.
            if ((colTagGridContextItem.ColumnName == ConstantsProject.NameName || colTagGridContextItem.ColumnName == ConstantsProject.DescriptionName) &&
                value is string strValue)
                FormatCellValues(cell, strValue);
            if (cell.OwningRow != null)
                FormatEachRow(cell.OwningRow, cell);
        }

        #endregion For Properties Settings DataGridView Value Cells
    }
}
