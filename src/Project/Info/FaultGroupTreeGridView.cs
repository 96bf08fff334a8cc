/*
 * Shows a fault group's repair items in a read-only hierarchical Telerik grid, with the root
 * functions and failure modes tied to each item as child rows. Setting FaultGroup or calling
 * SetDesign triggers RebuildDataRows. It first reshapes the columns through RefreshBoundColumns,
 * and through RefreshRootFailureColumns when root failures are shown, according to the InfoDesign
 * display type. It then fills two DataTables and binds them to the master and child templates.
 * Grid columns and DataTable columns are kept in step by position and by name, and a relation on
 * the ID column places each child row under its master row, which SelectedItem walks back up.
 */
using EVRALIX.DataConverters;
using EVRALIX.Project.Design;
using EVRALIX.Project;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// The constructor turns off editing, filtering, grouping and paging; RefreshBoundColumns later
    /// turns sorting and grouping back on for the table display types.
    /// </summary>
    class FaultGroupTreeGridView: RadGridView
    {
        /// <summary>
        /// Backing field for FaultGroup; assigning a different group rebuilds all rows.
        /// </summary>
        private FaultGroup _FaultGroup;
        /// <summary>
        /// Master rows; column i matches grid column i, with the first five fixed and the rest
        /// reshaped per design.
        /// </summary>
        private DataTable boundData;
        /// <summary>
        /// Child template for root functions and failure modes, nested under master rows.
        /// </summary>
        private GridViewTemplate rootFailuresTemplate;
        /// <summary>
        /// Child rows, in the same column order as rootFailuresTemplate.
        /// </summary>
        private DataTable rootFailureData;
        /// <summary>
        /// Kept in a field so RefreshRootFailureColumns can add it back if the grid loses it.
        /// </summary>
        private GridViewRelation rootFailureRelation;

        /// <summary>
        /// Resolves the selection to its repair Item: a master row gives the Item in its hidden CID
        /// cell, a child row holding a FailureItem gives its parent row's Item, and anything else
        /// gives null.
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                GridViewRowInfo row = null;
                if (this.SelectedRows.Count > 0) row = this.SelectedRows[0];
                // A selected cell wins over a selected row, because its row is assigned second.
                if (this.SelectedCells.Count > 0) row = this.SelectedCells[0].RowInfo;
                if (row == null) return null;

                if (row.Cells[1].Value is Item) return row.Cells[1].Value as Item;
                if (row.Cells[1].Value is FailureItem)
                {
                    // Child rows hang under their master row through the ID relation, so Parent
                    // leads to the row holding the Item.
                    GridViewRowInfo parentRow = row.Parent as GridViewRowInfo;
                    if (parentRow != null) return parentRow.Cells[1].Value as Item;
                }
                return null;
            }
        }

        public FaultGroupInfoDesign InfoDesign { get; private set; }

        public ProjectData Design { get; private set; }

        public FaultGroup FaultGroup
        {
            get { return _FaultGroup; }
            set
            {
                // The same reference skips the rebuild, so reassigning the current group does not
                // refresh after its contents change; call RebuildDataRows for that.
                if (_FaultGroup == value) return;

                _FaultGroup = value;
                RebuildDataRows();
                this.Visible = true;
            }
        }

        /// <summary>
        /// Both values are assigned before the rebuild because RefreshBoundColumns and
        /// RebuildDataRows stop early when either is null.
        /// </summary>
        public void SetDesign(FaultGroupInfoDesign infoDesign, ProjectData design)
        {
            InfoDesign = infoDesign;
            Design = design;
            RebuildDataRows();
        }

        /// <summary>
        /// Builds the five fixed master columns and three fixed child columns, each mirrored by a
        /// DataTable column of the same name and type, then links the two templates by ID. Later
        /// code addresses these columns by index, so their order must not change.
        /// </summary>
        public FaultGroupTreeGridView()
        {
            this.AllowAddNewRow = false;
            this.AllowColumnResize = true;
            this.AllowColumnChooser = false;
            this.AllowColumnHeaderContextMenu = false;
            this.AllowDeleteRow = false;
            this.AllowDragToGroup = false;
            this.AutoExpandGroups = true;
            this.AllowEditRow = false;
            this.EnableSorting = false;
            this.AllowRowReorder = false;
            this.AllowSearchRow = false;
            this.AutoGenerateColumns = false;
            this.EnableAlternatingRowColor = false;
            this.EnableCustomFiltering = false;
            this.EnableFiltering = false;
            this.EnablePaging = false;
            this.EnableGrouping = false;
            this.EnableHotTracking = true;
            this.ShowFilteringRow = false;
            this.ShowHeaderCellButtons = false;
            this.ShowGroupPanel = false;
            this.ReadOnly = true;
            this.ShowRowHeaderColumn = false;
            this.Name = "repairPartTreeGridView";
            this.TableElement.RowHeight = 20;
            this.TableElement.TableHeaderHeight = 20;
            // Index 0: hidden ID that the relation matches against child rows.
            GridViewTextBoxColumn idFaultGroupInfoDesignColumn = new GridViewTextBoxColumn();
            idFaultGroupInfoDesignColumn.FieldName = GridFields.ID;
            idFaultGroupInfoDesignColumn.HeaderText = GridFields.ID;
            idFaultGroupInfoDesignColumn.Name = GridFields.ID;
            idFaultGroupInfoDesignColumn.BestFitColumnMode = BestFitColumnMode.AllCells;
            idFaultGroupInfoDesignColumn.DataType = typeof(Int32);
            idFaultGroupInfoDesignColumn.IsVisible = false;
            this.MasterTemplate.Columns.Add(idFaultGroupInfoDesignColumn);

            // Index 1: hidden column holding the Item object itself, read back by SelectedItem.
            GridViewTextBoxColumn itemInfoDesignColumn = new GridViewTextBoxColumn();
            itemInfoDesignColumn.FieldName = GridFields.CID;
            itemInfoDesignColumn.HeaderText = GridFields.CID;
            itemInfoDesignColumn.Name = GridFields.CID;
            itemInfoDesignColumn.BestFitColumnMode = BestFitColumnMode.AllCells;
            itemInfoDesignColumn.DataType = typeof(EVRALIX.Project.Design.Item);
            itemInfoDesignColumn.IsVisible = false;
            this.MasterTemplate.Columns.Add(itemInfoDesignColumn);

            // Index 2: RebuildDataRows fills it with the item's context path; its visibility
            // follows DisplayContext.
            GridViewTextBoxColumn nameFaultGroupInfoDesignColumn = new GridViewTextBoxColumn();
            nameFaultGroupInfoDesignColumn.FieldName = GridFields.Name;
            nameFaultGroupInfoDesignColumn.HeaderText = GridFields.Name;
            nameFaultGroupInfoDesignColumn.Name = GridFields.Name;
            nameFaultGroupInfoDesignColumn.DataType = typeof(String);
            nameFaultGroupInfoDesignColumn.BestFitColumnMode = BestFitColumnMode.AllCells;
            this.MasterTemplate.Columns.Add(nameFaultGroupInfoDesignColumn);

            // Index 3: holds the item name; its visibility follows DisplayName.
            GridViewTextBoxColumn propertyFaultGroupInfoDesignColumn = new GridViewTextBoxColumn();
            propertyFaultGroupInfoDesignColumn.FieldName = GridFields.Property;
            propertyFaultGroupInfoDesignColumn.HeaderText = GridFields.Property;
            propertyFaultGroupInfoDesignColumn.Name = GridFields.Property;
            propertyFaultGroupInfoDesignColumn.DataType = typeof(String);
            propertyFaultGroupInfoDesignColumn.BestFitColumnMode = BestFitColumnMode.AllCells;
            this.MasterTemplate.Columns.Add(propertyFaultGroupInfoDesignColumn);

            // Index 4: holds the item description; its visibility follows DisplayItemDescription
            // in RepairTable mode.
            GridViewTextBoxColumn valueFaultGroupInfoDesignColumn = new GridViewTextBoxColumn();
            valueFaultGroupInfoDesignColumn.FieldName = GridFields.Value;
            valueFaultGroupInfoDesignColumn.HeaderText = GridFields.Value;
            valueFaultGroupInfoDesignColumn.Name = GridFields.Value;
            valueFaultGroupInfoDesignColumn.DataType = typeof(String);
            valueFaultGroupInfoDesignColumn.BestFitColumnMode = BestFitColumnMode.AllCells;
            this.MasterTemplate.Columns.Add(valueFaultGroupInfoDesignColumn);

            // creating dataTable
            boundData = new DataTable();

            // Same names and order as the grid columns, so binding maps each field to its column.
            boundData.Columns.Add(GridFields.ID, typeof(Int32));
            boundData.Columns.Add(GridFields.CID, typeof(Item));
            boundData.Columns.Add(GridFields.Name, typeof(String));
            boundData.Columns.Add(GridFields.Property, typeof(String));
            boundData.Columns.Add(GridFields.Value, typeof(String));
            // With no design assigned yet, this only empties the table and hides the grid.
            this.RefreshBoundColumns();

            // creating the child template.
            rootFailuresTemplate = new GridViewTemplate();
            rootFailuresTemplate.AllowAddNewRow = false;
            rootFailuresTemplate.AllowColumnHeaderContextMenu = true;
            rootFailuresTemplate.AllowColumnResize = false;
            rootFailuresTemplate.AllowColumnReorder = false;
            rootFailuresTemplate.AllowDeleteRow = false;
            rootFailuresTemplate.AllowDragToGroup = false;
            rootFailuresTemplate.AllowCellContextMenu = true;
            rootFailuresTemplate.AllowColumnChooser = false;
            rootFailuresTemplate.AllowRowReorder = false;
            rootFailuresTemplate.AllowRowResize = false;
            rootFailuresTemplate.AllowSearchRow = false;
            rootFailuresTemplate.AutoExpandGroups = false;
            rootFailuresTemplate.AllowEditRow = false;
            rootFailuresTemplate.EnablePaging = false;
            rootFailuresTemplate.EnableFiltering = false;
            rootFailuresTemplate.EnableGrouping = false;
            rootFailuresTemplate.EnableSorting = false;
            rootFailuresTemplate.ShowColumnHeaders = true;
            rootFailuresTemplate.ShowFilteringRow = false;
            rootFailuresTemplate.ShowRowHeaderColumn = false;
            rootFailuresTemplate.ShowTotals = false;

            GridViewTextBoxColumn idColumn = new GridViewTextBoxColumn();
            idColumn.FieldName = GridFields.ID;
            idColumn.HeaderText = GridFields.ID;
            idColumn.Name = GridFields.ID;
            idColumn.DataType = typeof(Int32);
            idColumn.IsVisible = false;
            rootFailuresTemplate.Columns.Add(idColumn);

            // Holds the function or failure mode object of the child row.
            GridViewTextBoxColumn itemFailureItemColumn = new GridViewTextBoxColumn();
            itemFailureItemColumn.FieldName = GridFields.CID;
            itemFailureItemColumn.HeaderText = GridFields.CID;
            itemFailureItemColumn.Name = GridFields.CID;
            itemFailureItemColumn.DataType = typeof(FailureItem);
            itemFailureItemColumn.IsVisible = false;
            rootFailuresTemplate.Columns.Add(itemFailureItemColumn);

            GridViewTextBoxColumn nameLoFailureItemColumn = new GridViewTextBoxColumn();
            nameLoFailureItemColumn.FieldName = GridFields.Name;
            nameLoFailureItemColumn.HeaderText = GridFields.Name;
            nameLoFailureItemColumn.Name = GridFields.Name;
            nameLoFailureItemColumn.DataType = typeof(String);
            nameLoFailureItemColumn.BestFitColumnMode = BestFitColumnMode.AllCells;
            rootFailuresTemplate.Columns.Add(nameLoFailureItemColumn);

            // The template is registered before the relation that refers to it.
            this.Templates.Add(rootFailuresTemplate);

            // creating dataTable
            rootFailureData = new DataTable();

            rootFailureData.Columns.Add(GridFields.ID, typeof(Int32));
            rootFailureData.Columns.Add(GridFields.CID, typeof(FailureItem));
            rootFailureData.Columns.Add(GridFields.Name, typeof(String));

            // creating parent-child relations between the templates.
            rootFailureRelation = new GridViewRelation(this.MasterTemplate, rootFailuresTemplate);
            // A child row's ID is the ID of its repair root item, so a failure mode whose root
            // item has ID 7 sits under the master row with ID 7.
            rootFailureRelation.ParentColumnNames.Add(GridFields.ID);
            rootFailureRelation.ChildColumnNames.Add(GridFields.ID);

            this.Relations.Add(rootFailureRelation);
        }

        /// <summary>
        /// Resizes and renames the master columns to match InfoDesign, leaving the grid unbound and
        /// the table empty; RebuildDataRows refills and rebinds afterwards.
        /// </summary>
        public void RefreshBoundColumns()
        {
            // Nothing to reshape until the constructor has created the table.
            if (boundData == null) return;

            this.SuspendLayout();
            // Detached first so the table can be cleared and its columns reshaped while nothing is
            // bound; a DataColumn's DataType can only be changed while the table holds no rows.
            this.DataSource = null;
            boundData.Clear();
            this.Rows.Clear();

            // Without a design, only the five fixed columns remain and the grid is hidden.
            if (InfoDesign == null || Design == null)
            {
                while (this.Columns.Count > 5) this.Columns.RemoveAt(this.Columns.Count - 1);
                while (boundData.Columns.Count > 5) boundData.Columns.RemoveAt(boundData.Columns.Count - 1);
                this.Visible = false;
                this.ResumeLayout();
                return;
            }

            InfoDisplayType infoType = InfoDesign.InfoDisplayType;

            // Five fixed columns; only GroupLayout and RepairTable add more.
            int numCol = 5;

            switch (infoType)
            {
                // Keeps the five fixed columns but hides the grid.
                case InfoDisplayType.DoNotDisplay:
                    this.Visible = false;
                    break;
                // Only the fixed columns, with sorting, grouping and header buttons enabled.
                case InfoDisplayType.PropertyGrid:
                case InfoDisplayType.Table:
                    this.EnableSorting = true;
                    this.EnableGrouping = true;
                    this.ShowHeaderCellButtons = true;
                    while (this.Columns.Count > 5) this.Columns.RemoveAt(this.Columns.Count - 1);
                    while (boundData.Columns.Count > 5) boundData.Columns.RemoveAt(boundData.Columns.Count - 1);
                    this.Visible = true;
                    break;
                case InfoDisplayType.GroupLayout:
                    this.EnableSorting = false;
                    this.EnableGrouping = false;
                    this.ShowHeaderCellButtons = false;
                    // The inner ternary is always 1 here, so both flags together add one column
                    // for the item attribute; with both flags and three InfoList entries numCol is
                    // 5 + 1 + 3 = 9.
                    if (InfoDesign.DisplayRepairDetails && InfoDesign.DisplayItemDetails) numCol += InfoDesign.DisplayRepairDetails ? 1 : 0;
                    numCol += InfoDesign.InfoList.Count;
                    break;
                // Same column count as GroupLayout, but sortable and groupable.
                case InfoDisplayType.RepairTable:
                    this.EnableSorting = true;
                    this.EnableGrouping = true;
                    this.ShowHeaderCellButtons = true;
                    if (InfoDesign.DisplayRepairDetails && InfoDesign.DisplayItemDetails) numCol += InfoDesign.DisplayRepairDetails ? 1 : 0;
                    numCol += InfoDesign.InfoList.Count;
                    break;
            }

            // Grid and table are sized to the same count, so AddOrUpdateColumn finds an existing
            // column at every index it touches.
            while (this.Columns.Count > numCol)
                this.Columns.RemoveAt(this.Columns.Count - 1);
            while (this.Columns.Count < numCol)
                this.Columns.Add(new GridViewTextBoxColumn());

            while (boundData.Columns.Count > numCol)
                boundData.Columns.RemoveAt(boundData.Columns.Count - 1);
            while (boundData.Columns.Count < numCol)
                boundData.Columns.Add(new DataColumn());

            // Every extra column gets a unique placeholder name first, so the renames below cannot
            // collide with a name still held by a later column, as when two attributes swap
            // places; DataTable rejects duplicate column names.
            int index = 5;
            for (; index < numCol; index++)
            {
                GridViewDataColumn column = this.Columns[index];
                boundData.Columns[index].ColumnName = column.FieldName = "NumCol_" + index.ToString();
            }

            // The Name column carries the context path, so DisplayContext governs it.
            this.Columns[2].IsVisible = InfoDesign.DisplayContext;

            // GroupLayout leaves columns 3 and 4 at their current visibility; the other types set
            // column 3, and only RepairTable also sets column 4 and goes on to name the extra
            // columns.
            if (infoType != InfoDisplayType.GroupLayout)
            {
                this.Columns[3].IsVisible = InfoDesign.DisplayName;
                // DoNotDisplay, PropertyGrid and Table have no extra columns, so they stop here.
                if (infoType != InfoDisplayType.RepairTable)
                {
                    ResumeLayout();
                    return;
                }
                this.Columns[4].IsVisible = InfoDesign.DisplayItemDescription;
            }

            // Extras are named in the same order RebuildDataRows appends their values: item
            // attribute first, then one per InfoList entry.
            index = 5;
            if (InfoDesign.DisplayRepairDetails && InfoDesign.DisplayItemDetails)
                AddOrUpdateColumn(this.MasterTemplate, boundData, GridFields.ItemID, GridFields.ItemID, ref index);
            foreach (InfoDescription info in InfoDesign.InfoList)
                AddOrUpdateColumn(this.MasterTemplate, boundData, info.DisplayName, info.DisplayName, ref index);
            ResumeLayout();
        }

        /// <summary>
        /// Names the grid column and DataTable column at position index after fieldName, makes them
        /// read-only text, and advances index so consecutive calls fill consecutive slots. Callers
        /// size both collections beforehand, so existing columns are reused rather than appended.
        /// </summary>
        private void AddOrUpdateColumn(GridViewTemplate template, DataTable table, String fieldName, String headerText, ref Int32 index)
        {
            DataColumn column = null;
            GridViewTextBoxColumn gridColumn;
            Int32 numCol = template.Columns.Count;
            Int32 numTmpl = index;

            if (numCol >= numTmpl)
                gridColumn = template.Columns[index] as GridViewTextBoxColumn;
            else
            {
                gridColumn = new GridViewTextBoxColumn();
                template.Columns.Add(gridColumn);
            }
            // FieldName must equal the DataTable ColumnName set below for the grid to bind this
            // column.
            gridColumn.FieldName = fieldName;
            gridColumn.Name = fieldName;
            gridColumn.HeaderText = headerText;
            gridColumn.ReadOnly = true;

            if (template.Columns.Count >= index)
                column = table.Columns[index];
            else
            {
                column = new DataColumn();
                table.Columns.Add(column);
            }
            column.ColumnName = fieldName;
            // Both callers clear the table before calling, which lets the type be changed here.
            column.DataType = typeof(String);
            index++;
        }

        /// <summary>
        /// Prepares the child template the way RefreshBoundColumns prepares the master: unbound,
        /// emptied, and sized to three fixed columns plus an optional context column.
        /// </summary>
        public void RefreshRootFailureColumns()
        {
            this.SuspendLayout();
            // Puts the template and relation back if they were removed from the grid; the relation
            // test only checks for an empty collection.
            if (!this.Templates.Contains(rootFailuresTemplate))
                this.Templates.Add(rootFailuresTemplate);
            if (this.Relations.Count == 0)
            {
                this.Relations.Add(rootFailureRelation);
            }
            rootFailuresTemplate.DataSource = null;
            rootFailureData.Clear();
            this.Rows.Clear();
            // Without a design, the child keeps only its three fixed columns and the grid is
            // hidden.
            if (InfoDesign == null || Design == null)
            {
                while (rootFailuresTemplate.Columns.Count > 3) rootFailuresTemplate.Columns.RemoveAt(rootFailuresTemplate.Columns.Count - 1);
                while (rootFailureData.Columns.Count > 3) rootFailureData.Columns.RemoveAt(rootFailureData.Columns.Count - 1);
                this.Visible = false;
                this.ResumeLayout(true);
                return;
            }

            Int32 numCol = 3;
            // The fourth column needs RepairTable or GroupLayout plus both DisplayRepairDetails
            // and DisplayRootFailureDetails; RebuildDataRows checks Columns.Count > 3 to decide
            // whether to supply its value.
            if ((InfoDesign.InfoDisplayType == InfoDisplayType.RepairTable || InfoDesign.InfoDisplayType == InfoDisplayType.GroupLayout) && InfoDesign.DisplayRepairDetails && InfoDesign.DisplayRootFailureDetails) numCol += 1;

            while (rootFailuresTemplate.Columns.Count > numCol)
                rootFailuresTemplate.Columns.RemoveAt(rootFailuresTemplate.Columns.Count - 1);
            while (rootFailuresTemplate.Columns.Count < numCol)
                rootFailuresTemplate.Columns.Add(new GridViewTextBoxColumn());

            while (rootFailureData.Columns.Count > numCol)
                rootFailureData.Columns.RemoveAt(rootFailureData.Columns.Count - 1);
            while (rootFailureData.Columns.Count < numCol)
                rootFailureData.Columns.Add(new DataColumn());

            Int32 index = 3;

            // Fills slot 3 with field name FailureContext under the header Context.
            if ((InfoDesign.InfoDisplayType == InfoDisplayType.RepairTable || InfoDesign.InfoDisplayType == InfoDisplayType.GroupLayout) && InfoDesign.DisplayRepairDetails && InfoDesign.DisplayRootFailureDetails)
                AddOrUpdateColumn(rootFailuresTemplate, rootFailureData, GridFields.FailureContext, GridFields.Context, ref index);
            // Child rows can be reordered and sorted only in GroupLayout.
            Boolean isGroupLayout = InfoDesign.InfoDisplayType == InfoDisplayType.GroupLayout;
            rootFailuresTemplate.AllowRowReorder = isGroupLayout;
            rootFailuresTemplate.EnableSorting = isGroupLayout;
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Refreshes the columns, then fills boundData with one row per repair item found in the
        /// design. When DisplayRootFailures is set, it also fills rootFailureData with one row per
        /// root function or failure mode whose repair root item exists. Both tables are bound at
        /// the end.
        /// </summary>
        public void RebuildDataRows()
        {
            RefreshBoundColumns();
            // The columns are reset even when nothing can be filled, leaving an empty, unbound
            // grid.
            if (InfoDesign == null) return;
            if (FaultGroup == null || Design == null) return;

            // Reused for every row; ToArray copies it, so clearing it for the next row leaves rows
            // already added intact.
            List<Object> list = new List<Object>();
            foreach (int faultGroupItemID in FaultGroup.RepairItems)
            {
                list.Clear();
                Item item = this.Design.Items.FindByID(faultGroupItemID);
                // IDs not found in the design produce no row.
                if (item != null)
                {
                    // Values go by position: ID, Item, context path, name and description fill
                    // master columns 0 to 4.
                    list.Add(item.ID);
                    list.Add(item);
                    list.Add(item.GetContextPath());
                    list.Add(item.Name);
                    list.Add(item.Description);
                    // Extra values are added only for the two display types whose column count
                    // includes them, in the order the extra columns were named.
                    if (this.InfoDesign.InfoDisplayType == InfoDisplayType.RepairTable || this.InfoDesign.InfoDisplayType == InfoDisplayType.GroupLayout)
                    {
                        if (this.InfoDesign.DisplayRepairDetails && this.InfoDesign.DisplayItemDetails)
                        {
                            // An empty string stands in when the item lacks the attribute, so
                            // later values stay in their own columns.
                            Attr itemAttribut = item.Attributes.FindByName(this.InfoDesign.ItemAttribute);
                            if (itemAttribut != null)
                                list.Add(itemAttribut.Value.AttrValue);
                            else
                                list.Add(string.Empty);
                        }
                        foreach (InfoDescription info in this.InfoDesign.InfoList)
                        {
                            object Value = null;
                            // Only attribute sources yield a value; other source types leave null
                            // in their slot.
                            if (info.Source.SourceType == SourceType.Attribute)
                            {
                                Attr attribut = item.Attributes.FindByName(info.Source.Name);
                                if (attribut != null) Value = attribut.Value.AttrValue;
                            }
                            list.Add(Value);
                        }
                        // Extends the table when a row holds more values than columns, naming each
                        // new column Property plus its 1-based position; five columns holding
                        // seven values gain Property6 and Property7.
                        while (boundData.Columns.Count < list.Count)
                            this.boundData.Columns.Add(GridFields.Property + (this.boundData.Columns.Count + 1).ToString(), typeof(String));
                    }
                    boundData.Rows.Add(list.ToArray());
                }
            }

            if (InfoDesign.DisplayRootFailures)
            {
                // Reshapes the child columns before any child rows are added, so the column-count
                // test below reflects the current design.
                RefreshRootFailureColumns();
                foreach (int rootFunctionID in FaultGroup.RootFunction_IDs)
                {
                    EVRALIX.Project.Design.Function function = Design.Functions.FindByID(rootFunctionID);
                    if (function == null) continue;
                    IItemObject functionParent = function.ParentItemObject;

                    list.Clear();
                    // The row attaches to the repair root item of the function's parent; a
                    // function whose parent has no root item is dropped.
                    Item existingItem = Design.GetRepairRootItem(functionParent);
                    if (existingItem != null)
                    {
                        // The root item's ID, which the relation matches against master row IDs.
                        list.Add(existingItem.ID);
                        list.Add(function);
                        list.Add(function.Name);
                        // The fourth column exists only when RefreshRootFailureColumns added the
                        // context column.
                        if (rootFailuresTemplate.Columns.Count > 3)
                        {
                            Attr attribut = existingItem.Attributes.FindByName(InfoDesign.FailureAttribute);
                            if (attribut != null)
                                list.Add(attribut.Value.AttrValue);
                            else
                                list.Add(string.Empty);
                        }
                        rootFailureData.Rows.Add(list.ToArray());
                    }
                }

                // Failure modes take the same path as functions, into the same table.
                foreach (int failureModeID in FaultGroup.RootFailureMode_IDs)
                {
                    EVRALIX.Project.Design.FailureMode failure = Design.FailureModes.FindByID(failureModeID);
                    if (failure == null) continue;
                    IItemObject failureParent = failure.ParentItemObject;

                    list.Clear();
                    Item existingItem = Design.GetRepairRootItem(failureParent);
                    if (existingItem != null)
                    {
                        list.Add(existingItem.ID);
                        list.Add(failure);
                        list.Add(failure.Name);
                        if (rootFailuresTemplate.Columns.Count > 3)
                        {
                            Attr attribut = existingItem.Attributes.FindByName(InfoDesign.FailureAttribute);
                            if (attribut != null)
                                list.Add(attribut.Value.AttrValue);
                            else
                                list.Add(string.Empty);
                        }
                        rootFailureData.Rows.Add(list.ToArray());
                    }
                }
            }
            // Bound only after every row is in the table.
            this.DataSource = boundData;
            this.MasterTemplate.BestFitColumns(BestFitColumnMode.AllCells);
            if (this.InfoDesign.DisplayRootFailures)
            {
                // Rebound only when root failures were filled in this pass.
                rootFailuresTemplate.DataSource = rootFailureData;
                rootFailuresTemplate.BestFitColumns(BestFitColumnMode.AllCells);
            }
        }
    }
}
