/*
 * Configures the data grid for ports when the selected objects are ports: the columns the user can
 * choose, the trees used to choose them, and the filling, filtering and editing of one grid row
 * per port. The static constructor builds one shared array of column descriptors.
 * ApplyTreeSettings places those descriptors under a root node, and ApplyNodeSettings adds or
 * removes them in the inherited SelectedColumns collection. ApplyGridSettings adds a leading
 * column ahead of the selected ones. ApplyGridSelection then walks the selected ports, skips those
 * rejected by ShouldApplyValue, and passes the collected rows to PostFillAndSelect, while
 * FormatRow and FormatCell apply edited string values to the port and its cell.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.ports;
using EVRALIX.Workbench;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>
    /// Port grid behaviour built on inherited members of AbstractViewSettings such as
    /// SelectedColumns, PreFill, PostFillAndSelect, ApplySelectedColumns and AddRemoveChildren.
    /// </summary>
    internal class PortViewSettings : AbstractViewSettings
    {
        /// <summary>
        /// Static and shared by every instance; only the static constructor assigns it, so every
        /// tree built by this class offers the same descriptor objects.
        /// </summary>
        private static GridContextItem[] _portDetails;

        /// <summary>
        /// Reports which kind of grid contents this class handles; the value is read from the
        /// resource table and cast to GridContentsType.
        /// </summary>
        public override GridContentsType ContentsType
        {
            get { return (GridContentsType)ResourceArrays.GetInt32Element(18); }
        }

        /// <summary>
        /// Returns the static array itself rather than a copy, so element changes made through it
        /// are seen by all instances.
        /// </summary>
        public static GridContextItem[] PortDetails
        {
            get { return _portDetails; }
        }

        /// <summary>
        /// Runs once before first use and fills the shared descriptor array. Each values array sits
        /// next to a colour array that pairs every value with one ValueColor, in the same order.
        /// </summary>
        static PortViewSettings()
        {
            // Fallback colour shared by the object-type descriptor and the last descriptor.
            Color defaultColor = ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(204));

            // The four object-type values the object-type column can show; the same four values
            // are given colours just below.
            object[] objectTypes = new object[]
            {
                (ObjectType)ResourceArrays.GetInt32Element(0),
                (ObjectType)ResourceArrays.GetInt32Element(2),
                (ObjectType)ResourceArrays.GetInt32Element(18),
                (ObjectType)ResourceArrays.GetInt32Element(20)
            };
            ValueColor[] objectTypeColors = new ValueColor[]
            {
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(95)), (ObjectType)ResourceArrays.GetInt32Element(0)),
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(82)), (ObjectType)ResourceArrays.GetInt32Element(2)),
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(94)), (ObjectType)ResourceArrays.GetInt32Element(18)),
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(50)), (ObjectType)ResourceArrays.GetInt32Element(20))
            };

            // Five port-type values, each cast through byte before it becomes a PortType; the
            // colour list below repeats the same casts in the same order.
            object[] portTypes = new object[]
            {
                (PortType)(byte)ResourceArrays.GetInt32Element(1),
                (PortType)(byte)ResourceArrays.GetInt32Element(0),
                (PortType)(byte)ResourceArrays.GetInt32Element(2),
                (PortType)(byte)ResourceArrays.GetInt32Element(18),
                (PortType)(byte)ResourceArrays.GetInt32Element(20)
            };
            ValueColor[] portTypeColors = new ValueColor[]
            {
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(29)), (PortType)(byte)ResourceArrays.GetInt32Element(1)),
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(50)), (PortType)(byte)ResourceArrays.GetInt32Element(0)),
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(279)), (PortType)(byte)ResourceArrays.GetInt32Element(2)),
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(0)), (PortType)(byte)ResourceArrays.GetInt32Element(18)),
                new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(15)), (PortType)(byte)ResourceArrays.GetInt32Element(20))
            };

            // Five column descriptors, all passing true as the fourth argument. The third and
            // fourth also carry a default colour, a value list, a colour map and the enum type
            // their values belong to, and the last carries only the shared default colour.
            _portDetails = new GridContextItem[]
            {
                new GridContextItem(StringResolver.GetString(54487), (GridDataType)ResourceArrays.GetInt32Element(1), (ContextItemType)ResourceArrays.GetInt32Element(1), true),
                new GridContextItem(StringResolver.GetString(54277), (GridDataType)ResourceArrays.GetInt32Element(1), (ContextItemType)ResourceArrays.GetInt32Element(1), true),
                new GridContextItem(StringResolver.GetString(54294), (GridDataType)ResourceArrays.GetInt32Element(2), (ContextItemType)ResourceArrays.GetInt32Element(1), true,
                    defaultColor, objectTypes, objectTypeColors, typeof(ObjectType)),
                new GridContextItem(StringResolver.GetString(54716), (GridDataType)ResourceArrays.GetInt32Element(18), (ContextItemType)ResourceArrays.GetInt32Element(1), true,
                    ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(29)), portTypes, portTypeColors, typeof(PortType)),
                new GridContextItem(StringResolver.GetString(55034), (GridDataType)ResourceArrays.GetInt32Element(1), (ContextItemType)ResourceArrays.GetInt32Element(1), true, defaultColor)
            };
        }

        /// <summary>
        /// Holds no state of its own; column data lives in the static array and in the inherited
        /// SelectedColumns.
        /// </summary>
        public PortViewSettings()
        {
        }

        /// <summary>
        /// Adds one root node and lets the base class hang the port descriptors beneath it; each
        /// call adds a further root to the tree it is given.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection contextTypes)
        {
            Node rootNode = new Node(StringResolver.GetString(55007));
            tree.Nodes.Add(rootNode);
            ApplySelectedItemsToNode(rootNode, _portDetails);
        }

        /// <summary>
        /// Telerik RadTreeView counterpart of the overload above, with its own resource string for
        /// the root text.
        /// </summary>
        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection contextTypes)
        {
            RadTreeNode rootNode = new RadTreeNode(StringResolver.GetString(54909));
            tree.Nodes.Add(rootNode);
            ApplySelectedItemsToTreeNode(rootNode, _portDetails);
        }

        /// <summary>
        /// Handles a node in the column tree. A node whose text equals the resource string is
        /// treated as the group node, and the whole descriptor list goes to AddRemoveChildren. Any
        /// other node must carry a GridContextItem in its Tag, and nodes without one are ignored.
        /// </summary>
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diagnostic)
        {
            if (node == null)
            {
                return;
            }

            if (string.Equals(node.Text, StringResolver.GetString(54130)))
            {
                AddRemoveChildren(node, PortDetails);
                return;
            }

            GridContextItem item = node.Tag as GridContextItem;
            if (item == null)
            {
                return;
            }

            // The node's check state picks the direction: checked removes the descriptor from
            // SelectedColumns and unchecked adds it.
            if (node.Checked)
            {
                SelectedColumns.Remove(item);
                return;
            }
            SelectedColumns.Add(item);
        }

        /// <summary>
        /// Telerik counterpart of the overload above, with the same null, group-node and Tag checks
        /// but a different resource string for the group text.
        /// </summary>
        public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic diagnostic)
        {
            if (node == null)
            {
                return;
            }

            if (string.Equals(node.Text, StringResolver.GetString(54088)))
            {
                AddRemoveChildren(node, PortDetails);
                return;
            }

            GridContextItem item = node.Tag as GridContextItem;
            if (item == null)
            {
                return;
            }

            if (node.Checked)
            {
                SelectedColumns.Remove(item);
                return;
            }
            SelectedColumns.Add(item);
        }

        /// <summary>
        /// Adds a visible leading text column whose Tag is a new descriptor passing false as the
        /// fourth argument, then lets ApplySelectedColumns add the chosen columns.
        /// ApplyGridSelection reads headers at grid column columnIndex + 1, so the selected columns
        /// are expected after one earlier column.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
            DataGridViewTextBoxColumn objectColumn = new DataGridViewTextBoxColumn();
            objectColumn.HeaderText = StringResolver.GetString(41439);
            objectColumn.Visible = true;
            objectColumn.Tag = new GridContextItem(StringResolver.GetString(41439), (GridDataType)ResourceArrays.GetInt32Element(1),
                (ContextItemType)ResourceArrays.GetInt32Element(1), false, ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(204)));
            grid.Columns.Add(objectColumn);
            ApplySelectedColumns(grid);
        }

        /// <summary>
        /// Builds one object array per accepted port and passes them all to PostFillAndSelect.
        /// PreFill supplies the row to select again and the active filter column. The design is
        /// null when no diagnostic is given, and the net column then shows its fallback text.
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selection, WorkbenchDiagnostic diagnostic, string filter)
        {
            int selectedRow;
            GridContextItem filterItem;
            PreFill(grid, out selectedRow, out filterItem);
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            SelectedPortCollection ports = selection.Ports;
            int portCount = ports.Count;
            int columnCount = SelectedColumns.Count;
            // Capacity is the port count because at most one row is added per port; filtered ports
            // leave the list shorter.
            List<object[]> rows = new List<object[]>(portCount);

            for (int portIndex = 0; portIndex < portCount; portIndex++)
            {
                Port port = ports[portIndex];
                if (!ShouldApplyValue(port, filter, filterItem, diagnostic))
                {
                    continue;
                }

                // Slot 0 holds the port object itself, slot 1 its name, and slots 2 onward follow
                // SelectedColumns order. For example, with three selected columns the array has
                // five slots, and column index 0 writes slot 2 using the header of grid column 1.
                object[] row = new object[SelectedColumns.Count + 2];
                row[0] = port;
                row[1] = port.Name;

                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    // The value for each slot is chosen by comparing this header text with
                    // resource strings; a header that matches no branch leaves its slot null.
                    string columnName = grid.Columns[columnIndex + 1].HeaderText;

                    if (string.Equals(columnName, StringResolver.GetString(48413)))
                    {
                        // The parent's name, or a fallback resource string when the port has no
                        // parent.
                        row[columnIndex + 2] = port.ParentObject != null ? port.ParentObject.Name : StringResolver.GetString(47630);
                    }
                    else if (string.Equals(columnName, StringResolver.GetString(48482)))
                    {
                        // Context column: an item parent gives its context path, an IO parent
                        // gives its Context, and any other parent, including none, gives an empty
                        // string, because both casts yield null.
                        FunctionalObject parent = port.ParentObject;
                        IItemObject itemParent = parent as IItemObject;
                        IoObject ioParent = parent as IoObject;
                        if (itemParent != null)
                        {
                            row[columnIndex + 2] = itemParent.GetContextPath();
                        }
                        else if (ioParent != null)
                        {
                            row[columnIndex + 2] = ioParent.Context;
                        }
                        else
                        {
                            row[columnIndex + 2] = string.Empty;
                        }
                    }
                    else if (string.Equals(columnName, StringResolver.GetString(47805)))
                    {
                        // Object-type column: item-like parents and IO parents each map to their
                        // own ObjectType value. Anything else, including a missing parent, gets a
                        // third value, since is on null is false.
                        FunctionalObject parent = port.ParentObject;
                        if (parent is IItemObject || parent is ItemObject)
                        {
                            row[columnIndex + 2] = (ObjectType)ResourceArrays.GetInt32Element(0);
                        }
                        else if (parent is IoObject)
                        {
                            row[columnIndex + 2] = (ObjectType)ResourceArrays.GetInt32Element(18);
                        }
                        else
                        {
                            row[columnIndex + 2] = (ObjectType)ResourceArrays.GetInt32Element(1);
                        }
                    }
                    else if (string.Equals(columnName, StringResolver.GetString(47823)))
                    {
                        row[columnIndex + 2] = port.PortType;
                    }
                    else if (string.Equals(columnName, StringResolver.GetString(47618)))
                    {
                        // Finding the net needs the design; if there is no design, or no net has
                        // the port's NetID, the cell shows a fallback resource string.
                        Net net = design != null ? design.Nets.FindById(port.NetID) : null;
                        row[columnIndex + 2] = net != null ? net.Name : StringResolver.GetString(47682);
                    }
                }

                rows.Add(row);
            }

            PostFillAndSelect(grid, rows, filterItem, selectedRow, null);
        }

        /// <summary>
        /// Decides whether a port passes the grid filter. A null, empty or whitespace filter, or no
        /// filter column, accepts every value. Otherwise the filter and the chosen port field are
        /// both run through TextNormalizer and compared with TextMatcher.Contains, so what counts
        /// as a match is up to those helpers.
        /// </summary>
        public override bool ShouldApplyValue(object value, string filter, GridContextItem filterItem, WorkbenchDiagnostic diagnostic)
        {
            if (string.IsNullOrWhiteSpace(filter) || filterItem == null)
            {
                return true;
            }

            string normalizedFilter = TextNormalizer.Normalize(filter);
            string columnName = filterItem.ColumnName;
            Port port = value as Port;
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            // Each branch compares the filter descriptor's ColumnName with a resource string and
            // tests the matching field of the port.
            if (string.Equals(columnName, StringResolver.GetString(46204)))
            {
                return TextMatcher.Contains(TextNormalizer.Normalize(port.Name), normalizedFilter);
            }

            if (string.Equals(columnName, StringResolver.GetString(45308)))
            {
                // A port without a parent is tested against a fallback resource string instead of
                // a name.
                return TextMatcher.Contains(TextNormalizer.Normalize(port.ParentObject != null ? port.ParentObject.Name : StringResolver.GetString(34942)), normalizedFilter);
            }

            // Follows the context column above, except that a parent of neither kind rejects the
            // port outright instead of producing an empty string.
            if (string.Equals(columnName, StringResolver.GetString(36602)))
            {
                FunctionalObject parent = port.ParentObject;
                IItemObject itemParent = parent as IItemObject;
                IoObject ioParent = parent as IoObject;
                if (itemParent != null)
                {
                    return TextMatcher.Contains(TextNormalizer.Normalize(itemParent.GetContextPath()), normalizedFilter);
                }
                if (ioParent != null)
                {
                    return TextMatcher.Contains(TextNormalizer.Normalize(ioParent.Context), normalizedFilter);
                }
                return false;
            }

            // The object type is turned into text by the filter descriptor's ValueToString before
            // matching, so the filter is compared with that text; the three cases follow the
            // object-type column above.
            if (string.Equals(columnName, StringResolver.GetString(36405)))
            {
                FunctionalObject parent = port.ParentObject;
                if (parent is IItemObject || parent is ItemObject)
                {
                    return TextMatcher.Contains(TextNormalizer.Normalize(filterItem.ValueToString((ObjectType)ResourceArrays.GetInt32Element(0))), normalizedFilter);
                }
                if (parent is IoObject)
                {
                    return TextMatcher.Contains(TextNormalizer.Normalize(filterItem.ValueToString((ObjectType)ResourceArrays.GetInt32Element(18))), normalizedFilter);
                }
                return TextMatcher.Contains(TextNormalizer.Normalize(filterItem.ValueToString((ObjectType)ResourceArrays.GetInt32Element(1))), normalizedFilter);
            }

            if (string.Equals(columnName, StringResolver.GetString(36713)))
            {
                // Port type also goes through ValueToString, using the port's own PortType value.
                return TextMatcher.Contains(TextNormalizer.Normalize(filterItem.ValueToString(port.PortType)), normalizedFilter);
            }

            // When there is no design or no matching net, the filter is tested against a fallback
            // resource string through ResourceMessageResolver rather than TextMatcher.
            if (string.Equals(columnName, StringResolver.GetString(35001)))
            {
                if (design != null)
                {
                    Net net = design.Nets.FindById(port.NetID);
                    if (net != null)
                    {
                        return TextMatcher.Contains(TextNormalizer.Normalize(net.Name), normalizedFilter);
                    }
                }
                return ResourceMessageResolver.Contains(StringResolver.GetString(35194), normalizedFilter);
            }

            // A filter column with no branch here never hides a port.
            return true;
        }

        /// <summary>
        /// Applies a row edit to the port. Only the column whose name matches the resource string
        /// is handled, and only a string value is accepted. The new name is written to the port,
        /// and the design is marked as needing an update when a diagnostic supplies one. Non-port
        /// values, other columns and non-string values leave everything unchanged.
        /// </summary>
        public override void FormatRow(DataGridViewRow row, object value, GridContextItem item, object newValue, WorkbenchDiagnostic diagnostic)
        {
            ProjectData design = diagnostic != null ? diagnostic.Design : null;
            Port port = value as Port;
            if (port == null)
            {
                return;
            }

            if (!string.Equals(item.ColumnName, StringResolver.GetString(35816)))
            {
                return;
            }

            if (!(newValue is string))
            {
                return;
            }

            port.Name = (string)newValue;
            if (design != null)
            {
                design.UpdateRequired = true;
            }
        }

        /// <summary>
        /// Writes a string edit into the cell for the one matching column. Whenever the cell
        /// belongs to a grid, it is then refreshed through CellBinder, even if nothing was written.
        /// </summary>
        public override void FormatCell(DataGridViewCell cell, object value, GridContextItem item, object newValue, WorkbenchDiagnostic diagnostic)
        {
            Port port = value as Port;
            if (port == null)
            {
                return;
            }

            if (string.Equals(item.ColumnName, StringResolver.GetString(34026)) && newValue is string)
            {
                cell.Value = (string)newValue;
            }

            if (cell.DataGridView != null)
            {
                CellBinder.Refresh(cell.DataGridView, cell);
            }
        }
    }
}
