/*
 * Lists nets in a grid and drives which net detail columns are shown. The tree overloads offer the
 * fixed NetDetails items under a "Net" root, and ApplyNodeSettings adds or removes them in
 * SelectedColumns as nodes are toggled. ApplyGridSettings adds a hidden Net column before the
 * selected columns. ApplyGridSelection then builds one row per net that passes ShouldApplyValue,
 * choosing what each row slot holds from the grid's header text. FormatRow and FormatCell write an
 * edited name back to the net and the cell.
 */
using EVRALIX.DataConverters;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using EVRALIX.Workbench;
using EVRALIX.Project;
using EVRALIX.Collections.SelectedObjects;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    class NetViewSettings : AbstractViewSettings
    {
        /// <summary>
        /// Shared, fixed list of detail items; both tree overloads hang them under the Net root and
        /// AddRemoveChildren toggles them as a group.
        /// </summary>
        static public GridContextItem[] NetDetails { get { return _netDetails; } }
        static private GridContextItem[] _netDetails;

        static NetViewSettings()
        {
            // The counter fills the array in order, so the array size of three must match the
            // number of items added below.
            int i = 0;
            ColorsExtensions.ToColor(Colors.Net);
            GridContextItem[] nodes = new GridContextItem[3];
            nodes[i++] = new GridContextItem("Name", GridDataType.String, ContextItemType.Attribute, true);
            nodes[i++] = new GridContextItem("Type", GridDataType.String, ContextItemType.Attribute, true);
            nodes[i++] = new GridContextItem("Ports", GridDataType.String, ContextItemType.Attribute, true);
            _netDetails = nodes;
        }

        public override GridContentsType ContentsType { get { return GridContentsType.Net; } }

        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic activeDiagnostic, SelectedObjectGridContextTypeCollection selectedItems)
        {
            // ApplyNodeSettings recognizes the root only by this exact text, so the two strings
            // must stay equal.
            Node node = new Node("Net");

            tree.Nodes.Add(node);
            ApplySelectedItemsToNode(node, NetDetails);
        }

        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic activeDiagnostic, SelectedObjectGridContextTypeCollection selectedItems)
        {
            // Same root text as the TreeControl overload, matched by the RadTreeNode overload of
            // ApplyNodeSettings.
            RadTreeNode XML_node = new RadTreeNode("Net");

            tree.Nodes.Add(XML_node);
            ApplySelectedItemsToTreeNode(XML_node, NetDetails);
        }

        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diagnostic)
        {
            if(node == null)
                return;

            // if the node is the root of the net tree view settings ("Net")
            // then add/remove the node children
            if (node.Text == "Net")
            {
                AddRemoveChildren(node, NetDetails);
                return;
            }

            // otherwise, we add/remove the individual
            // attribute names in the column headers list
            GridContextItem item = node.Tag as GridContextItem;
            // A node whose Tag is not a GridContextItem changes nothing.
            if (item == null)
                return;

            if (node.Checked)
                SelectedColumns.Remove(item);
            else
                SelectedColumns.Add(item);
        }

        public override void ApplyNodeSettings(RadTreeNode xml_node, WorkbenchDiagnostic diagnostic)
        {
            if(xml_node == null)
                return;

            // if the node is the root of the net tree view settings ("Net")
            // then add/remove the node children
            if (xml_node.Text == "Net")
            {
                AddRemoveChildren(xml_node, NetDetails);
                return;
            }

            // otherwise, we add/remove the individual
            // attribute names in the column headers list
            GridContextItem item = xml_node.Tag as GridContextItem;
            // Same rule as the Node overload: an untagged node leaves SelectedColumns untouched.
            if (item == null)
                return;

            if (xml_node.Checked)
                SelectedColumns.Remove(item);
            else
                SelectedColumns.Add(item);
        }

        public override void ApplyGridSettings(DataGridView grid)
        {
            // The Net column is added ahead of AddSelectedColumns and stays hidden, so the
            // selected columns follow it in the grid.
            DataGridViewTextBoxColumn gridcell = new DataGridViewTextBoxColumn();

            gridcell.HeaderText = "Net";
            gridcell.Visible = false;
            gridcell.Tag = new GridContextItem("Net", GridDataType.String, ContextItemType.Attribute, false, ColorsExtensions.ToColor(Colors.Net));
            gridcell.Width = 125;
            grid.Columns.Add(gridcell);

            AddSelectedColumns(grid);
        }

        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selectables, WorkbenchDiagnostic diagnostic, string Text)
        {

            int totaobjcs, index;
            int selectIndex;
            GridContextItem lookThroughItem;

            // PreFill supplies the selectIndex and the filter column, which are passed on to
            // ShouldApplyValue and PostFillAndSelect.
            PreFill(grid, out selectIndex, out lookThroughItem);

            // Without a diagnostic there is no design to search, so Origin and Sheet Name slots
            // stay null in every row.
            ProjectData projectdataindiced = diagnostic != null ? diagnostic.Design : null;

            SelectedNetCollection objects = selectables.Nets;
            totaobjcs = objects.Count;

            // With no nets the method returns before PostFillAndSelect is called.
            if (totaobjcs <= 0)
                return;

            int total_props = SelectedColumns.Count;
            List<object[]> dataSourceList = new List<object[]>(totaobjcs);
            StringBuilder sb = new StringBuilder();

            IItemObject ItemObject;
            for (index = 0; index < totaobjcs; index++)
            {
                Net _cur = objects[index];

                if (!ShouldApplyValue(_cur, Text, lookThroughItem, diagnostic))
                    continue;

                // Row layout: slot 0 holds the Net itself, slot 1 its name, and slot i+2 the value
                // for the i-th selected column.
                object[] newItem = new object[SelectedColumns.Count + 2];

                newItem[0] = _cur;
                newItem[1] = _cur.Name;

                // The parent item is looked up lazily once per net and reused when both Origin and
                // Sheet Name are selected; it is reset so one net's parent never leaks into the
                // next row.
                ItemObject = null;
                for (int i = 0; i < total_props; i++)
                {
                    // The header of grid column i+1 decides slot i+2; for example, if Ports is the
                    // first selected column, header 1 reads "Ports" and the port list lands in
                    // newItem[2]. Headers matching no branch leave their slot null.
                    string selection = grid.Columns[i + 1].HeaderText;

                    if (selection == "Origin")
                    {
                        if (projectdataindiced != null)
                        {
                            if (ItemObject == null)
                                ItemObject = projectdataindiced.FindItemObject(_cur.Parent_Item_ID, _cur.Parent_Object_ID);

                            newItem[i + 2] = ItemObject;
                        }
                    }
                    else if (selection == "Sheet Name")
                    {
                        if (projectdataindiced != null)
                        {
                            if (ItemObject == null)
                                ItemObject = projectdataindiced.FindItemObject(_cur.Parent_Item_ID, _cur.Parent_Object_ID);

                            // If FindItemObject finds nothing, the Sheet Name slot stays null,
                            // while Origin above stores the null result directly.
                            if (ItemObject != null)
                                newItem[i + 2] = ItemObject.GetContextPath();
                        }
                    }
                    else if (selection == "Ports")
                    {
                        sb.Clear();
                        foreach (EVRALIX.Project.Design.Port port in _cur.Ports)
                        {
                            if (sb.Length > 0)
                                sb.Append(", ");
                            // Each port is shown as owner name, colon, port name; ports A on U1
                            // and B on U2 give "U1:A, U2:B".
                            sb.Append(string.Format("{0}:{1}", port.ParentObject.Name, port.Name));
                        }
                        newItem[i + 2] = sb.ToString();
                    }
                }
                dataSourceList.Add(newItem);
            }
            PostFillAndSelect(grid, dataSourceList, lookThroughItem, selectIndex, null);
        }

        public override bool ShouldApplyValue(object testee, string selection, GridContextItem lookThroughItem, WorkbenchDiagnostic diagnostic)
        {
            string tmp;

            // An empty filter text or no filter column lets every net through.
            if (string.IsNullOrWhiteSpace(selection))
                return true;

            if (lookThroughItem == null)
                return true;

            // Both the filter text and each tested value pass through BracketToAngle so they are
            // compared in the same form.
            tmp = StringExtentions.BracketToAngle(selection);

            string selPrtry = lookThroughItem.ColumnName;
            Net objTestee = testee as EVRALIX.Project.Design.Net;

            ProjectData dataindiced = diagnostic != null ? diagnostic.Design : null;
            switch (selPrtry)
            {
                case "Name":
                    return StringExtentions.BracketToAngle(objTestee.Name).MatchPattern(tmp);
                case "Origin":
                    if (dataindiced != null)
                    {
                        IItemObject objecRet = dataindiced.FindItemObject(objTestee.Parent_Item_ID, objTestee.Parent_Object_ID);

                        if (objecRet != null)
                            return StringExtentions.BracketToAngle(objecRet.ToString()).MatchPattern(tmp);
                    }
                    // With no design or no parent item, Origin and Sheet Name filters reject the
                    // net.
                    return false;
                case "Sheet Name":
                    if (dataindiced != null)
                    {
                        IItemObject objecRet = dataindiced.FindItemObject(objTestee.Parent_Item_ID, objTestee.Parent_Object_ID);

                        if (objecRet != null)
                            return StringExtentions.BracketToAngle(objecRet.GetContextPath()).MatchPattern(tmp);
                    }
                    return false;
                case "Ports":
                    // Ports are joined with "," here, so "U1:A,U2:B" is the string matched against
                    // the filter.
                    StringBuilder sb = new StringBuilder(5);
                    foreach (EVRALIX.Project.Design.Port port in objTestee.Ports)
                    {
                        if (sb.Length > 0)
                            sb.Append(",");
                        sb.Append(string.Format("{0}:{1}", port.ParentObject.Name, port.Name));
                    }
                    return StringExtentions.BracketToAngle(sb.ToString()).MatchPattern(tmp);
            }
            // Filter columns with no case here, such as Type, accept every net.
            return true;
        }

        public override void FormatRow(DataGridViewRow row, object ItemSelected, GridContextItem ColumnSelected, object Value, WorkbenchDiagnostic activeDiagnostic)
        {
            ProjectData projectdataindiced = activeDiagnostic != null ? activeDiagnostic.Design : null;
            Net o = ItemSelected as Net;

            if (o == null)
                return;

            // Only the Name column is written back; edits in any other column leave the net
            // unchanged.
            if (ColumnSelected.ColumnName == "Name")
            {
                if (Value is string)
                    o.Name = (string)Value;
                else
                    return;

                // Flags the design so that a renamed net is known to need updating.
                if (projectdataindiced != null)
                    projectdataindiced.UpdateRequired = true;
            }
        }

        public override void FormatCell(DataGridViewCell gridCell, object ItemSelected, GridContextItem ColumnSelected, object Value, WorkbenchDiagnostic activeDiagnostic)
        {
            Net o = ItemSelected as Net;
            if (o == null)
                return;

            bool isName = (ColumnSelected.ColumnName == "Name");

            // Cell text is set only for a string edit in the Name column, but the refresh below is
            // requested for any cell attached to a grid.
            if (isName && (Value is string))
                gridCell.SetInText((string)Value);

            if (gridCell.DataGridView != null)
                gridCell.DataGridView.MarkForRefresh(gridCell);
        }
    }
}
