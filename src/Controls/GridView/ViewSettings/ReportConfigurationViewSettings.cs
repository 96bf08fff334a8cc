/*
 * Describes the grid columns and tree nodes for a list of report configurations, and fills,
 * filters and formats a DataGridView from them. A static table of seven column descriptors is
 * built once and used both to fill the column-picker tree and to toggle entries in the shared
 * SelectedColumns set when a node is clicked. ApplyGridSettings adds the leading columns, and
 * ApplyGridSelection then builds one object array per configuration that passes ShouldApplyValue.
 * Each array's value slots follow the order of SelectedColumns and line up with grid column names
 * starting at index 1. FormatRow and FormatCell adjust single rows and cells after filling.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Text;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Reports;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    internal class ReportConfigurationViewSettings : AbstractViewSettings
    {
        public override GridContentsType ContentsType => GridContentsType.ReportConfiguration;

        /// <summary>
        /// Shared by every instance and filled once by the static constructor; PortDetails returns
        /// this same array, so changes to an element are seen everywhere.
        /// </summary>
        private static GridContextItem[] _reportConfigurationDetails;

        public static GridContextItem[] PortDetails => _reportConfigurationDetails;

        static ReportConfigurationViewSettings()
        {
            // Computed once and reused as the button colour of the two combobox columns.
            var buttonForeColor = ColorsExtensions.ToColor(Colors.BlackSmoke);

            // Seven descriptors whose names are the column names that ApplyGridSelection and
            // ShouldApplyValue compare against, so renaming one here breaks both lookups. The two
            // boolean columns map true to green and false to orange.
            _reportConfigurationDetails = new GridContextItem[]
            {
                new GridContextItem("Id", GridDataType.STRING, ContextItemType.EDITABLE, true),
                new GridContextItem("Report Format", GridDataType.COMBOBOX, ContextItemType.EDITABLE, true, buttonForeColor,
                    new object[]
                    {
                        ReportFormat.PDF,
                        ReportFormat.MSWord,
                        ReportFormat.RTF,
                        ReportFormat.Html,
                    }, new ValueColor[]{}, typeof(ReportFormat)),
                new GridContextItem("Is Default", GridDataType.COMBOBOX, ContextItemType.EDITABLE, true, buttonForeColor),
                new GridContextItem("Save Report Document", GridDataType.BOOLEAN, ContextItemType.EDITABLE, false, ColorsExtensions.ToColor(Colors.Green), new object[] { true, false}, new ValueColor[] { new ValueColor(ColorsExtensions.ToColor(Colors.Green), true), new ValueColor(ColorsExtensions.ToColor(Colors.Orange), false) }, typeof(bool)),
                new GridContextItem("Report Document Location", GridDataType.STRING, ContextItemType.EDITABLE, true),
                new GridContextItem("Save Xml Report", GridDataType.BOOLEAN, ContextItemType.EDITABLE, false, ColorsExtensions.ToColor(Colors.Green), new object[] { true, false}, new ValueColor[] { new ValueColor(ColorsExtensions.ToColor(Colors.Green), true), new ValueColor(ColorsExtensions.ToColor(Colors.Orange), false) }, typeof(bool)),
                new GridContextItem("Xml Report Location", GridDataType.STRING, ContextItemType.EDITABLE, true),
            };
        }                       

        /// <summary>
        /// Adds one root node labelled RECEIVING and fills it with the column descriptors. Here the
        /// node joins the tree before its children are applied, whereas the RadTreeView overload
        /// below applies them first.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection selectedColumns)
        {
            var transmitter = new Node(GridContextTypeDescriptions.RECEIVING);
            tree.Nodes.Add(transmitter);
            ApplySelectedItemsToNode(transmitter, _reportConfigurationDetails);
        }

        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection selectedColumns)
        {
            var transmitter = new RadTreeNode(GridContextTypeDescriptions.RECEIVING);
            ApplySelectedItemsToTreeNode(transmitter, _reportConfigurationDetails);
            tree.Nodes.Add(transmitter);
        }

        /// <summary>
        /// The loop runs at most once, because every path ends in break. A RECEIVING node has its
        /// children rebuilt from PortDetails. A node tagged with a GridContextItem toggles that
        /// column. Any other node does nothing.
        /// </summary>
        public override void ApplyNodeSettings(Node parentNode, WorkbenchDiagnostic diagnostic)
        {
            var currNode = parentNode;
            while (currNode != null)
            {
                if(currNode.Text == GridContextTypeDescriptions.RECEIVING)
                {
                    AddRemoveChildren(parentNode, PortDetails);
                    break;
                }

                if (!(currNode.Tag is GridContextItem contextItem))
                {
                    break;
                }

                // A checked node removes its column from SelectedColumns and an unchecked one adds
                // it. The result therefore depends on the node's Checked state at the time of this
                // call.
                if(currNode.Checked)
                {
                    SelectedColumns.Remove(contextItem);
                }
                else
                {
                    SelectedColumns.Add(contextItem);
                }
                    

                break;
            }
        }

        /// <summary>
        /// Same single-pass logic as the Node overload, for Telerik tree nodes.
        /// </summary>
        public override void ApplyNodeSettings(Telerik.WinControls.UI.RadTreeNode parentNode, WorkbenchDiagnostic diagnostic)
        {
            var currNode = parentNode;
            while (currNode != null)
            {
                if (currNode.Text == GridContextTypeDescriptions.RECEIVING)
                {
                    AddRemoveChildren(parentNode, PortDetails);
                    break;
                }

                if (!(currNode.Tag is GridContextItem contextItem))
                {
                    break;
                }
            
                if(currNode.Checked)
                {
                    SelectedColumns.Remove(contextItem);
                }
                else
                {
                    SelectedColumns.Add(contextItem);
                }


                break;
            }
        }

        /// <summary>
        /// The new column is a text column despite its variable name, and is named with the type's
        /// full name.
        /// </summary>
        public override void ApplyGridSettings(System.Windows.Forms.DataGridView viewGrid)
        {
            var checkboxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn
            {
                Name = this.GetType().ToString()
            };
            // The index column is added first so that inserting at position 1 places the type-name
            // column right after it.
            AddIndexColumn(viewGrid);
            viewGrid.Columns.Insert(1, checkboxColumn);
            // Registering the type-name column as a selected column gives the row arrays a slot
            // that matches grid column 1.
            AddSelectedColumns(new GridContextItem(this.GetType().ToString(), GridDataType.STRING, ContextItemType.READ_ONLY, true, ColorsExtensions.ToColor(Colors.BlackSmoke)));

            // Starts at 1, so only column 0, the index column, keeps its existing ReadOnly
            // setting.
            for (int colIndex = 1; colIndex < viewGrid.Columns.Count; colIndex++)
            {
                viewGrid.Columns[colIndex].ReadOnly = true;
            }
        }

        public override void ApplyGridSelection(System.Windows.Forms.DataGridView viewGrid, SelectedObjectCollection2 source, WorkbenchDiagnostic diagnostic, string filterText)
        {
            // PreFill supplies the initial capacity and the column descriptor used for filtering,
            // which is passed to ShouldApplyValue and PostFillAndSelect.
            PreFill(viewGrid, out int capacity, out GridContextItem contextItem);
            var cachedObjectList = source.ReportConfigurations;

            int count = cachedObjectList.Count;
            int index = 0;
            // The loop bound is taken once here, while each row array is sized from
            // SelectedColumns.Count when it is created.
            int columnCount = SelectedColumns.Count;

            var rows = new List<object[]>(count);
            while (index < count)
            {
                var obj = cachedObjectList[index];
                if (!ShouldApplyValue(obj, filterText, contextItem, diagnostic))
                {
                    index++;
                    continue;
                }

                // Row layout: slot 0 holds the configuration object, slot 1 its Name, and slots
                // from 2 onward hold one value per selected column.
                var rowObject = new object[SelectedColumns.Count + 2];
                rowObject[0] = obj;
                rowObject[1] = obj.Name;

                for (int minorIndex = 0; minorIndex < columnCount; minorIndex++)
                {
                    // Selected column i is matched against grid column i + 1. For example,
                    // minorIndex 0 reads grid column 1, the type-name column; that name matches no
                    // case below, so slot 2 stays null. Id and any unrecognised column also stay
                    // null.
                    var columnName = viewGrid.Columns[minorIndex + 1].Name;
                    if (columnName == "Report Format")
                    {
                        rowObject[minorIndex + 2] = obj.ReportFormat;
                        continue;
                    }

                    if (columnName == "Is Default")
                    {
                        rowObject[minorIndex + 2] = obj.IsDefault;
                        continue;
                    }

                    if (columnName == "Save Report Document")
                    {
                        rowObject[minorIndex + 2] = obj.SaveReportDocument;
                        continue;
                    }

                    if (columnName == "Report Document Location")
                    {
                        rowObject[minorIndex + 2] = obj.ReportDocumentLocation;
                        continue;
                    }

                    if (columnName == "Save Xml Report")
                    {
                        rowObject[minorIndex + 2] = obj.SaveXmlReport;
                        continue;
                    }

                    if (columnName == "Xml Report Location")
                    {
                        rowObject[minorIndex + 2] = obj.XmlReportLocation;
                        continue;
                    }
                }

                rows.Add(rowObject);
                index++;
            }

            // The capacity comes from PreFill, while rows only contains the objects that passed
            // the filter.
            PostFillAndSelect(viewGrid, rows, contextItem, capacity, null);
        }

        /// <summary>
        /// Returns true when there is nothing to filter by, and also when the object is not an
        /// IReportConfiguration or the column is not listed below. Otherwise it does a
        /// case-insensitive substring test of the filter against the column's value.
        /// </summary>
        public override bool ShouldApplyValue(object obj, string filterText, GridContextItem gridItem, WorkbenchDiagnostic diagnostic)
        {
            if (string.IsNullOrWhiteSpace(filterText))
            {
                return true;
            }
            if (gridItem == null)
            {
                return true;
            }

            string stringValue = filterText.ToLower();
            var columnName = gridItem.ColumnName;
            switch (columnName)
            {
                // "Ref" is matched against the configuration's Name, which ApplyGridSelection
                // places in slot 1.
                case "Ref":
                {
                    if (!(obj is IReportConfiguration group))
                    {
                        break;
                    }

                    return group.Name.ToLower().Contains(stringValue);
                }
                case "Is Default":
                {
                    if (!(obj is IReportConfiguration group))
                    {
                        break;
                    }

                    bool enable = group.IsDefault;
                    // bool.ToString gives "True" or "False", so after lower-casing, a filter of
                    // "tru" keeps rows where the value is true and "e" keeps every row.
                    return enable.ToString().ToLower().Contains(stringValue);
                }

                case "Report Format":
                {
                    if (!(obj is IReportConfiguration group))
                    {
                        break;
                    }

                    // The format is turned into text by the column's ValueToString delegate rather
                    // than by ToString, so the filter matches whatever that delegate returns.
                    return gridItem.ValueToString.Invoke(group.ReportFormat).ToLower().Contains(stringValue);
                }
                case "Save Report Document":
                {
                    if (!(obj is IReportConfiguration port))
                    {
                        break;
                    }

                    bool enable = port.SaveReportDocument;
                    return enable.ToString().ToLower().Contains(stringValue);
                }
                case "Report Document Location":
                {
                    if (!(obj is IReportConfiguration group))
                    {
                        break;
                    }

                    return group.ReportDocumentLocation.ToLower().Contains(stringValue);
                }
                case "Save Xml Report":
                {
                    if (!(obj is IReportConfiguration port))
                    {
                        break;
                    }

                    bool enable = port.SaveXmlReport;
                    return enable.ToString().ToLower().Contains(stringValue);
                }
                case "Xml Report Location":
                {
                    if (!(obj is IReportConfiguration group))
                    {
                        break;
                    }

                    return group.XmlReportLocation.ToLower().Contains(stringValue);
                }
            }

            // Reached when the column is not matched or the object is of another type; such rows
            // are kept rather than hidden.
            return true;
        }

        public override void FormatRow(System.Windows.Forms.DataGridViewRow row, object rowObject, GridContextItem item, object value,
            WorkbenchDiagnostic diagnostic)
        {
            // Acts only when the row object is a Port; for any other row type this method changes
            // nothing.
            if (!(rowObject is Port group))
            {
                return;
            }

            switch (item.ColumnName)
            {
                // A string value in the REF column is written back as the object's Name. Other
                // columns and non-string values are ignored.
                case GridContextTypeDescriptions.REF:
                    if (value is string str)
                    {
                        group.Name = str;
                    }

                    break;
            }
        }

        public override void FormatCell(System.Windows.Forms.DataGridViewCell cell, object rowObject, GridContextItem item, object value,
            WorkbenchDiagnostic diagnostic)
        {
            // As in FormatRow, only Port row objects are handled.
            if (!(rowObject is Port group))
            {
                return;
            }

            // Only a string value in the "Is Default" column is copied into the cell. Whether or
            // not that happens, the cell is still invalidated below.
            bool compare = item.ColumnName.Equals("Is Default");
            if(compare && (value is string))
            {
                cell.Value = (string)value;
            }

            // A cell that is not attached to a grid has no DataGridView to repaint it, so the
            // invalidate step is skipped.
            if (cell.DataGridView != null)
            {
                cell.DataGridView.InvalidateCell(cell);
            }
        }
    }
}
