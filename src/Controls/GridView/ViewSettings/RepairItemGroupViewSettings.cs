/*
 * Sets up a grid that shows and edits repair-item fault groups. Static descriptor arrays list the
 * columns a user can pick under "Fault Groups Details" and "Fault Group Relationships". Both tree
 * kinds (TreeControl and RadTreeView) get the same picker nodes, and node changes add or remove
 * descriptors in the inherited SelectedColumns list. ApplyGridSelection builds one row per
 * selected fault group from SelectedColumns and drops rows that fail the ShouldApplyValue text
 * filter. FormatRow writes an edited value back to the fault group, and FormatCell writes it to
 * the cell. When a row is filled, the header of grid column c+1 is paired with SelectedColumns[c],
 * so the grid's columns are expected to follow the selected-column order after one leading column.
 */
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.WinControls.UI;
using System.Windows.Forms;
using EVRALIX.Draw;
using EVRALIX.Project.Types;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Project;
using EVRALIX.Utility;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>
    /// Grid settings for GridContentsType.FaultGroup; each data item it handles is a
    /// FaultGroupRepairItemHashList, and any other item type makes FormatRow and FormatCell do
    /// nothing.
    /// </summary>
    internal class RepairItemGroupViewSettings : AbstractViewSettings
    {
        /// <summary>
        /// The six "Fault Groups Details" descriptors, built once in the static constructor and
        /// shared by every instance.
        /// </summary>
        private static readonly GridContextItem[] _faultGroupsDetails;
        /// <summary>
        /// The two "Fault Group Relationships" descriptors; only "Related" passes true as its
        /// fourth argument.
        /// </summary>
        private static readonly GridContextItem[] _faultGroupRelationships;

        /// <summary>
        /// Returns the shared array itself, so any change a caller makes to an element is seen by
        /// every instance.
        /// </summary>
        public static GridContextItem[] FaultGroupsDetails => _faultGroupsDetails;

        /// <summary>
        /// Returns the shared relationships array itself, not a copy.
        /// </summary>
        public static GridContextItem[] FaultGroupRelationships => _faultGroupRelationships;

        /// <summary>
        /// Runs once, before the class is first used, so both arrays and their converters are ready
        /// before any tree or grid is built.
        /// </summary>
        static RepairItemGroupViewSettings()
        {
            // "Default Name" pairs White with true and LightYellow with false. "Fault Group
            // Behavior" pairs LightBlue with Independent and LawnGreen with Rollup. "Type" offers
            // four MainType values and has no value colors. "Screen Layout" starts with no combo
            // items; ApplyGridSelection fills them.
            _faultGroupsDetails = new GridContextItem[]
            {
                new GridContextItem("Default Name", GridDataType.Bool, ContextItemType.Column, false, Colors.White.ToColor(), new object[]{true, false}, new ValueColor[]{new ValueColor(Colors.White.ToColor(), true), new ValueColor(Colors.LightYellow.ToColor(), false)}, typeof(bool)),
                new GridContextItem("Description", GridDataType.String, ContextItemType.Column, false),
                new GridContextItem("Button Text", GridDataType.String, ContextItemType.Column, false),
                new GridContextItem("Fault Group Behavior", GridDataType.ComboBox, ContextItemType.Column, false, Colors.White.ToColor(), new object[]{FaultGroupBehavior.Independent, FaultGroupBehavior.Rollup}, new ValueColor[]{new ValueColor(Colors.LightBlue.ToColor(), FaultGroupBehavior.Independent), new ValueColor(Colors.LawnGreen.ToColor(), FaultGroupBehavior.Rollup)}, typeof(FaultGroupBehavior)),
                new GridContextItem("Type", GridDataType.ComboBox, ContextItemType.Column, false, Colors.White.ToColor(), new object[]{MainType.Preventative, MainType.Predictive, MainType.Verification, MainType.FaultIsolation}, null, typeof(MainType)),
                new GridContextItem("Screen Layout", GridDataType.ComboBox, ContextItemType.Column, false, Colors.LightGray.ToColor()),
            };

            // Passes the behavior display converter and cell setter below to SetValueToString for
            // the item whose name is "Fault Group Behavior". The name must match the string used
            // in the array above.
            SetValueToString(_faultGroupsDetails, "Fault Group Behavior", FaultGroupBehaviorToDisplayString, SetFaultGroupBehaviorCells);

            // Same registration for "Type", using the MainType display text.
            SetValueToString(_faultGroupsDetails, "Type", MainTypeToDisplayString, SetMainTypeCells);

            _faultGroupRelationships = new GridContextItem[]
            {
                new GridContextItem("Related", GridDataType.String, ContextItemType.Column, true),
                new GridContextItem("Contains", GridDataType.String, ContextItemType.Column, false),
            };
        }

        /// <summary>
        /// Turns a boxed FaultGroupBehavior into its display text. Null or any other type gives an
        /// empty string, because the is-test fails.
        /// </summary>
        private static string FaultGroupBehaviorToDisplayString(object value)
        {
            if (value is FaultGroupBehavior)
            {
                return ((FaultGroupBehavior)value).GetBehaviorDisplayValue();
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses display text back into a FaultGroupBehavior. If parsing fails, the cell keeps its
        /// old value.
        /// </summary>
        private static void SetFaultGroupBehaviorCells(DataGridViewCell cell, string value)
        {
            FaultGroupBehavior f;
            if (FaultGroupBehaviorClass.TryParseBehaviorDisplayValue(value, out f))
            {
                cell.Value = f;
            }
        }

        /// <summary>
        /// Turns a boxed MainType into its display text. Null or any other type gives an empty
        /// string.
        /// </summary>
        private static string MainTypeToDisplayString(object value)
        {
            if (value is MainType)
            {
                return ((MainType)value).GetDisplayValue();
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up a MainType by display text. If no match is found, the cell is left untouched.
        /// </summary>
        private static void SetMainTypeCells(DataGridViewCell cell, string value)
        {
            MainType f;
            if (MainTypeClass.TryGetByDisplayValue(value, out f))
            {
                cell.Value = f;
            }
        }

        public override GridContentsType ContentsType => GridContentsType.FaultGroup;

        /// <summary>
        /// Adds a hidden "Value" column first and then lets ApplyColumns add the picked columns.
        /// The hidden column is 100 pixels wide, and its descriptor caps auto-sizing at 250.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            c.HeaderText = "Value";
            c.Visible = false;

            GridContextItem i = new GridContextItem("Value", GridDataType.String, ContextItemType.Column, false, Colors.LightGray.ToColor());
            i.MaximumAutoColumnWidth = 250;
            // The column's Tag carries its descriptor, the same way tree nodes carry one in their
            // Tag.
            c.Tag = i;
            c.Width = 100;

            // Adding this column before ApplyColumns puts it ahead of the picked columns in the
            // grid.
            grid.Columns.Add(c);
            ApplyColumns(grid);
        }

        /// <summary>
        /// The two fixed group nodes are always added. The "Maintenance Attributes" node is added
        /// only when there is a design with at least one maintenance attribute.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection objectsGridTypes)
        {
            // A null diagnostic gives a null design, and that skips the attributes node.
            ProjectData d = diagnostic != null ? diagnostic.Design : null;

            Node n = new Node("Fault Groups Details");
            tree.Nodes.Add(n);
            ApplySelectedItemsToNode(n, _faultGroupsDetails);

            n = new Node("Fault Group Relationships");
            tree.Nodes.Add(n);
            ApplySelectedItemsToNode(n, _faultGroupRelationships);

            // Count() enumerates the attributes; an empty list returns here before the third node
            // is created.
            if (d == null || d.MaintenanceAttributes.Count() <= 0)
            {
                return;
            }
            n = new Node("Maintenance Attributes");
            tree.Nodes.Add(n);
            ApplyAttributesToNode(n, d.MaintenanceAttributes);
        }

        /// <summary>
        /// Telerik RadTreeView version of the method above, with the same node texts and the same
        /// rule for the attributes node.
        /// </summary>
        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection objectsGridTypes)
        {
            ProjectData d = diagnostic != null ? diagnostic.Design : null;

            RadTreeNode n = new RadTreeNode("Fault Groups Details");
            tree.Nodes.Add(n);
            ApplySelectedItemsToTreeNode(n, _faultGroupsDetails);

            n = new RadTreeNode("Fault Group Relationships");
            tree.Nodes.Add(n);
            ApplySelectedItemsToTreeNode(n, _faultGroupRelationships);

            if (d == null || d.MaintenanceAttributes.Count() <= 0)
            {
                return;
            }
            n = new RadTreeNode("Maintenance Attributes");
            tree.Nodes.Add(n);
            ApplyAttributesToTreeNode(n, d.MaintenanceAttributes);
        }

        /// <summary>
        /// Handles a node in the column picker. A group node, found by its exact text, rebuilds its
        /// children. Any other node whose Tag is a GridContextItem changes SelectedColumns: when
        /// the node is checked its item is removed, and when unchecked it is added.
        /// </summary>
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diagnostic)
        {
            ProjectData d = diagnostic != null ? diagnostic.Design : null;
            if (node == null)
            {
                return;
            }
            // The texts must match the node texts used in ApplyTreeSettings; a renamed node would
            // fall through to the Tag check below.
            switch (node.Text)
            {
                case "Fault Groups Details":
                    AddRemoveChildren(node, _faultGroupsDetails);
                    return;
                case "Fault Group Relationships":
                    AddRemoveChildren(node, _faultGroupRelationships);
                    return;
                case "Maintenance Attributes":
                    List<ValueTemplate> a = new List<ValueTemplate>();
                    // Only value templates whose Entity reports IsSecondaryFlag become attribute
                    // children. This case reads d.Attributes directly, so it relies on a design
                    // being present.
                    foreach (ValueTemplate v in d.Attributes)
                    {
                        if (!v.Entity.IsSecondaryFlag())
                        {
                            continue;
                        }
                        a.Add(v);
                    }
                    AddAttributeChildren(node, a, d);
                    return;
            }
            // Nodes that match no group text and have no descriptor tag are ignored.
            GridContextItem g = node.Tag as GridContextItem;
            if (g == null)
            {
                return;
            }
            // Checked state decides the direction: checked removes the item, unchecked adds it.
            if (node.Checked)
            {
                SelectedColumns.Remove(g);
                return;
            }
            SelectedColumns.Add(g);
        }

        /// <summary>
        /// RadTreeNode version of the method above, with identical switch cases and toggle rule.
        /// </summary>
        public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic diagnostic)
        {
            ProjectData d = diagnostic != null ? diagnostic.Design : null;
            if (node == null)
            {
                return;
            }
            switch (node.Text)
            {
                case "Fault Groups Details":
                    AddRemoveChildren(node, _faultGroupsDetails);
                    return;
                case "Fault Group Relationships":
                    AddRemoveChildren(node, _faultGroupRelationships);
                    return;
                case "Maintenance Attributes":
                    List<ValueTemplate> a = new List<ValueTemplate>();
                    foreach (ValueTemplate v in d.Attributes)
                    {
                        if (!v.Entity.IsSecondaryFlag())
                        {
                            continue;
                        }
                        a.Add(v);
                    }
                    AddAttributeChildren(node, a, d);
                    return;
            }
            GridContextItem g = node.Tag as GridContextItem;
            if (g == null)
            {
                return;
            }
            if (node.Checked)
            {
                SelectedColumns.Remove(g);
                return;
            }
            SelectedColumns.Add(g);
        }

        /// <summary>
        /// Builds the rows for the selected fault groups and hands them to PostFillAndSelect.
        /// PreFill supplies i and it; it is also the filter column passed to ShouldApplyValue. Each
        /// row is an object array: [0] is the group name, [1] is the group object, and [c+2] is the
        /// value for SelectedColumns[c].
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selectedObjects, WorkbenchDiagnostic diagnostic, string levelID)
        {
            int i;
            GridContextItem it;
            PreFill(grid, out i, out it);

            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            // The rows come only from the repair-item fault groups in the selection.
            SelectedRepairItemGroupCollection coll = selectedObjects.RepairItemFaultGroups;

            int count = coll.Count;
            // With no selected groups this returns before PostFillAndSelect runs.
            if (count <= 0)
            {
                return;
            }
            // Cached once; both loops below use it as their column bound.
            int colCount = SelectedColumns.Count();

            List<object[]> objs = new List<object[]>(count);
            List<bool[]> editMode = new List<bool[]>(count);

            int j;
            GridContextItem column;

            // Refills the "Screen Layout" combo items from the diagnostic's current layouts on
            // every fill, so the drop-down lists the layouts that exist right now.
            for (j = 0; j < colCount; j++)
            {
                column = SelectedColumns[j];
                if (column.ColumnName == "Screen Layout")
                {
                    column.ComboBoxItems.Clear();
                    foreach (ViewPanelLayout l in diagnostic.Layouts)
                    {
                        column.ComboBoxItems.Add(l);
                    }
                }
            }

            string s;
            FaultGroupRepairItemHashList fg;
            int c;
            bool[] f;
            for (j = 0; j < count; j++)
            {
                fg = coll[j];

                // Groups that fail the text filter get no row and no edit flags, so objs and
                // editMode stay the same length.
                if (!ShouldApplyValue(fg, levelID, it, diagnostic))
                {
                    continue;
                }

                // Two extra slots hold the name and the group object ahead of the column values.
                object[] cells = new object[SelectedColumns.Count() + 2];

                cells[1] = fg;
                cells[0] = fg.Name;
                // One flag per selected column. Entries that are never set stay false.
                f = new bool[SelectedColumns.Count()];

                for (c = 0; c < colCount; c++)
                {
                    // Values are chosen by the grid header at c+1, while the item type comes from
                    // SelectedColumns[c], so both must describe the same column.
                    s = grid.Columns[c + 1].HeaderText;
                    column = SelectedColumns[c];

                    // Attribute items are looked up by header text. A missing attribute leaves the
                    // cell null with its flag false. Other non-column item types are skipped.
                    if (column.ItemType != ContextItemType.Column)
                    {
                        if (column.ItemType == ContextItemType.Attribute)
                        {
                            Attr a = fg.Attributes.FindByName(s);
                            if (a != null)
                            {
                                cells[c + 2] = a.Value.AttrValue;
                                f[c] = false;
                            }
                        }
                        continue;
                    }

                    if (s == null)
                    {
                        continue;
                    }
                    switch (s)
                    {
                        // Default Name, Fault Group Behavior, Type, Screen Layout, Repair Items
                        // and ID set their flag to true. Description, Button Text and attribute
                        // values set it to false.
                        case "Default Name":
                            cells[c + 2] = fg.DefaultName;
                            f[c] = true;
                            break;
                        case "Description":
                            cells[c + 2] = fg.Description;
                            f[c] = false;
                            break;
                        case "Button Text":
                            cells[c + 2] = fg.ButtonText;
                            f[c] = false;
                            break;
                        case "Fault Group Behavior":
                            cells[c + 2] = fg.FaultGroupBehavior;
                            f[c] = true;
                            break;
                        case "Type":
                            cells[c + 2] = fg.MaintenanceType;
                            f[c] = true;
                            break;
                        case "Screen Layout":
                            // Stores the layout object found by the group's ScreenLayoutID, which
                            // may be null when no layout has that ID.
                            ViewPanelLayout p = diagnostic.Layouts.FindById(fg.ScreenLayoutID);
                            cells[c + 2] = p;
                            f[c] = true;
                            break;
                        case "Repair Items":
                            // The repair items are shown as one joined string of item names.
                            cells[c + 2] = GetRepairItemsString(design, fg);
                            f[c] = true;
                            break;
                        case "ID":
                            // ID always shows the shared NONE constant rather than a value from
                            // the group.
                            cells[c + 2] = EVRALIX.Base.CONST.NONE;
                            f[c] = true;
                            break;
                    }
                }

                objs.Add(cells);
                editMode.Add(f);
            }

            // Receives the rows and flags in matching order, plus i and it from PreFill.
            PostFillAndSelect(grid, objs, it, i, editMode);
        }

        /// <summary>
        /// Resolves each repair item ID to its design item and keeps the names. Unresolved IDs are
        /// skipped, and so is every ID when design is null, because ?. yields null. The names are
        /// sorted with StringUtil.partcomp and joined with ", ". Two names X and Y give "X, Y", and
        /// no names give an empty string.
        /// </summary>
        private string GetRepairItemsString(ProjectData design, FaultGroupRepairItemHashList faultGroup)
        {
            List<string> li = new List<string>(faultGroup.RepairItems.Count);

            // Items are looked up through design.Items.First with the ID.
            foreach (int i in faultGroup.RepairItems)
            {
                EVRALIX.Project.Design.Item item = design?.Items.First(i);
                if (item == null)
                {
                    continue;
                }
                li.Add(item.Name);
            }

            // Sorting happens before joining, so the text is the same whatever order the IDs are
            // stored in.
            li.Sort(EVRALIX.Utility.StringUtil.partcomp);

            StringBuilder b = new StringBuilder();

            foreach (string ss in li)
            {
                if (b.Length > 0)
                {
                    b.Append(", ");
                }

                b.Append(ss);
            }
            return b.ToString();
        }

        /// <summary>
        /// Text filter used when rows are filled. An empty levelID or a null column lets every item
        /// through. Otherwise the item passes when the chosen field, lowercased, contains levelID
        /// lowercased. For example, Description "Pump seal" with filter "SEAL" compares "pump seal"
        /// with "seal" and passes.
        /// </summary>
        public override bool ShouldApplyValue(object item, string levelID, GridContextItem column, WorkbenchDiagnostic diagnostic)
        {
            if (string.IsNullOrEmpty(levelID) || column == null)
            {
                return true;
            }
            string h = levelID.ToLower();

            // The item is cast with as and used without a null check, so callers pass
            // FaultGroupRepairItemHashList items here.
            FaultGroupRepairItemHashList b = item as FaultGroupRepairItemHashList;
            string cn = column.ColumnName;
            ProjectData d = diagnostic?.Design;

            switch (column.ItemType)
            {
                case ContextItemType.Column:
                    // A column item with no name never matches.
                    if (cn == null)
                    {
                        return false;
                    }
                    switch (cn)
                    {
                        case "Default Name":
                            // DefaultName is a bool, so this compares "true" or "false". A filter
                            // of "tru" keeps only groups whose DefaultName is true.
                            return b.DefaultName.ToString().ToLower().Contains(h);
                        case "Description":
                            // An empty or null description fails the filter instead of throwing.
                            if (string.IsNullOrEmpty(b.Description))
                            {
                                return false;
                            }
                            return b.Description.ToLower().Contains(h);
                        case "Button Text":
                            if (string.IsNullOrEmpty(b.ButtonText))
                            {
                                return false;
                            }
                            return b.ButtonText.ToLower().Contains(h);
                        case "Fault Group Behavior":
                            // Goes through column.ValueToString, so the comparison uses that
                            // item's string form of the enum.
                            return column.ValueToString(b.FaultGroupBehavior).ToLower().Contains(h);
                        case "Type":
                            return column.ValueToString(b.MaintenanceType).ToLower().Contains(h);
                        case "Screen Layout":
                            // A group whose layout ID matches no layout fails the filter.
                            ViewPanelLayout l = diagnostic.Layouts.FindById(b.ScreenLayoutID);
                            if (l == null)
                            {
                                return false;
                            }
                            return l.Name.ToLower().Contains(h);
                        case "Repair Items":
                            // Matches against the same joined name string that the grid cell
                            // shows.
                            return GetRepairItemsString(d, b).ToLower().Contains(h);
                    }
                    // Column names not listed above never match.
                    return false;
                // An attribute that is missing or empty lets the item through; only a non-empty
                // value that lacks the text filters it out.
                case ContextItemType.Attribute:
                    Attr v = b.Attributes.FindByName(column.ColumnName);
                    if (v == null)
                    {
                        return true;
                    }
                    string value = v.Value.AttrValue.ToString();
                    if (string.IsNullOrEmpty(value))
                    {
                        return true;
                    }
                    return value.ToLower().Contains(h);
                default:
                    // Item types other than Column and Attribute always fail.
                    return false;
            }
        }

        /// <summary>
        /// Writes an edited value back to the fault group. Each field accepts its own type
        /// directly, or a string that is parsed first. A string that fails to parse leaves the
        /// field unchanged. Attribute items are handed to UpdateAttribute together with the group's
        /// attribute list and the design.
        /// </summary>
        public override void FormatRow(DataGridViewRow row, object item, GridContextItem column, object value, WorkbenchDiagnostic diagnostic)
        {
            ProjectData d = diagnostic != null ? diagnostic.Design : null;
            FaultGroupRepairItemHashList faultGroup = item as FaultGroupRepairItemHashList;
            if (faultGroup == null)
            {
                return;
            }

            string s;
            switch (column.ItemType)
            {
                case ContextItemType.Attribute:
                    UpdateAttribute(column, faultGroup.Attributes, value, d);
                    return;
                case ContextItemType.Column:
                    s = column.ColumnName;
                    // "Name" is handled here even though it is not one of the detail descriptors.
                    if (s == "Name")
                    {
                        if (value is string)
                        {
                            faultGroup.Name = (string)value;
                        }
                        return;
                    }
                    if (s == "Default Name")
                    {
                        if (value is bool)
                        {
                            faultGroup.DefaultName = (bool)value;
                            return;
                        }
                        if (value is string)
                        {
                            bool b;
                            // bool.TryParse ignores letter case, so "TRUE" sets true, while a
                            // string such as "yes" fails and leaves DefaultName as it was.
                            if (!bool.TryParse((string)value, out b))
                            {
                                return;
                            }
                            faultGroup.DefaultName = b;
                        }

                        return;
                    }
                    if (s == "Description")
                    {
                        if (value is string)
                        {
                            faultGroup.Description = (string)value;
                        }
                        return;
                    }
                    if (s == "Button Text")
                    {
                        if (value is string)
                        {
                            faultGroup.ButtonText = (string)value;
                        }
                        return;
                    }

                    // Accepts the enum directly or its display text, through the same parser the
                    // cell setter uses.
                    if (s == "Fault Group Behavior")
                    {
                        if (value is FaultGroupBehavior)
                        {
                            faultGroup.FaultGroupBehavior = (FaultGroupBehavior)value;
                            return;
                        }
                        if (value is string)
                        {
                            FaultGroupBehavior f;
                            if (!FaultGroupBehaviorClass.TryParseBehaviorDisplayValue((string)value, out f))
                            {
                                return;
                            }
                            faultGroup.FaultGroupBehavior = f;
                        }

                        return;
                    }
                    // Accepts the MainType directly or looks it up by display text. An unknown
                    // text changes nothing.
                    if (s == "Type")
                    {
                        if (value is MainType)
                        {
                            faultGroup.MaintenanceType = (MainType)value;
                            return;
                        }
                        if (value is string)
                        {
                            MainType f;
                            if (!MainTypeClass.TryGetByDisplayValue((string)value, out f))
                            {
                                return;
                            }
                            faultGroup.MaintenanceType = f;
                        }

                        return;
                    }
                    // A layout object stores its ID. Any other value, including null, stores -1.
                    if (s == "Screen Layout")
                    {
                        if (value is ViewPanelLayout)
                        {
                            faultGroup.ScreenLayoutID = ((ViewPanelLayout)value).ID;
                            return;
                        }
                        faultGroup.ScreenLayoutID = -1;
                    }
                    return;
            }
        }

        /// <summary>
        /// Puts an edited value into the cell, using the same per-column rules as FormatRow. For
        /// attribute items it also updates the group's attribute and then shows the value the group
        /// ends up holding. At the end the cell is repainted if it is attached to a grid.
        /// </summary>
        public override void FormatCell(DataGridViewCell cell, object item, GridContextItem column, object value, WorkbenchDiagnostic diagnostic)
        {
            ProjectData d = diagnostic != null ? diagnostic.Design : null;
            FaultGroupRepairItemHashList faultGroup = item as FaultGroupRepairItemHashList;
            if (faultGroup == null)
            {
                return;
            }

            string s;
            switch (column.ItemType)
            {
                case ContextItemType.Column:
                    s = column.ColumnName;
                    if (s == "Name")
                    {
                        if (value is string)
                        {
                            cell.Value = (string)value;
                        }
                    }
                    else if (s == "Default Name")
                    {
                        // A bool is shown as it is, and a string shows only when it parses as a
                        // bool.
                        if (value is bool)
                        {
                            cell.Value = (bool)value;
                        }
                        else if (value is string)
                        {
                            bool b;
                            if (bool.TryParse((string)value, out b))
                            {
                                cell.Value = b;
                            }
                        }
                    }
                    else if (s == "Description")
                    {
                        if (value is string)
                        {
                            cell.Value = (string)value;
                        }
                    }
                    else if (s == "Button Text")
                    {
                        if (value is string)
                        {
                            cell.Value = (string)value;
                        }
                    }
                    else if (s == "Fault Group Behavior")
                    {
                        // The cell gets the enum itself, not its display text.
                        if (value is FaultGroupBehavior)
                        {
                            cell.Value = (FaultGroupBehavior)value;
                        }
                        else if (value is string)
                        {
                            FaultGroupBehavior f;
                            if (FaultGroupBehaviorClass.TryParseBehaviorDisplayValue((string)value, out f))
                            {
                                cell.Value = f;
                            }
                        }
                    }
                    else if (s == "Type")
                    {
                        if (value is MainType)
                        {
                            cell.Value = (MainType)value;
                        }
                        else if (value is string)
                        {
                            MainType f;
                            if (MainTypeClass.TryGetByDisplayValue((string)value, out f))
                            {
                                cell.Value = f;
                            }
                        }
                    }
                    else if (s == "Screen Layout")
                    {
                        if (value is ViewPanelLayout)
                        {
                            // The cell receives the layout object, and -1 when no layout is
                            // given.
                            cell.Value = (ViewPanelLayout)value;
                        }
                        else
                        {
                            cell.Value = -1;
                        }
                    }
                    break;
                case ContextItemType.Attribute:
                    // The model is updated first and then read back, so the cell shows what the
                    // attribute stored, not the raw input.
                    UpdateAttribute(column, faultGroup.Attributes, value, d);
                    Attr a = faultGroup.Attributes.FindByName(column.ColumnName);
                    // If the attribute does not exist after the update, the cell keeps its old
                    // value.
                    if (a != null)
                    {
                        cell.Value = a.Value.AttrValue;
                    }
                    break;
            }

            // A cell not yet added to a grid has no DataGridView, so it has nothing to repaint.
            if (cell.DataGridView != null)
            {
                cell.DataGridView.InvalidateCell(cell);
            }
        }
    }
}
