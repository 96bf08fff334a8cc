/*
 * Displays the info panel's object name, context, repair item, test group or diagnostic step name
 * in a small, borderless, read-only grid with two text columns. The constructor builds two columns
 * and two blank rows. FillPanel reads the panel's InfoDesign and hands off to one of three display
 * paths, which set cell values and row visibility; each path's result decides whether the context
 * column shows. SetTableSize and RowLabelHeight then size the grid and place labels beside its
 * rows, so callers should call them after FillPanel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Info
{
    partial class ObjectNameTable : RadGridView
    {
        #region member variables
        GridViewTextBoxColumn NameColumn;
        GridViewTextBoxColumn ContextColumn;
        InfoPanel infoPanel;
        #endregion member variables

        #region properties
        /// <summary>
        /// the panel that links the column values
        /// to the info fields
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InfoPanel InfoPanel
        {
            get { return infoPanel; }
            set
            {
                // Only assigns when the panel changes; no other work is done on assignment.
                if (infoPanel != value)
                    infoPanel = value;
            }
        }

        [DefaultValue(8.25f)]
        [Description("The font size used for scaling the font and title bar text.")]
        public float FontSize
        {
            get { return (float)(Font.Size); }
            // Builds a new Font from the current family and the given size, so this setter
            // replaces the whole Font.
            set { Font = new Font(Font.FontFamily, value); }
        }

        /// <summary>
        /// By WinForms designer convention, resetting FontSize in the designer calls this method,
        /// which sets 18 points.
        /// </summary>
        void ResetFontSize()
        {
            FontSize = 18;
        }

        /// <summary>Set by the designer code; nothing reads it.</summary>
        [DefaultValue(false)]
        public bool TableRowControlsWide { get; set; }

        #endregion properties

        #region constructor
        public ObjectNameTable()
        {
            // The setup keeps the grid a static display: no headers, scroll bars, sorting,
            // grouping, filtering, resizing, reordering or user editing.
            Name = "Object Name Table";

            AutoGenerateColumns = false;
            ShowRowHeaderColumn = false;
            EnableAlternatingRowColor = true;
            ShowGroupPanel = false;
            EnableGrouping = false;
            TableElement.EnableRowHeaderContextMenu = false;
            EnableSorting = false;
            ShowFilteringRow = false;
            AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            BeginEditMode = RadGridViewBeginEditMode.BeginEditProgrammatically;
            Padding = new Padding(12, 27, 27, 27);
            VerticalScrollState = ScrollState.AlwaysHide;
            HorizontalScrollState = ScrollState.AlwaysHide;
            // Columns and their two blank rows must exist before the header height and header
            // visibility are set.
            SetupColumns();
            TableElement.TableHeaderHeight = 0;
            ShowColumnHeaders = false;

            AllowColumnResize = false;
            AllowColumnReorder = false;
            AllowColumnChooser = false;
            AllowSearchRow = false;
            AllowRowResize = false;
            AllowRowReorder = false;
            
            SelectionMode = GridViewSelectionMode.CellSelect;
            AllowEditRow = false;
            AllowCellContextMenu = false;            

            CellFormatting += new CellFormattingEventHandler(ObjectNameTable_CellFormatting);
        }

        /// <summary>
        /// Runs for each cell as it is formatted, so every cell drawn has no wrapping and no
        /// border.
        /// </summary>
        void ObjectNameTable_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            e.CellElement.TextWrap = false;
            e.CellElement.DrawBorder = false;
        }

        void SetupColumns()
        {
            // Returns if columns already exist, so a second call adds neither columns nor rows.
            if (Columns.Count > 0)
                return;

            NameColumn = new GridViewTextBoxColumn();
            NameColumn.Name = "Name";
            NameColumn.HeaderText = "Name";
            NameColumn.ReadOnly = true;
            NameColumn.HeaderTextAlignment = ContentAlignment.BottomLeft;

            ContextColumn = new GridViewTextBoxColumn();
            ContextColumn.Name = "Context";
            ContextColumn.HeaderText = "Context";
            ContextColumn.ReadOnly = true;
            ContextColumn.HeaderTextAlignment = ContentAlignment.BottomLeft;

            Columns.AddRange(NameColumn, ContextColumn);
            // Two rows: row 0 holds the object name or first test line, row 1 the repair item or
            // second test line.
            Rows.Add(string.Empty, string.Empty);
            Rows.Add(string.Empty, string.Empty);
        }
        #endregion constructor

        #region methods

        #region public methods
        /// <summary>
        /// Blanks every cell but leaves the row count and row visibility as they are.
        /// </summary>
        internal void ClearPanel()
        {
            foreach (GridViewRowInfo row in Rows)
                foreach (GridViewCellInfo cell in row.Cells)
                    cell.Value = string.Empty;
        }

        internal void FillPanel()
        {
            InfoDesign infoDesign = InfoPanel.InfoDesign;
            if (Columns.Count < 2)
                return;

            bool ret = false;
            if (infoDesign != null)
            {
                // Any InfoType other than Object or Test is cast to FaultGroupInfoDesign.
                if (infoDesign.InfoType == InfoType.Object)
                    ret = DisplayObjectInfo((ObjectInfoDesign)infoDesign);
                else if (infoDesign.InfoType == InfoType.Test)
                    ret = DisplayTestInfo((TestInfoDesign)infoDesign);
                else
                    ret = DisplayFaultGroupInfo((FaultGroupInfoDesign)infoDesign);
            }

            // A null design leaves ret false, which hides the context column.
            Columns[1].IsVisible = ret;
        }

        bool DisplayFaultGroupInfo(FaultGroupInfoDesign faultGroupDesign)
        {
            bool contextInHeader = faultGroupDesign.DisplayContext;

            bool objectNameInHeader = faultGroupDesign.DisplayName;
            
            // Passes false for the repair item; the overload's result is always false, so this
            // path hides the context column.
            return DisplayFaultGroupInfo(faultGroupDesign, contextInHeader, 
                objectNameInHeader, false);
        }

        bool DisplayObjectInfo(ObjectInfoDesign objectDesign)
        {
            // Each item shows in the grid only if it is both enabled and placed in the title.
            bool contextInHeader = objectDesign.DisplayContext &&
                objectDesign.ContextLocation == DisplayLocation.Title;

            bool objectNameInHeader = objectDesign.DisplayName &&
                objectDesign.NameLocation == DisplayLocation.Title;

            bool repairItemInHeader = objectDesign.DisplayRepairItem &&
                objectDesign.RepairItemLocation == DisplayLocation.Title;

            return DisplayObjectTypeInfo(contextInHeader, objectNameInHeader, repairItemInHeader);
        }

        /// <summary>
        /// Row 0 shows the object name and its context, row 1 the repair item and its context; the
        /// return value shows the context column.
        /// </summary>
        bool DisplayObjectTypeInfo(bool contextInHeader, bool objectNameInHeader, bool repairItemInHeader)
        {
            Visible = true;
            ShowColumnHeaders = false;
            // Restores the second row in case the fault-group path trimmed the grid to one row.
            while (Rows.Count < 2)
                Rows.Add(string.Empty, string.Empty);
            Rows[0].IsVisible = objectNameInHeader;
            // Values are written even to hidden rows, so a later change of visibility shows
            // current text.
            Rows[0].Cells[0].Value = infoPanel.ObjectName;
            Rows[0].Cells[1].Value = infoPanel.ObjectContext;
            Rows[1].IsVisible = repairItemInHeader;
            Rows[1].Cells[0].Value = infoPanel.ObjectRepairItem;
            Rows[1].Cells[1].Value = infoPanel.RepairObjectContext;
            return contextInHeader;
        }

        bool DisplayFaultGroupInfo(FaultGroupInfoDesign infoDesign, bool contextInHeader,
            bool objectNameInHeader, bool repairItemInHeader)
        {
            bool displayObjectType = false;

            // Trims the grid to a single row, which shows the step name.
            while (Rows.Count > 1)
                Rows.RemoveAt(Rows.Count - 1);

            ShowColumnHeaders = false;

            if (infoDesign == null || infoPanel == null || infoPanel.InfoObject == null)
            {
                // With no design, panel or object, the name cell shows the NoObjectType resource
                // text and the context column is hidden.
                Rows[0].Cells[0].Value = Resources.NoObjectType;
                return displayObjectType;
            }

            FaultGroup faultGroup = infoPanel.InfoObject as FaultGroup;
            AbstractStep step = null;

            // A fault group with locations shows the step of its first location; otherwise the
            // object itself is used if it is an AbstractStep.
            if (faultGroup != null && faultGroup.HasLocations)
                step = faultGroup.Locations[0].DiagnosticStep;
            else
                step = infoPanel.InfoObject as AbstractStep;

            // If no step is found, row 0 keeps whatever values it already had.
            if (step == null)
                return displayObjectType;

            Rows[0].Cells[0].Value = step.Name;
            Rows[0].Cells[1].Value = string.Empty;

            return displayObjectType;
        }
        bool DisplayTestInfo(TestInfoDesign testDesign)
        {
            Visible = true;
            ShowColumnHeaders = false;

            bool objectNameInHeader = testDesign.DisplayName &&
                testDesign.NameLocation == DisplayLocation.Title;

            bool testGroupInHeader = testDesign.DisplayTestGroup &&
                testDesign.TestGroupLocation == DisplayLocation.Title;

            // rowIndex packs the visible items upward. For example, with the name hidden and the
            // test group shown, row 0 shows the test group and row 1 is hidden.
            int rowIndex = 0;

            if (objectNameInHeader)
            {
                Rows[rowIndex].IsVisible = true;
                Rows[rowIndex].Cells[0].Value = infoPanel.ObjectName;
                rowIndex += 1;                
            }
            if (testGroupInHeader)
            {
                Rows[rowIndex].IsVisible = true;

                Rows[rowIndex].Cells[0].Value = infoPanel.TestGroup;
                rowIndex += 1;
            }
            // Hides every row left over after the enabled items are placed.
            for (; rowIndex < 2; ++rowIndex)
            {
                Rows[rowIndex].IsVisible = false;
            }

            // Turns off custom fill on every cell so test rows use the grid's normal fill.
            foreach (GridViewRowInfo row in Rows)
                foreach (GridViewCellInfo cell in row.Cells)
                    cell.Style.CustomizeFill = false;

            return false;
        }
        /// <summary>
        /// sets the table height to the desired size
        /// </summary>
        internal void SetTableSize()
        {
            // Shows the grid, then sets its height to the header height, if headers show, plus one
            // RowHeight per visible row. For example, two visible rows with RowHeight 20 and
            // hidden headers give 40.
            Show();

            int desiredHeight = ShowColumnHeaders ? TableElement.TableHeaderHeight : 0;

            foreach (GridViewRowInfo row in Rows)
            {
                if (row.IsVisible == true)
                    desiredHeight += TableElement.RowHeight;
            }

            // Height is only assigned when it differs, which avoids a needless resize.
            if (Height != desiredHeight)
                Height = desiredHeight;
        }

        /// <summary>
        /// Returns the vertical offset from the grid's top that centers a label of LabelHeight on
        /// the given row. Any index other than 1 is treated as row 0.
        /// </summary>
        internal int RowLabelHeight(int index, int LabelHeight)
        {
            int temp = 0;
            if (ShowColumnHeaders)
            {
                temp = temp + TableElement.TableHeaderHeight;
            }
            if (index == 1)
            {
                // Row 1 sits below row 0 only when row 0 is visible; otherwise row 1 is drawn at
                // the top.
                if (Rows[0].IsVisible)
                {
                    temp += TableElement.RowHeight;
                }
            }
            // Integer division rounds down. For example, with RowHeight 25, LabelHeight 16, index
            // 1, row 0 visible and headers hidden, the result is 25 + 4 = 29.
            temp += (TableElement.RowHeight - LabelHeight) / 2;
            return temp;
        }

        #endregion public methods
        #endregion methods
    }
}
