/*
 * Supplies the column catalogue, the column-picker tree, and the grid filling, filtering and
 * editing for a grid whose rows are design functions. The static constructor builds two shared
 * column lists, details and relationships, which both tree overloads place under Details and
 * Relationships nodes. ApplyNodeSettings adds and removes entries in the inherited SelectedColumns
 * list. ApplyGridSelection then turns each function that passes ShouldApplyValue into an object
 * array matched to those columns, between a PreFill call and a PostFillAndSelect call. FormatRow
 * writes edited values back into the Function and flags the design for update, while FormatCell
 * coerces the same values onto the grid cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.WinControls.UI;
using System.Windows.Forms;
using EVRALIX.DataConverters;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Controls.GridView;
using EVRALIX.Workbench;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using System.Drawing;
using EVRALIX.Project.Types;
using EVRALIX.Draw;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>
    /// Function-specific view settings. SelectedColumns, the tree and node helpers, and the PreFill
    /// and PostFillAndSelect calls used below are not declared in this class, so they come from
    /// AbstractViewSettings.
    /// </summary>
    class FunctionViewSettings : AbstractViewSettings
    {
        /// <summary>
        /// Static, so both arrays are built once and shared by every FunctionViewSettings instance.
        /// </summary>
        static GridContextItem[] _functionDetails;
        static GridContextItem[] _functionRelationships;

        public override GridContentsType ContentsType
        {
            get { return GridContentsType.FunctionDetails; }
        }

        /// <summary>
        /// Returns the shared array itself rather than a copy, so a caller that changes an entry
        /// changes it for every instance.
        /// </summary>
        public static GridContextItem[] FunctionDetails
        {
            get { return _functionDetails; }
        }

        public static GridContextItem[] FunctionRelationships
        {
            get { return _functionRelationships; }
        }

        /// <summary>
        /// Runs once, before the type is first used. The boolean column restricts its values to
        /// true and false and pairs each value with a colour, purple for true and grey for false.
        /// The probability column gets the same blue that ApplyGridSettings uses for the hidden ID
        /// column.
        /// </summary>
        static FunctionViewSettings()
        {
            Color htmlColor = Colors.Blue.ToColor();

            _functionDetails = new GridContextItem[]
            {
                new GridContextItem("Name", GridDataType.String, ContextItemType.Column, true),
                new GridContextItem("Item", GridDataType.String, ContextItemType.Column, true),
                new GridContextItem("Equipment Hierarchy", GridDataType.String, ContextItemType.Column, true),
                new GridContextItem("Fault Group Message?", GridDataType.Boolean, ContextItemType.Column, false, Colors.Purple.ToColor(),
                    new object[] { true, false },
                    new ValueColor[] { new ValueColor(Colors.Purple.ToColor(), true), new ValueColor(Colors.Gray.ToColor(), false) },
                    typeof(bool)),
                new GridContextItem("Relative Failure Probability", GridDataType.Double, ContextItemType.Column, false, htmlColor),
            };

            // The Relationships entries are column definitions that ApplyGridSelection fills
            // through the matching detail cases.
            _functionRelationships = new GridContextItem[]
            {
                new GridContextItem("Functions -> Items (Same/Greater Abs Level)", GridDataType.String, ContextItemType.Column, true),
                new GridContextItem("Functions -> Aspects (Same Item/Greater Abs Level)", GridDataType.String, ContextItemType.Column, false),
                new GridContextItem("Functions -> Failure Modes (Same/Greater Abs Level)", GridDataType.String, ContextItemType.Column, true),
                new GridContextItem("Functions -> Ports (Same Item/Greater Abs Level)", GridDataType.String, ContextItemType.Column, true),
            };
        }

        /// <summary>
        /// Builds the column picker for the custom tree control. Details and Relationships are
        /// always added, in that order. The Attributes group appears only when there is a design
        /// that defines at least one function attribute, so a null diag gives a two-node tree.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl treeControl, WorkbenchDiagnostic diag, SelectedObjectGridContextTypeCollection gcTypes)
        {
            ProjectData design = (diag != null) ? diag.Design : null;

            Node detailsNode = new Node("Details");
            treeControl.Nodes.Add(detailsNode);
            ApplySelectedItemsToNode(detailsNode, FunctionDetails);

            Node relationshipsNode = new Node("Relationships");
            treeControl.Nodes.Add(relationshipsNode);
            ApplySelectedItemsToNode(relationshipsNode, FunctionRelationships);

            if (design != null && design.FunctionAttributes.Count > 0)
            {
                Node attrNode = new Node("Attributes");
                treeControl.Nodes.Add(attrNode);
                ApplyAttributesToNode(attrNode, design.FunctionAttributes);
            }
        }

        /// <summary>
        /// Same layout as the TreeControl overload, built from Telerik RadTreeNode objects with the
        /// tree-node helpers.
        /// </summary>
        public override void ApplyTreeSettings(RadTreeView treeView, WorkbenchDiagnostic diag, SelectedObjectGridContextTypeCollection gcTypes)
        {
            ProjectData design = (diag != null) ? diag.Design : null;

            RadTreeNode detailsNode = new RadTreeNode("Details");
            treeView.Nodes.Add(detailsNode);
            ApplySelectedItemsToTreeNode(detailsNode, FunctionDetails);

            RadTreeNode relationshipsNode = new RadTreeNode("Relationships");
            treeView.Nodes.Add(relationshipsNode);
            ApplySelectedItemsToTreeNode(relationshipsNode, FunctionRelationships);

            if (design != null && design.FunctionAttributes.Count > 0)
            {
                RadTreeNode attrNode = new RadTreeNode("Attributes");
                treeView.Nodes.Add(attrNode);
                ApplyAttributesToTreeNode(attrNode, design.FunctionAttributes);
            }
        }

        /// <summary>
        /// The three group keys rebuild that group's children and return at once. Any other node
        /// only affects SelectedColumns through its tag. The key here is the node's Text, whereas
        /// the RadTreeView overload reads the node's Name.
        /// </summary>
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diag)
        {
            ProjectData design = (diag != null) ? diag.Design : null;

            if (node == null)
                return;

            string nodeKey = node.Text;

            switch (nodeKey)
            {
                case "detailsNode":
                    this.AddRemoveChildren(node, FunctionDetails);
                    return;
                case "relationshipsNode":
                    this.AddRemoveChildren(node, FunctionRelationships);
                    return;
                case "attributeNode":
                    // Only design attributes whose entity reports HasTertiaryFlag are offered as
                    // child columns. This branch reads design.Attributes, while the tree builders
                    // read design.FunctionAttributes.
                    List<ValueTemplate> varList = new List<ValueTemplate>();
                    foreach (ValueTemplate variable in design.Attributes)
                        if (variable.Entity.HasTertiaryFlag())
                            varList.Add(variable);
                    this.AddAttributeChildren(node, varList, design);
                    return;
            }

            // Nodes without a GridContextItem tag, such as unmatched group headers, fall through
            // and change nothing.
            GridContextItem gci = node.Tag as GridContextItem;
            if (gci != null)
            {
                // Checked picks the direction: a node that reads as checked has its column
                // removed, and one that reads as unchecked has its column added.
                if (node.Checked)
                {
                    this.SelectedColumns.Remove(gci);
                }
                else
                {
                    this.SelectedColumns.Add(gci);
                }
            }
        }

        /// <summary>
        /// Mirror of the Node overload for RadTreeView. The group key comes from node.Name, so a
        /// group node is recognised only if its Name is exactly detailsNode, relationshipsNode or
        /// attributeNode.
        /// </summary>
        public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic diag)
        {
            ProjectData design = (diag != null) ? diag.Design : null;

            if (node == null)
                return;

            string nodeKey = node.Name;

            switch (nodeKey)
            {
                case "detailsNode":
                    this.AddRemoveChildren(node, FunctionDetails);
                    return;
                case "relationshipsNode":
                    this.AddRemoveChildren(node, FunctionRelationships);
                    return;
                case "attributeNode":
                    List<ValueTemplate> varList = new List<ValueTemplate>();
                    foreach (ValueTemplate variable in design.Attributes)
                        if (variable.Entity.HasTertiaryFlag())
                            varList.Add(variable);
                    this.AddAttributeChildren(node, varList, design);
                    return;
            }

            GridContextItem gci = node.Tag as GridContextItem;
            if (gci != null)
            {
                if (node.Checked)
                {
                    this.SelectedColumns.Remove(gci);
                }
                else
                {
                    this.SelectedColumns.Add(gci);
                }
            }
        }

        /// <summary>
        /// Adds a hidden text column whose Tag holds a fresh ID GridContextItem with a minimum
        /// width of 20. It is added before DefaultConfigureColumns runs, so it comes ahead of every
        /// column that call adds.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
            GridContextItem idCol = new GridContextItem("ID", GridDataType.String, ContextItemType.Column, false, Colors.Blue.ToColor());
            idCol.MinimumColumnWidth = 20;
            DataGridViewTextBoxColumn idTextBox = new DataGridViewTextBoxColumn { HeaderText = idCol.ColumnName, Visible = false };
            idTextBox.Tag = idCol;
            grid.Columns.Add(idTextBox);

            DefaultConfigureColumns(grid);
        }

        /// <summary>
        /// Each row is laid out as [function, name, value for SelectedColumns[0], value for
        /// SelectedColumns[1], ...], so it is two slots longer than the selected column count. With
        /// three selected columns, for example, a row has five slots and SelectedColumns[2] fills
        /// slot 4.
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 objs, WorkbenchDiagnostic diag, string nameFilter)
        {
            int nameIndex;
            GridContextItem idCol;
            // PreFill runs before the empty check. With no functions selected, the method returns
            // after PreFill and never reaches PostFillAndSelect.
            PreFill(grid, out nameIndex, out idCol);

            ProjectData design = (diag != null) ? diag.Design : null;

            SelectedFunctionCollection functions = objs.Functions;
            int count = functions.Count;
            if (count <= 0)
                return;

            int columnsCount = SelectedColumns.Count;

            // The capacity is the total function count, which is only an upper bound because
            // filtered-out functions add no row.
            List<object[]> data = new List<object[]>(count);
            for (int i = 0; i < count; ++i)
            {
                Function function = functions[i];
                // A function rejected by the filter produces no row at all, so data may end up
                // shorter than count, or even empty.
                if (!ShouldApplyValue(function, nameFilter, idCol, diag))
                    continue;

                object[] rowData = new object[SelectedColumns.Count + 2];
                // Slot 0 carries the Function object itself next to its displayed values.
                rowData[0] = function;
                rowData[1] = function.Name;
                for (int j = 0; j < columnsCount; ++j)
                {
                    // The switch below keys on this header text, not on colDefinition.ColumnName,
                    // so grid column j+1 must be the column for SelectedColumns[j]. A header that
                    // matches no case leaves rowData[j + 2] null.
                    string colName = grid.Columns[j + 1].HeaderText;
                    GridContextItem colDefinition = SelectedColumns[j];
                    string contextColumnName = colDefinition.ColumnName;
                    switch(colDefinition.ItemType)
                    {
                        case ContextItemType.Column:
                            if (colName != null)
                                switch (colName)
                                {
                                    case "Item":
                                    case "Functions -> Items (Same/Greater Abs Level)":
                                        // Item and its Relationships counterpart both show the
                                        // parent item's name, so the two columns hold the same
                                        // value.
                                        rowData[j + 2] = function.ParentItemObject.Name;
                                        break;
                                    case "Equipment Hierarchy":
                                        rowData[j + 2] = function.ParentItemObject.GetContextPath();
                                        break;
                                    // Distribution is in neither column list built here, but a
                                    // grid column with that header is still filled. A null
                                    // distribution shows as an empty string.
                                    case "Distribution":
                                        rowData[j + 2] = function.Distribution != null ? function.Distribution.ToString() : string.Empty;
                                        break;
                                    case "Fault Group Message?":
                                        rowData[j + 2] = function.FaultGroupMessage;
                                        break;
                                    case "Relative Failure Probability":
                                        // The value is stored as the double the column is
                                        // declared with.
                                        rowData[j + 2] = function.RelativeFailProb;
                                        break;
                                    case "Aspect Name(s)":
                                    case "Functions -> Aspects (Same Item/Greater Abs Level)":
                                        // Names are joined with ", " in the order function.Aspects
                                        // yields them, without sorting. The StringBuilder itself,
                                        // not a string, goes into the row, and a function with no
                                        // aspects gives an empty builder.
                                        System.Text.StringBuilder aspects = new StringBuilder();
                                        foreach (ItemAspect aspect in function.Aspects)
                                        {
                                            if(aspects.Length > 0)
                                                aspects.Append(", ");
                                            aspects.Append(aspect.Name);
                                        }
                                        rowData[j + 2] = aspects;
                                        break;
                                    case "Failure Mode Name(s)":
                                    case "Functions -> Failure Modes (Same/Greater Abs Level)":
                                        System.Text.StringBuilder failureModes = new StringBuilder();
                                        var fmList = new List<EVRALIX.Project.Design.FailureMode>();
                                        // IDs with no matching failure mode in the design are
                                        // skipped silently. Without a design none are listed.
                                        if (design != null)
                                        foreach (int fmID in function.FailureMode_IDs)
                                        {
                                            var fmObj = design.FailureModes.FindByIDOrDefault(fmID);
                                            if (fmObj != null)
                                                fmList.Add(fmObj);
                                        }
                                        // Sorting by Name uses string.CompareTo, which compares by
                                        // the current culture. For IDs {7, 3, 9}, where 3 is named
                                        // Seal leak, 7 is named Bearing wear and 9 is not in the
                                        // design, the cell reads "Bearing wear, Seal leak". An
                                        // empty result stays empty and does not show None.
                                        fmList.Sort((f1, f2) => f1.Name.CompareTo(f2.Name));
                                        foreach (EVRALIX.Project.Design.FailureMode fm in fmList)
                                        {
                                            if (failureModes.Length > 0)
                                                failureModes.Append(", ");
                                            failureModes.Append(fm.Name);
                                        }
                                        rowData[j + 2] = failureModes;
                                        break;
                                    case "Port(s)":
                                    case "Functions -> Ports (Same Item/Greater Abs Level)":
                                        System.Text.StringBuilder ports = new StringBuilder();
                                        // When the function's parent is an ItemObject, the item is
                                        // taken from one level higher; otherwise the parent itself
                                        // must be an Item. If neither resolves to an Item, no
                                        // ports are looked up and the cell falls back to None.
                                        Item parentItem = null;
                                        if (function.ParentItemObject is ItemObject)
                                            parentItem = function.ParentItemObject.ParentItemObject as Item;
                                        else
                                            parentItem = function.ParentItemObject as Item;

                                        if (parentItem != null)
                                        {
                                            var portList = new List<Port>();
                                            // Each DepPortID is resolved through its
                                            // DependencyPortID in that item's Ports, and IDs not
                                            // found there are dropped.
                                            foreach (DepPortID id in function.DepPortIDs)
                                            {
                                                var depPort = parentItem.Ports.FindByIDOrDefault(id.DependencyPortID);
                                                if (depPort != null)
                                                    portList.Add(depPort);
                                            }
                                            portList.Sort((p1, p2) => p1.Name.CompareTo(p2.Name));
                                            foreach (Port port in portList)
                                            {
                                                if (ports.Length > 0)
                                                    ports.Append(", ");
                                                ports.Append(port.Name);
                                            }
                                        }
                                        // An empty list, including one caused by an unresolved
                                        // parent item, shows the literal text None, unlike the
                                        // failure-mode column.
                                        if (ports.Length == 0)
                                            ports.Append("None");
                                        rowData[j + 2] = ports;
                                        break;
                                    case "Parent Function(s)":
                                        System.Text.StringBuilder parentFunctions = new StringBuilder();
                                        // Each parent is rendered as its item name,
                                        // ItemObject.PARENT_OBJECT_SEPARATOR, then its own name.
                                        // The whole strings are sorted, so parents order first by
                                        // item name: F2 on item B and F1 on item A come out as A,
                                        // separator, F1 first. Without a design the list stays
                                        // empty and the cell shows None.
                                        var pFunList = new List<string>();
                                        if (design != null)
                                        foreach (int pfunID in function.Parent_IDs)
                                        {
                                            var pFunObj = design.Functions.FindByIDOrDefault(pfunID);
                                            if (pFunObj != null)
                                                pFunList.Add(string.Concat(pFunObj.ParentItemObject.Name, ItemObject.PARENT_OBJECT_SEPARATOR, pFunObj.Name));
                                        }
                                        pFunList.Sort((s1, s2) => s1.CompareTo(s2));
                                        foreach (string pFunName in pFunList)
                                        {
                                            if (parentFunctions.Length > 0)
                                                parentFunctions.Append(", ");
                                            parentFunctions.Append(pFunName);
                                        }
                                        if (parentFunctions.Length == 0)
                                            parentFunctions.Append("None");
                                        rowData[j + 2] = parentFunctions;
                                        break;
                                }
                            break;
                        // Attribute columns look up the function's attribute by the header text,
                        // and a missing attribute leaves the cell null. Definitions of any other
                        // ItemType also leave their slot null.
                        case ContextItemType.Attribute:
                            var arValue = function.Attributes.FindByEntityOrDefault(colName);
                            if (arValue != null)
                                rowData[j + 2] = arValue.Value.AttrValue;
                            break;
                    }
                }
                data.Add(rowData);
            }
            PostFillAndSelect(grid, data, idCol, nameIndex, null);
        }

        /// <summary>
        /// An empty or whitespace filter, or a null idCol, lets every object through. Otherwise the
        /// lower-cased filter must occur as a substring in the lower-cased text of the single
        /// column that idCol names. For example, the filter PUMP matches a Name of "Feed Pump 2"
        /// because both sides become lower case.
        /// </summary>
        public override bool ShouldApplyValue(object obj, string filter, GridContextItem idCol, WorkbenchDiagnostic diag)
        {
            if (string.IsNullOrWhiteSpace(filter))
                return true;

            if (idCol == null)
                return true;

            // ToLower uses the current culture, and so does every ToLower applied to the values
            // compared below.
            string normalizedFilter = filter.ToLower();

            Function function = obj as Function;
            ContextItemType ctx = idCol.ItemType;
            string colName = idCol.ColumnName;

            if (ctx == ContextItemType.Column)
            {
                if (colName == null)
                    return false;

                // Only seven column names can be searched. Any other Column name, including all
                // four Relationships columns and Parent Function(s), filters out every function.
                switch (colName)
                {
                    case "Name":
                        return function.Name.ToLower().Contains(normalizedFilter);
                    case "Item":
                        if (function.ParentItemObject != null && !string.IsNullOrWhiteSpace(function.ParentItemObject.Name))
                            return function.ParentItemObject.Name.ToLower().Contains(normalizedFilter);
                        return false;
                    case "Equipment Hierarchy":
                        if (function.ParentItemObject != null)
                        {
                            string hierarchy = function.ParentItemObject.GetContextPath();
                            if (!string.IsNullOrWhiteSpace(hierarchy))
                                return hierarchy.ToLower().Contains(normalizedFilter);
                        }
                        return false;
                    case "Distribution":
                        if (function.Distribution != null)
                        {
                            string distribution = function.Distribution.ToString();
                            if (!string.IsNullOrWhiteSpace(distribution))
                                return distribution.ToLower().Contains(normalizedFilter);
                        }
                        return false;
                    case "Fault Group Message?":
                        // bool.ToString gives True or False, so after lowering, the filter "tru"
                        // matches only functions with the flag set, while "e" matches every
                        // function.
                        string valueAsString = function.FaultGroupMessage.ToString();
                        if (!string.IsNullOrWhiteSpace(valueAsString))
                            return valueAsString.ToLower().Contains(normalizedFilter);
                        return false;
                    case "Relative Failure Probability":
                        // This matches the raw number as the grid cell displays it.
                        valueAsString = function.RelativeFailProb.ToString();
                        if (!string.IsNullOrWhiteSpace(valueAsString))
                            return valueAsString.ToLower().Contains(normalizedFilter);
                        return false;
                    case "Aspect Name(s)":
                        // Rebuilds the same comma-joined text that ApplyGridSelection shows, so a
                        // filter containing ", " can match across two adjacent aspect names.
                        System.Text.StringBuilder aspects = new StringBuilder();
                        foreach (ItemAspect aspect in function.Aspects)
                        {
                            if (aspects.Length > 0)
                                aspects.Append(", ");
                            aspects.Append(aspect.Name);
                        }
                        string aspectsText = aspects.ToString().ToLower();
                        if (!string.IsNullOrWhiteSpace(aspectsText))
                            return aspectsText.Contains(normalizedFilter);
                        return false;
                }
                return false;
            }

            // Attribute filters compare against AttrValue.ToString(). A function that lacks the
            // attribute, or whose value prints as blank, is excluded.
            if (ctx == ContextItemType.Attribute)
            {
                var arValue = function.Attributes.FindByEntityOrDefault(idCol.ColumnName);
                if (arValue != null)
                {
                    var attrVal = arValue.Value.AttrValue.ToString();
                    if (!string.IsNullOrWhiteSpace(attrVal))
                        return attrVal.ToLower().Contains(normalizedFilter);
                }
                return false;
            }

            // Any other ItemType filters the function out.
            return false;
        }

        /// <summary>
        /// Writes an edited value back into the Function. Among Column types, only Name, Fault
        /// Group Message? and Relative Failure Probability are written, and every other name is
        /// ignored. Each successful write sets design.UpdateRequired when a design exists. A value
        /// of the wrong type, or a string that does not parse, returns without changing anything.
        /// </summary>
        public override void FormatRow(DataGridViewRow dgRow, object rowValue, GridContextItem colDefinition, object value, WorkbenchDiagnostic diag)
        {
            ProjectData design = (diag != null) ? diag.Design : null;

            var function = rowValue as Function;
            if (function == null)
                return;

            string colName = colDefinition.ColumnName;
            ContextItemType ctx = colDefinition.ItemType;

            if (ctx == ContextItemType.Column)
            {
                if(colName == "Name")
                {
                    // A non-string value, null included, leaves the name unchanged.
                    if (!(value is string))
                        return;
                    function.Name = (string)value;
                    if(design != null) design.UpdateRequired = true;
                }
                else if (colName == "Fault Group Message?")
                {
                    // Every accepted value marks the design as needing an update.
                    if (value is bool)
                    {
                        function.FaultGroupMessage = (bool)value;
                        if (design != null) design.UpdateRequired = true;
                    }
                    else if (value is string)
                    {
                        bool valB;
                        // Boolean.TryParse accepts True or False in any letter case, ignoring
                        // surrounding whitespace, but rejects text such as 1 or yes.
                        if (!Boolean.TryParse((string)value, out valB))
                            return;
                        function.FaultGroupMessage = valB;
                        if (design != null) design.UpdateRequired = true;
                    }
                }
                else if (colName == "Relative Failure Probability")
                {
                    if (value is double)
                    {
                        function.RelativeFailProb = (double)value;
                        if (design != null) design.UpdateRequired = true;
                    }
                    else if (value is string)
                    {
                        double valD;
                        // This parses with the current culture, so "12.5" may fail where the
                        // decimal separator is a comma. A value like "12.5%" does not parse
                        // either.
                        if (!Double.TryParse((string)value, out valD))
                            return;
                        function.RelativeFailProb = valD;
                        if (design != null) design.UpdateRequired = true;
                    }
                }
            }
            else if (ctx == ContextItemType.Attribute)
            {
                // Attribute columns are handed to UpdateAttribute together with the function's
                // attribute collection and the design.
                UpdateAttribute(colDefinition, function.Attributes, value, design);
            }
        }

        /// <summary>
        /// Coerces a value onto the cell itself. The bool and double columns accept either the
        /// typed value or a string that parses, so the text "false" becomes the boolean false.
        /// Unlike FormatRow, Column values here change only the cell, not the Function. Attribute
        /// values, however, update the model first, and the cell then shows the stored AttrValue.
        /// </summary>
        public override void FormatCell(DataGridViewCell cell, object rowValue, GridContextItem colDefinition, object value, WorkbenchDiagnostic diag)
        {
            ProjectData design = (diag != null) ? diag.Design : null;

            var function = rowValue as Function;
            if (function == null)
                return;

            string colName = colDefinition.ColumnName;
            ContextItemType ctx = colDefinition.ItemType;

            if (ctx == ContextItemType.Column)
            {
                if (colName == "Name")
                {
                    if (value is string)
                        cell.Value = (string)value;
                }
                else if (colName == "Fault Group Message?")
                {
                    if (value is bool)
                    {
                        cell.Value = (bool)value;
                    }
                    else if (value is string)
                    {
                        bool valB;
                        // A string that does not parse leaves cell.Value as it was; the same holds
                        // for the double branch below.
                        if (Boolean.TryParse((string)value, out valB))
                            cell.Value = valB;
                    }
                }
                else if (colName == "Relative Failure Probability")
                {
                    if (value is double)
                    {
                        cell.Value = (double)value;
                    }
                    else if (value is string)
                    {
                        double valD;
                        if (Double.TryParse((string)value, out valD))
                            cell.Value = valD;
                    }
                }
            }
            else if (ctx == ContextItemType.Attribute)
            {
                UpdateAttribute(colDefinition, function.Attributes, value, design);

                // Reading the attribute back after UpdateAttribute makes the cell show whatever
                // value the collection now holds, not the raw input.
                var cellVal = function.Attributes.FindByEntityOrDefault(colDefinition.ColumnName);
                if (cellVal != null)
                    cell.Value = cellVal.Value.AttrValue;
            }

            // A cell that belongs to no row is skipped. Otherwise BindCell runs after every
            // branch, including those that set nothing.
            if (cell.OwningRow != null)
                cell.OwningRow.BindCell(cell);
        }
    }
}
