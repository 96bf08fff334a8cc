/*
 * Supplies the column definitions and grid/tree behaviour for editing view detail records. A
 * static constructor builds two shared descriptor groups: five editable columns and a three-column
 * hierarchical group. ApplyTreeSettings adds one root node per group to either tree type, and
 * ApplyNodeSettings refreshes the ViewCategory dropdown and updates SelectedColumns as nodes
 * change. ApplyGridSettings adds a filler column before ConfigureGrid. ApplyGridSelection then
 * turns each view detail that passes ShouldApplyValue into an object row and hands the rows to
 * PostFillAndSelect. FormatRow and FormatCell push edited values back into the ViewDetails object
 * and the neighbouring cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Telerik.WinControls.UI;

using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Project.Views;
using EVRALIX.Project.Design;
using EVRALIX.Collections;
using EVRALIX.Workbench;
using EVRALIX.Draw;
using EVRALIX.Project.Diagnostics;
using System.Drawing;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    internal partial class ViewDetailsViewSettings : AbstractViewSettings
    {
        #region Properties
        /// <summary>
        /// Static, so every instance shares these descriptors, including the ViewCategory
        /// ComboBoxItems that ApplyNodeSettings rewrites from the current diagnostic.
        /// </summary>
        private static GridContextItem[] _viewDetailsDetails;
        public static GridContextItem[] ViewDetailsDetails { get { return _viewDetailsDetails; } }

        /// <summary>
        /// Second descriptor group. All three items are created with the fourth constructor
        /// argument set to true and the same gray backcolor, unlike the first group.
        /// </summary>
        private static GridContextItem[] _viewDetailsViewDetails;
        public static GridContextItem[] ViewDetailsViewDetails { get { return _viewDetailsViewDetails; } }

        /// <summary>
        /// Tells the shared base class which kind of grid contents this settings object produces.
        /// </summary>
        public override GridContentsType ContentsType
        {
            get
            {
                return GridContentsType.ViewDetails;
            }
        }

        #endregion

        #region Constructors
        public ViewDetailsViewSettings() : base() { }
        #endregion

        #region CTOR
        /// <summary>
        /// Runs once, before the first use of the type, so both descriptor arrays exist before any
        /// instance method reads them.
        /// </summary>
        static ViewDetailsViewSettings()
        {
            #region Setup
            // Backcolor shared by the ViewCategory and DisplayType descriptors.
            Color readOnlyBackcolor = ColorsExtensions.ToColor(Colors.Green);

            // Built apart from the array so IsSelection can be set on it. Its value list starts
            // empty and is filled from the diagnostic's categories in ApplyNodeSettings.
            GridContextItem readOnlyColumn =
                new GridContextItem("ViewCategory", GridDataType.OblectWithValues, ContextItemType.GridColumn, false, readOnlyBackcolor);
            readOnlyColumn.IsSelection = true;

            // Gray used for every descriptor in the hierarchical group.
            Color LightYellow = Color.FromArgb(241, 241, 241);
            #endregion

            #region View Details
            // The two bool columns pair each of their two values with a ValueColor. DisplayType
            // lists its four enum values and has no value colors.
            _viewDetailsDetails = new GridContextItem[] {
                new GridContextItem("Name", GridDataType.String, ContextItemType.GridColumn, false),
                new GridContextItem("DefaultName", GridDataType.Bool, ContextItemType.GridColumn, false, ColorsExtensions.ToColor(Colors.WhiteSmoke),
                    new object[]
                    {
                        true,
                        false
                    },
                    new ValueColor[] {
                        new ValueColor(ColorsExtensions.ToColor(Colors.WhiteSmoke), true),
                        new ValueColor(ColorsExtensions.ToColor(Colors.Black), false)
                    },
                    typeof(bool)),
                readOnlyColumn,
                new GridContextItem("DisplayType", GridDataType.OblectWithValues, ContextItemType.GridColumn, false, readOnlyBackcolor,
                    new object[] 
                    {
                        ViewDisplayType.Visible,
                        ViewDisplayType.Default,
                        ViewDisplayType.Hidden,
                        ViewDisplayType.WithSuspects
                    },
                    new ValueColor[]
                    {
                    }, 
                    typeof(ViewDisplayType)),
                new GridContextItem("IncludeInFilter", GridDataType.Bool, ContextItemType.GridColumn, false, ColorsExtensions.ToColor(Colors.WhiteSmoke), 
                    new object[] 
                    {
                        true,
                        false
                    },
                    new ValueColor[] {
                        new ValueColor(ColorsExtensions.ToColor(Colors.WhiteSmoke), true),
                        new ValueColor(ColorsExtensions.ToColor(Colors.Black), false)
                    },
                    typeof(bool))
            };
            #endregion

            #region Hierarchical View Details
            // Both value lists are empty. The text for this column comes from ValueToString, which
            // ShouldApplyValue also calls when the filter column is ViewType.
            GridContextItem viewTypeColumn = new GridContextItem("ViewType", GridDataType.ObjectWithValuesAndStrings, ContextItemType.GridColumn, true, LightYellow,
                new object[]
                {
                },
                new ValueColor[]
                {
                },
                typeof(ProjectViewType));
            // Without this assignment, ShouldApplyValue would have no converter to call for
            // ViewType filtering.
            viewTypeColumn.ValueToString = ProjectViewTypeToString;

            _viewDetailsViewDetails = new GridContextItem[]
            {
                new GridContextItem("Name", GridDataType.String, ContextItemType.GridColumn, true, LightYellow),
                new GridContextItem("DefaultName", GridDataType.String, ContextItemType.GridColumn, true, LightYellow),
                viewTypeColumn
            };
            #endregion
        }
        #endregion

        /// <summary>
        /// Adds one root node per descriptor group. The node texts must match the strings
        /// ApplyNodeSettings compares against; otherwise the node falls through to the column-node
        /// branch.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection items)
        {
            Node viewDetailsDetails = new Node("ViewDetailsDetails");
            tree.Nodes.Add(viewDetailsDetails);
            ApplySelectedItemsToNode(viewDetailsDetails, _viewDetailsDetails);

            Node viewDetailsViewDetails = new Node("ViewDetailsViewDetails");
            tree.Nodes.Add(viewDetailsViewDetails);
            ApplySelectedItemsToNode(viewDetailsViewDetails, _viewDetailsViewDetails);
        }

        /// <summary>
        /// Telerik RadTreeView counterpart of the overload above. It uses the same root texts and
        /// descriptor arrays, so both overloads must change together.
        /// </summary>
        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection items)
        {
            RadTreeNode viewDetailsDetails = new RadTreeNode("ViewDetailsDetails");
            tree.Nodes.Add(viewDetailsDetails);
            ApplySelectedItemsToTreeNode(viewDetailsDetails, _viewDetailsDetails);

            RadTreeNode viewDetailsViewDetails = new RadTreeNode("ViewDetailsViewDetails");
            tree.Nodes.Add(viewDetailsViewDetails);
            ApplySelectedItemsToTreeNode(viewDetailsViewDetails, _viewDetailsViewDetails);
        }

        #region Load Tree Node Data
        /// <summary>
        /// Handles a tree node. Group roots are recognised by their text, and any other node by a
        /// GridContextItem in its Tag. A null node does nothing.
        /// </summary>
        public override void ApplyNodeSettings(RadTreeNode nodeText, WorkbenchDiagnostic diagnostic)
        {
            if (nodeText == null)
                return;

            string txt = nodeText.Text;
            #region ViewDetailsDetails
            //This sets up the dropdown list options that will appear for each column
            if (txt == "ViewDetailsDetails")
            {
                // The ViewCategory choices are cleared and refilled from diagnostic.ViewCategories
                // on each call, so repeated calls do not pile up duplicates. diagnostic must be
                // non-null here.
                foreach (GridContextItem gridItem in _viewDetailsDetails)
                {
                    if (gridItem.ColumnName == "ViewCategory")
                    {
                        gridItem.ComboBoxItems.Clear();
                        foreach (ViewCategory viewCategory in diagnostic.ViewCategories)
                        {
                            gridItem.ComboBoxItems.Add(viewCategory);
                        }
                    }
                }
                // Returns early so a group root never reaches the SelectedColumns update below.
                AddRemoveChildren(nodeText, _viewDetailsDetails);
                return;
            }
            if (txt == "ViewDetailsViewDetails")
            {
                AddRemoveChildren(nodeText, _viewDetailsViewDetails);
                return;
            }
            #endregion

            #region Selected Detail Columns Updates
            // Only column nodes carry a GridContextItem in Tag. Nodes with any other Tag are
            // ignored.
            GridContextItem item = nodeText.Tag as GridContextItem;
            if (item != null)
            {
                // The node's current Checked state decides the change: true removes the descriptor
                // from SelectedColumns, and false adds it.
                if (nodeText.Checked)
                    SelectedColumns.Remove(item);
                else
                    SelectedColumns.Add(item);
            }
            #endregion
        }
        /// <summary>
        /// Same steps as the RadTreeNode overload, for the Node tree type. Keep the two bodies in
        /// step.
        /// </summary>
        public override void ApplyNodeSettings(Node nodeText, WorkbenchDiagnostic diagnostic)
        {
            if (nodeText == null)
                return;

            string txt = nodeText.Text;
            #region ViewDetailsDetails
            //This sets up the dropdown list options that will appear for each column
            if (txt == "ViewDetailsDetails")
            {
                foreach (GridContextItem gridItem in _viewDetailsDetails)
                {
                    if (gridItem.ColumnName == "ViewCategory")
                    {
                        gridItem.ComboBoxItems.Clear();
                        foreach (ViewCategory viewCategory in diagnostic.ViewCategories)
                        {
                            gridItem.ComboBoxItems.Add(viewCategory);
                        }
                    }
                }
                AddRemoveChildren(nodeText, _viewDetailsDetails);
                return;
            }
            if (txt == "ViewDetailsViewDetails")
            {
                AddRemoveChildren(nodeText, _viewDetailsViewDetails);
                return;
            }
            #endregion

            #region Selected Detail Columns Updates
            GridContextItem item = nodeText.Tag as GridContextItem;
            if (item != null)
            {
                if (nodeText.Checked)
                    SelectedColumns.Remove(item);
                else
                    SelectedColumns.Add(item);
            }
            #endregion
        }
        #endregion

        #region PreFill
        /// <summary>
        /// ApplyGridSelection reads selected-column headers from grid column 1 onward, so this
        /// blank filler column is expected at index 0. Its descriptor has an empty column name, so
        /// the switches in the edit methods ignore it.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
            #region Setup
            DataGridViewTextBoxColumn filler = new DataGridViewTextBoxColumn();
            #endregion

            #region Filler Column
            filler.HeaderText = "";
            filler.Visible = true;
            filler.Tag = new GridContextItem("", GridDataType.String, ContextItemType.GridColumn, false, ColorsExtensions.ToColor(Colors.Green));
            #endregion

            grid.Columns.Add(filler);

            ConfigureGrid(grid);
        }
        #endregion

        #region Populate Grid
        /// <summary>
        /// Builds one object[] per accepted view detail. Slot 0 holds the ViewDetails itself, slot
        /// 1 its Name, and each later slot a value chosen by the grid header text. Example: for
        /// grid columns filler, DefaultName, DisplayType with two selected columns, the row is [vd,
        /// vd.Name, vd.DefaultName, vd.DisplayType].
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 objects, WorkbenchDiagnostic diagnostic, string titleColumn)
        {
            #region Setup
            SelectedViewDetailsCollection viewDetails;
            int viewDetailsCount;
            List<object[]> viewDetailsStrings;
            int columnsStart, columnsEnd;
            int columnsSelected;
            int j;
            GridContextItem titleColumnItem;
            #endregion
            #region Determine Startup
            // PreFill supplies the selected-column count and the descriptor for the filter column.
            // Both are passed on to ShouldApplyValue and PostFillAndSelect.
            PreFill(grid, out columnsSelected, out titleColumnItem);

            viewDetails = objects.ViewDetails;
            viewDetailsCount = viewDetails.Count;

            // An empty collection returns after PreFill, so the grid is prepared but gets no rows.
            if (viewDetailsCount <= 0)
                return;

            // j fixes the number of header positions read per row. It is also the size of the
            // value part of each row array.
            j = SelectedColumns.Count;
            #endregion
            #region Create and Fill List<objects> Strings
            #region Create List of String Arrays
            viewDetailsStrings = new List<object[]>(viewDetailsCount);
            #endregion
            #region Iterate through Each View Detail
            // columnsStart serves as the index into viewDetails here.
            for (columnsStart = 0; columnsStart < viewDetailsCount; columnsStart++)
            {
                #region Get View Detail
                ViewDetails viewDetail = viewDetails[columnsStart];
                #endregion

                #region Where is Filter
                // Rows rejected by the filter are skipped, so the list capacity is only an upper
                // bound.
                if (!ShouldApplyValue(viewDetail, titleColumn, titleColumnItem, diagnostic))
                    continue;
                #endregion

                #region Create New Data
                // Any slot whose header matches no case below stays null. So does HierID when
                // there is no diagnostic or design.
                object[] viewDetailsString = new object[SelectedColumns.Count + 2];

                viewDetailsString[0] = viewDetail;
                viewDetailsString[1] = viewDetail.Name;
                #endregion

                #region Loop Columns
                for (columnsEnd = 0; columnsEnd < j; columnsEnd++)
                {
                    // Reads the header at columnsEnd + 1 to skip the filler column. The value goes
                    // to columnsEnd + 2 because of the two leading slots.
                    string columnHeader = grid.Columns[columnsEnd + 1].HeaderText;

					#region Switch Header
					switch (columnHeader)
                    {
						#region Default Name
						case "DefaultName":
							viewDetailsString[columnsEnd + 2] = viewDetail.DefaultName;
                            // Inside this switch, continue moves to the next column of the for
                            // loop; no code follows the switch.
                            continue;
						#endregion
						#region View Category
						case "ViewCategory":
                            {
                                // The category is found by searching the diagnostic's categories
                                // for this view detail.
                                ViewCategory category = diagnostic.ViewCategories.FindObject(viewDetail);
                                viewDetailsString[columnsEnd + 2] = category;
							}
							continue;
						#endregion
						#region Display Type
						case "DisplayType":
                            viewDetailsString[columnsEnd + 2] = viewDetail.DisplayType;
                            continue;
						#endregion
						#region IncludeInFilter
                        case "IncludeInFilter":
							viewDetailsString[columnsEnd + 2] = viewDetail.IncludeInFilter;
							continue;
						#endregion
						#region 'H' - HierID
						case "HierID":
                            {
                                // Leaves the slot null when there is no diagnostic or no design to
                                // look the hierarchy up in.
                                if (diagnostic == null)
                                    continue;
                                if (diagnostic.Design == null)
                                    continue;
                                HierData hier = diagnostic.Design.FindHierData(viewDetail.HierID);
                                viewDetailsString[columnsEnd + 2] = hier;
                            }
                            continue;
                        #endregion
						#region 'P' - Page
						case "Page":
                            viewDetailsString[columnsEnd + 2] = viewDetail.Page;
                            continue;
						#endregion
						#region 'V' - View Type
						case "ViewType":
							// The view type is read from the owning View, not from the detail
							// itself.
							viewDetailsString[columnsEnd + 2] = viewDetail.View.ViewType;
							continue;
						#endregion
					}
					#endregion
                }
                viewDetailsStrings.Add(viewDetailsString);
                #endregion
            }
            #endregion

            // Hands the built rows, the filter descriptor and the selected count to the base class
            // to fill the grid. The last argument is null.
            PostFillAndSelect(grid, viewDetailsStrings, titleColumnItem, columnsSelected, null);
            #endregion
        }
        #endregion

        #region Where Accept
        /// <summary>
        /// With no filter text or no filter column, every object is accepted. Otherwise the text of
        /// the filter column must contain the filter, ignoring case. Example: filter "Main" against
        /// Name "MainView" gives "mainview".Contains("main"), which is true.
        /// </summary>
        public override bool ShouldApplyValue(object vd, string titleColumn, GridContextItem titleColumnItem, WorkbenchDiagnostic diagnostic)
        {
            //Is there an object.
            if (string.IsNullOrEmpty(titleColumn) || (titleColumnItem == null))
                return true;

            // Starts false, so an unknown column name or a failed lookup rejects the object.
            bool wasAccepted = false;
            #region Setup
            // Both sides are lower-cased with the current culture, which is what makes the match
            // case-insensitive.
            string filter = titleColumn.ToLower();
            ViewDetails viewDetail = vd as ViewDetails;
            #region Where
            switch (titleColumnItem.ColumnName)
            {
                    #region 'Name'
                case "Name":
                    {
                        wasAccepted = viewDetail.Name.ToLower().Contains(filter);
                        break;
                    }
                    #endregion
                    #region 'ViewCategory'
                // A view detail with no category, or a null diagnostic, is rejected.
                case "ViewCategory":
                    {
                        if (diagnostic != null)
                        {
                            ViewCategory category = diagnostic.ViewCategories.FindObject(viewDetail);
                            if (category != null)
                                wasAccepted = category.Name.ToLower().Contains(filter);
                        }
                        break;
                    }
                    #endregion
                    #region 'DisplayType'
                case "DisplayType":
                    {
                        // Filters on the DisplayType text produced by the filter column's
                        // ValueToString, not on the enum's own name.
                        wasAccepted = titleColumnItem.ValueToString(viewDetail.DisplayType).ToLower().Contains(filter);
                        break;
                    }
                    #endregion
                    #region 'DefaultName'
                case "DefaultName":
                    {
                        // bool.ToString gives "True" or "False", so after lower-casing a filter
                        // such as "tru" matches every detail whose DefaultName is true.
                        wasAccepted = viewDetail.DefaultName.ToString().ToLower().Contains(filter);
                        break;
                    }
                    #endregion
                    #region 'IncludeInFilter'
                case "IncludeInFilter":
                    {
                        wasAccepted = viewDetail.IncludeInFilter.ToString().ToLower().Contains(filter);
                        break;
                    }
                    #endregion
                    #region 'HierID'
                // Matches on the hierarchy's name found through the design. It is rejected when
                // the diagnostic, design or hierarchy is missing.
                case "HierID":
                    {
                        if (diagnostic != null)
                        {
                            if (diagnostic.Design != null)
                            {
                                HierData hier = diagnostic.Design.FindHierData(viewDetail.HierID);
                                if (hier != null)
                                {
                                    wasAccepted = hier.Name.ToLower().Contains(filter);
                                }
                            }
                        }
                        break;
                    }
                    #endregion
                    #region 'Page'
                case "Page":
                    {
                        // Page is compared as its ToString text.
                        wasAccepted = viewDetail.Page.ToString().ToLower().Contains(filter);
                        break;
                    }
                    #endregion
                    #region 'ViewType'
                case "ViewType":
                    {
                        // Uses the ValueToString converter on the filter column descriptor to turn
                        // the view type into text.
                        wasAccepted = titleColumnItem.ValueToString(viewDetail.View.ViewType).ToLower().Contains(filter);
                        break;
                    }
                    #endregion
            }
            #endregion
            #endregion

            return wasAccepted;
        }
        #endregion

        #region Set Value
        /// <summary>
        /// Sets the value of the underlying object when a grid cell value is changed.
        /// </summary>
        /// <param name="row">Grid row that has changed.</param>
        /// <param name="obj">The source object for the cell being changed.</param>
        /// <param name="item">The GridContextItem representing the underlying grid column.</param>
        /// <param name="value">The value to set on the source object.</param>
        public override void FormatRow(DataGridViewRow row, object obj, GridContextItem item, object value, WorkbenchDiagnostic diagnostic)
        {
            #region Setup
            // Objects that are not ViewDetails, and a null descriptor, make the method a no-op.
            // Columns not handled in the switch are ignored.
            ViewDetails wd = obj as ViewDetails;
            #endregion

            #region Null Error Checks
            if (wd == null)
                return;

            if (item == null)
                return;
            #endregion

            switch (item.ColumnName)
            {
                #region Name
                // A typed name clears DefaultName, so the detail no longer counts as using its
                // default name.
                case "Name":
                    {
                        if (value is string)
                        {
                            wd.Name = (string)value;
                            wd.DefaultName = false;
                        }
                        break;
                    }
                #endregion
                #region DefaultName
                case "DefaultName":
                    {
                        // Accepts either a bool or a string that Boolean.TryParse understands,
                        // such as "true" or "False". Any other value leaves the flag unchanged.
                        if (value is bool)
                            wd.DefaultName = (bool)value;
                        else
                            if (value is string)
                        {
                            bool boolean;
                            if (Boolean.TryParse((string)value, out boolean))
                                wd.DefaultName = boolean;
                        }

                        // When DefaultName ends up true, cell 0 of the row is refreshed with the
                        // object's current name.
                        if(wd.DefaultName)
                        row.Cells[0].Value = wd.Name;

                        break;
                    }
                #endregion
                #region IncludeInFilter
                case "IncludeInFilter":
                    {
                        // Same bool-or-parsable-string handling as DefaultName, without touching
                        // other cells.
                        if (value is bool)
                            wd.IncludeInFilter = (bool)value;
                        else
                            if (value is string)
                        {
                            bool boolean;
                            if (Boolean.TryParse((string)value, out boolean))
                                wd.IncludeInFilter = boolean;
                        }
                        break;
                    }
                #endregion
                #region ViewCategory
                case "ViewCategory":
                    {
                        if (value is ViewCategory)
                        {
                            // Moving a detail between categories goes through the diagnostic.
                            // Values of any other type are ignored.
                            diagnostic.MoveToCategory(wd, (ViewCategory)value);
                        }
                        break;
                    }
                    #endregion
            }
        }
        #endregion

        /// <summary>
        /// Updates the displayed cell after an edit. Some branches also change the ViewDetails
        /// object and other cells in the row, and the cell is repainted at the end.
        /// </summary>
        public override void FormatCell(DataGridViewCell cell, object obj, GridContextItem item, object value, WorkbenchDiagnostic diagnostic)
        {
            #region Setup
            bool boolean;
            int integer;
            ViewDetails wd = obj as ViewDetails;
            #endregion

            #region Null Checks
            if (wd == null)
                return;

            if (item == null)
                return;
            #endregion

            #region Switch Name
            switch (item.ColumnName)
            {
                #region 'Name'
                case "Name":
                    {
                        // A string value is shown in the cell and clears the object's DefaultName
                        // flag.
                        if (value is string)
                        {
                            cell.Value = (string)value;

                            wd.DefaultName = false;
                        }

                        // Finds DefaultName among SelectedColumns and sets its cell to false. The
                        // +1 offset accounts for the filler column. Example: with SelectedColumns
                        // [Name, DefaultName], i is 1 and Cells[2] is cleared.
                        for (int i = 0, j = SelectedColumns.Count; i < j; i++)
                        {
                            if (SelectedColumns[i].ColumnName == "DefaultName")
                            {
                                cell.OwningRow.Cells[i + 1].Value = false;
                                break;
                            }
                        }
                        break;
                    }
                #endregion
                #region 'DefaultName'
                case "DefaultName":
                    {
                        //Default Name.
                        if (value is bool)
                            cell.Value = (bool)value;
                        else
                            if (value is string)
                            {
                                // A bool only sets the cell, while a parsable string sets
                                // wd.DefaultName. Either way, the check below copies the name into
                                // cell 0 when the flag is true.
                                if (Boolean.TryParse((string)value, out boolean))
                                    wd.DefaultName = boolean;
                            }

                        if (wd.DefaultName)
                            cell.OwningRow.Cells[0].Value = wd.Name;


                        break;
                    }
                #endregion
                #region 'IncludeInFilter'
                case "IncludeInFilter":
                    {
                        // The cell gets the parsed or given bool. The object's IncludeInFilter is
                        // left to FormatRow.
                        if (value is bool)
                            cell.Value = (bool)value;
                        else
                            if (value is string)
                            {
                                if (Boolean.TryParse((string)value, out boolean))
                                    cell.Value = boolean;
                            }
                        break;
                    }
                #endregion
                #region 'ViewCategory'
                case "ViewCategory":
                    {
                        if (value is ViewCategory)
                            cell.Value = (ViewCategory)value;
                        else
                            if (value is string)
                        {
                            // A string is treated as a category ID. The category from GetByID is
                            // passed to MoveToCategory, and the cell text is left as it was.
                            if (Int32.TryParse((string)value, out integer))
                            {
                                ViewCategory viewCategory = diagnostic.ViewCategories.GetByID(integer);
                                diagnostic.MoveToCategory(wd, viewCategory);
                            }
                        }
                        break;
                    }
                    #endregion
            }
            #endregion

            // Repaints only when the cell is attached to a grid.
            if (cell.DataGridView != null)
                cell.DataGridView.InvalidateCell(cell);
        }
    }
}
