/*
 * Drives a grid that lists maintenance procedures: it builds the column-picker tree, tracks which
 * columns are chosen, lays out and fills the grid, filters rows by text, and writes cell edits
 * back to the procedures. ApplyGridSettings puts the fixed procedure-name column at grid position
 * 0 before FillUserNodes runs, and ApplyGridSelection depends on that layout when it maps the
 * inherited SelectedColumns list to grid columns. Rows are built between PreFill and
 * PostFillAndSelect, and ShouldApplyValue decides which procedures get a row. Each tree and node
 * method comes in two forms, one for the TreeControl/Node types and one for the Telerik
 * RadTreeView/RadTreeNode types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Telerik.WinControls.UI;

using EVRALIX.Workbench;
using EVRALIX.Project;
using EVRALIX.Project.Types;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using EVRALIX.Draw;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Requirements;
using EVRALIX.Collections;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Project.Views;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>
    /// Procedure-specific column choices, row building and edit handling on top of the shared
    /// AbstractViewSettings machinery.
    /// </summary>
    internal class MaintenanceProcedureViewSettings : AbstractViewSettings
    {
        public override GridContentsType ContentsType
        {
            get { return GridContentsType.MaintenanceProcedures; }
        }

        /// <summary>
        /// Four detail column items shared by every instance; the static constructor sets them
        /// once, before the class is first used.
        /// </summary>
        private static GridContextItem[] _faultGroupDetails;

        /// <summary>
        /// Returns the field itself rather than a copy, so any caller that changes an element
        /// changes what every tree shows.
        /// </summary>
        public static GridContextItem[] FaultGroupDetails
        {
            get { return MaintenanceProcedureViewSettings._faultGroupDetails; }
        }

        static MaintenanceProcedureViewSettings()
        {
            GridContextItem[] tempDetails = new GridContextItem[]
            {
                new GridContextItem("ISOLATED_PROB", GridDataType.String, ContextItemType.CurrentItemProperty, true),
                new GridContextItem("PROBABILITY", GridDataType.String, ContextItemType.CurrentItemProperty, true),
                new GridContextItem("LINE_RATE", GridDataType.String, ContextItemType.CurrentItemProperty, true),
                new GridContextItem("UNIQUE_ID", GridDataType.Number, ContextItemType.CurrentItemProperty, true),
            };
            MaintenanceProcedureViewSettings._faultGroupDetails = tempDetails;
        }

        /// <summary>
        /// Adds one "Details" root holding the four detail items; the collection argument is not
        /// read here.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic wbDiag, SelectedObjectGridContextTypeCollection notUsed)
        {
            Node node = new Node("Details");
            tree.Nodes.Add(node);
            this.ApplySelectedItemsToNode(node, MaintenanceProcedureViewSettings._faultGroupDetails);
        }

        /// <summary>
        /// Telerik version of the method above: the same "Details" root and the same four items,
        /// built as RadTreeNode objects.
        /// </summary>
        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic wbDiag, SelectedObjectGridContextTypeCollection notUsed)
        {
            RadTreeNode node = new RadTreeNode("Details");
            tree.Nodes.Add(node);
            this.ApplySelectedItemsToTreeNode(node, MaintenanceProcedureViewSettings._faultGroupDetails);
        }

        /// <summary>
        /// Chooses an action from the node's Text: the FAULT_GROUP_DETAILS group is refilled with
        /// the detail items, the ATTRIBUTES group is refilled with attribute templates, and a leaf
        /// toggles its column in SelectedColumns.
        /// </summary>
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic wbDiag)
        {
            ProjectData pd = wbDiag != null ? wbDiag.Design : null;
            if (node == null)
                return;

            string str = node.Text;
            if (str.StrEquiv("FAULT_GROUP_DETAILS"))
            {
                AddRemoveChildren(node, MaintenanceProcedureViewSettings.FaultGroupDetails);
                return;
            }

            if (str.StrEquiv("ATTRIBUTES"))
            {
                // Only templates whose Entity passes HasLowNibbleFlags are offered as attribute
                // columns; the rest of pd.Attributes is left out of the tree.
                List<ValueTemplate> valueTemplates = new List<ValueTemplate>();
                foreach (ValueTemplate valueTemplate in pd.Attributes)
                {
                    if (valueTemplate.Entity.HasLowNibbleFlags())
                        valueTemplates.Add(valueTemplate);
                }
                this.AddAttributeChildren(node, valueTemplates, pd);
                return;
            }

            // Group nodes have returned already; a node whose Tag is not a GridContextItem stands
            // for no column and changes nothing.
            GridContextItem currentItem = node.Tag as GridContextItem;
            if (currentItem == null)
                return;

            // The change follows the node's current check state: if it is checked, the item is
            // removed, and if it is unchecked, the item is added, so each call flips the item's
            // membership.
            if (node.IsChecked)
                this.SelectedColumns.Remove(currentItem);
            else
                this.SelectedColumns.Add(currentItem);
        }

        /// <summary>
        /// Mirror of the Node overload; it matches on node.Name rather than Text and reads Checked
        /// rather than IsChecked.
        /// </summary>
        public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic wbDiag)
        {
            ProjectData pd = wbDiag != null ? wbDiag.Design : null;
            if (node == null)
                return;

            string str = node.Name;
            if (str.StrEquiv("FAULT_GROUP_DETAILS"))
            {
                AddRemoveChildren(node, MaintenanceProcedureViewSettings.FaultGroupDetails);
                return;
            }

            if (str.StrEquiv("ATTRIBUTES"))
            {
                List<ValueTemplate> valueTemplates = new List<ValueTemplate>();
                foreach (ValueTemplate valueTemplate in pd.Attributes)
                {
                    if (valueTemplate.Entity.HasLowNibbleFlags())
                        valueTemplates.Add(valueTemplate);
                }
                this.AddAttributeChildren(node, valueTemplates, pd);
                return;
            }

            GridContextItem currentItem = node.Tag as GridContextItem;
            if (currentItem == null)
                return;

            if (node.Checked)
                this.SelectedColumns.Remove(currentItem);
            else
                this.SelectedColumns.Add(currentItem);
        }

        /// <summary>
        /// Procedure name always takes grid column 0, with a red-tagged context item, and it is
        /// added before FillUserNodes adds its columns; ApplyGridSelection reads the selected
        /// columns at an offset of one because of this order.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Visible = true;
            column.Tag = new GridContextItem("PROCEDURE_NAME", GridDataType.String, ContextItemType.CurrentItemProperty, false, Colors.Red.ToColor());
            column.HeaderText = "PROCEDURE_NAME";
            grid.Columns.Add(column);
            this.FillUserNodes(grid);
        }

        /// <summary>
        /// Builds one object array per procedure that passes the filter. Slot 0 holds the procedure
        /// itself, slot 1 holds its name, and slots 2 onward hold the selected columns in order;
        /// with 3 selected columns each row has 5 slots. A selected column whose name matches none
        /// of the branches below leaves its slot null.
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selected, WorkbenchDiagnostic wbDiag, string className)
        {
            ProjectData design = wbDiag != null ? wbDiag.Design : null;
            int index;
            GridContextItem currentItem;
            this.PreFill(grid, out index, out currentItem);
            // One builder is reused across every row and column, so each branch that uses it
            // clears it first.
            StringBuilder stringBuilder = new StringBuilder();
            SelectedMaintenanceProcedureCollection procedureCollection = selected.MaintenanceProcedures;
            int procedureCount = procedureCollection.Count;
            List<object[]> cellStrings = new List<object[]>(procedureCount);
            int columns = this.SelectedColumns.Count;

            for (int procedureIndex = 0; procedureIndex < procedureCount; procedureIndex++)
            {
                MaintenanceProcedure mp = procedureCollection[procedureIndex];
                if (!this.ShouldApplyValue(mp, className, currentItem, wbDiag))
                    continue;

                object[] objArray = new object[columns + 2];
                objArray[0] = mp;
                objArray[1] = mp.Name;
                // The list is a copy so that sorting never reorders the procedure's own actions;
                // highest isolated failure probability comes first in both the item list and the
                // probability list. Actions whose design item is not found are dropped only from
                // the item list, so the two lists can differ in length.
                List<MaintenanceAction> actions = new List<MaintenanceAction>(mp.Actions);
                actions.Sort(new Comparison<MaintenanceAction>(this.SortActionsByProbabilityDescending));

                for (int columnIndex = 0; columnIndex < columns; columnIndex++)
                {
                    // Grid column 0 is the procedure name column added in ApplyGridSettings, so
                    // selected column columnIndex reads grid column columnIndex + 1 and writes row
                    // slot columnIndex + 2.
                    string columnName = grid.Columns[columnIndex + 1].Name;
                    if (columnName.StrEquiv("DESCRIPTION"))
                    {
                        objArray[columnIndex + 2] = mp.Description;
                    }
                    else if (columnName.StrEquiv("APPLICABLE_ITEMS"))
                    {
                        stringBuilder.Clear();
                        if (design != null)
                        {
                            foreach (MaintenanceAction action in actions)
                            {
                                // A null lookup result, or a null design, leaves that action out
                                // of the applicable-items text.
                                var i = design.Items.Find(action.DesignItem);
                                if (i == null)
                                    continue;
                                if (stringBuilder.Length > 0)
                                    stringBuilder.Append(", ");
                                string s = i.BuildQualifiedName();
                                stringBuilder.Append(s);
                            }
                        }
                        objArray[columnIndex + 2] = stringBuilder.ToString();
                    }
                    else if (columnName.StrEquiv("PROBABILITY"))
                    {
                        stringBuilder.Clear();
                        foreach (MaintenanceAction action in actions)
                        {
                            if (stringBuilder.Length > 0)
                                stringBuilder.Append(", ");
                            // Values below 5E-07 show as "NO TEST". The format keeps at least one
                            // decimal place and up to twelve, so 1 prints as "1.0" and 0.25 as
                            // "0.25", using the current culture's decimal separator.
                            if (action.IsolatedFailProb < 5E-07)
                                stringBuilder.Append("NO TEST");
                            else
                                stringBuilder.Append(action.IsolatedFailProb.ToString("0.0###########"));
                        }
                        objArray[columnIndex + 2] = stringBuilder.ToString();
                    }
                    else if (columnName.StrEquiv("FAILURE_PROB"))
                    {
                        // Row total is the plain sum of the actions' isolated probabilities;
                        // actions of 0.2 and 0.3 give "0.5", and no actions or all-zero values
                        // give "NO TEST".
                        double failureProbability = 0.0;
                        foreach (MaintenanceAction action in actions)
                            failureProbability += action.IsolatedFailProb;
                        if (failureProbability < 5E-07)
                            objArray[columnIndex + 2] = "NO TEST";
                        else
                            objArray[columnIndex + 2] = failureProbability.ToString("0.0###########");
                    }
                }
                cellStrings.Add(objArray);
            }

            this.PostFillAndSelect(grid, cellStrings, currentItem, index, null);
        }

        /// <summary>
        /// Puts a2 before a1 in the comparison to reverse the order: for a1 = 0.1 and a2 = 0.4,
        /// 0.4.CompareTo(0.1) returns 1, so the action with 0.4 sorts first.
        /// </summary>
        private int SortActionsByProbabilityDescending(MaintenanceAction a1, MaintenanceAction a2)
        {
            double isolatedFailProb = a2.IsolatedFailProb;
            return isolatedFailProb.CompareTo(a1.IsolatedFailProb);
        }

        /// <summary>
        /// Row filter. With no filter text or no context item every row passes. Otherwise the
        /// column's value is rebuilt as text and both sides are upper-cased, so the filter "pump"
        /// matches "Main Pump". Columns not handled below always pass.
        /// </summary>
        public override bool ShouldApplyValue(object selected, string className, GridContextItem contextItem, WorkbenchDiagnostic wbDiag)
        {
            if (string.IsNullOrEmpty(className))
                return true;
            if (contextItem == null)
                return true;

            string filter = className.ToUpperInvariant();
            string str = contextItem.ColumnName;
            StringBuilder stringBuilder = new StringBuilder();
            ProjectData design = wbDiag != null ? wbDiag.Design : null;
            // The selected object is expected to be a MaintenanceProcedure, since its actions are
            // read before any branch runs.
            MaintenanceProcedure mp = selected as MaintenanceProcedure;
            List<MaintenanceAction> actions = new List<MaintenanceAction>(mp.Actions);
            actions.Sort(new Comparison<MaintenanceAction>(this.SortActionsByProbabilityDescending));

            if (str.StrEquiv("NAME") || str.StrEquiv("PROCEDURE_NAME"))
                return mp.Name.ToUpperInvariant().Contains(filter);

            // Filter text for this column differs from the displayed text: entries are joined with
            // "|" and each one is written as qualified name, a hyphen, then item name, so a filter
            // can match the item's plain name too.
            if (str.StrEquiv("APPLICABLE_ITEMS"))
            {
                stringBuilder.Clear();
                if (design != null)
                {
                    foreach (MaintenanceAction action in actions)
                    {
                        var item = design.Items.Find(action.DesignItem);
                        if (item == null)
                            continue;
                        if (stringBuilder.Length > 0)
                            stringBuilder.Append("|");
                        string editableString = item.BuildQualifiedName();
                        // When the qualified name is empty, the item name alone stands in for the
                        // entry.
                        if (string.IsNullOrEmpty(editableString))
                            stringBuilder.Append(item.Name);
                        else
                            stringBuilder.Append(editableString + "-" + item.Name);
                    }
                }
                return stringBuilder.ToString().ToUpperInvariant().Contains(filter);
            }

            if (str.StrEquiv("APPLICABLE_ITEMS_BY_NAME") || str.StrEquiv("PROBABILITY"))
            {
                stringBuilder.Clear();
                // Iterates the actions in their stored order rather than the sorted copy; only
                // matches that span a separator depend on that order.
                foreach (MaintenanceAction action in mp.Actions)
                {
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append("|");
                    if (action.IsolatedFailProb < 5E-07)
                        stringBuilder.Append("NO TEST");
                    else
                        stringBuilder.Append(action.IsolatedFailProb.ToString("0.0###########"));
                }
                return stringBuilder.ToString().ToUpperInvariant().Contains(filter);
            }

            // Rebuilds the same total and text as the FAILURE_PROB column, so the filter runs
            // against exactly what the cell shows.
            if (str.StrEquiv("FAILURE_PROB"))
            {
                double total = 0.0;
                foreach (MaintenanceAction action in actions)
                    total += action.IsolatedFailProb;
                string msg;
                if (total < 5E-07)
                    msg = "NO TEST";
                else
                    msg = total.ToString("0.0###########");
                return msg.ToUpperInvariant().Contains(filter);
            }

            return true;
        }

        /// <summary>
        /// Applies an edited value to the procedure. Attribute columns go to UpdateAttribute. Name
        /// and description are set only when the value is a string, and each such change sets
        /// UpdateRequired on the design. Other property columns and values that are not strings are
        /// ignored.
        /// </summary>
        public override void FormatRow(DataGridViewRow row, object dataRec, GridContextItem item, object val, WorkbenchDiagnostic wbDiag)
        {
            ProjectData pd = wbDiag != null ? wbDiag.Design : null;
            MaintenanceProcedure facade = dataRec as MaintenanceProcedure;
            if (facade == null || item == null)
                return;

            string columnName = item.ColumnName;
            ContextItemType itemType = item.ItemType;
            if (itemType != ContextItemType.CurrentItemProperty)
            {
                if (itemType == ContextItemType.Attribute && facade != null)
                    this.UpdateAttribute(item, facade.Attributes, val, pd);
                return;
            }

            if (columnName.StrEquiv("PROCEDURE_NAME"))
            {
                if (val is string)
                {
                    facade.Name = (string)val;
                    pd.UpdateRequired = true;
                }
            }
            else if (columnName.StrEquiv("DESCRIPTION"))
            {
                if (val is string)
                {
                    facade.Description = (string)val;
                    pd.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Refreshes what a cell shows after an edit. For an attribute column, the attribute is
        /// updated and its stored value is displayed, but only when the procedure already has that
        /// attribute. For name and description, the cell shows the string value, while the
        /// procedure itself is changed only in FormatRow.
        /// </summary>
        public override void FormatCell(DataGridViewCell cell, object dataRec, GridContextItem item, object val, WorkbenchDiagnostic wbDiag)
        {
            ProjectData design = wbDiag != null ? wbDiag.Design : null;
            MaintenanceProcedure facade = dataRec as MaintenanceProcedure;
            if (facade == null)
                return;

            string columnName = item.ColumnName;
            ContextItemType itemType = item.ItemType;
            if (itemType != ContextItemType.CurrentItemProperty)
            {
                if (itemType == ContextItemType.Attribute && facade != null)
                {
                    Attr attribute = facade.Attributes.FindValDynType(item.ColumnName);
                    if (attribute != null)
                    {
                        this.UpdateAttribute(item, facade.Attributes, val, design);
                        cell.Value = attribute.Value.AttrValue;
                    }
                }
            }
            else if (columnName.StrEquiv("PROCEDURE_NAME"))
            {
                if (val is string)
                    cell.Value = val;
            }
            else if (columnName.StrEquiv("DESCRIPTION"))
            {
                if (val is string)
                    cell.Value = (string)val;
            }

            // Repaints the cell only when it belongs to a grid; a detached cell has nothing to
            // redraw.
            if (cell.DataGridView != null)
                cell.DataGridView.InvalidateCell(cell);
        }
    }
}
