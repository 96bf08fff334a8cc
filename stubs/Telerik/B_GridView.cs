// Stand-in for Telerik WinControls' RadGridView family (RadGridView, GridViewTemplate, MasterTemplate, GridViewTextBoxColumn,
// GridViewRowInfo, GridViewCellInfo, GridViewRelation, CellFormatting ...), handed on to a WinForms DataGridView.
// Child templates and relations are kept but not drawn: the DataGridView shows the master rows only.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum BestFitColumnMode { None, AllCells, DisplayedCells, HeaderCells, DisplayedDataCells, AllCellsAndHeader, SummaryRowCells, FilterCells }
    public enum ScrollState { AutoHide, AlwaysShow, AlwaysHide }
    public enum GridViewSelectionMode { FullRowSelect, CellSelect }
    public enum GridViewAutoSizeColumnsMode { None, Fill }
    public enum RadGridViewBeginEditMode { BeginEditOnKeystroke, BeginEditOnKeystrokeOrF2, BeginEditOnEnter, BeginEditOnF2, BeginEditProgrammatically }

    public class GridViewDataColumn : DataGridViewTextBoxColumn
    {
        public GridViewDataColumn() { SortMode = DataGridViewColumnSortMode.NotSortable; }
        public string FieldName { get => DataPropertyName; set => DataPropertyName = value; }
        public bool IsVisible { get => Visible; set => Visible = value; }
        public Type DataType { get => ValueType; set => ValueType = value; }
        public BestFitColumnMode BestFitColumnMode { get; set; }
        public int MinWidth { get => MinimumWidth; set => MinimumWidth = Math.Max(2, value); }
        public ContentAlignment HeaderTextAlignment
        {
            get => ContentAlignment.MiddleLeft;
            set => HeaderCell.Style.Alignment = (DataGridViewContentAlignment)(int)value;
        }
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
        public GridViewTextBoxColumn() { }
        public GridViewTextBoxColumn(string fieldName) : this(fieldName, fieldName) { }
        public GridViewTextBoxColumn(string uniqueName, string fieldName) { Name = uniqueName; FieldName = fieldName; HeaderText = fieldName; }
    }

    /// <summary>Columns of a template; those of the master template are the DataGridView's own columns.</summary>
    public class GridViewColumnCollection : Collection<GridViewDataColumn>
    {
        private readonly DataGridView owner;
        internal GridViewColumnCollection(DataGridView owner) { this.owner = owner; }

        public void AddRange(params GridViewDataColumn[] columns) { foreach (var c in columns) Add(c); }
        protected override void InsertItem(int index, GridViewDataColumn item) { base.InsertItem(index, item); owner?.Columns.Insert(index, item); }
        protected override void RemoveItem(int index) { var c = this[index]; base.RemoveItem(index); owner?.Columns.Remove(c); }
        protected override void ClearItems() { base.ClearItems(); owner?.Columns.Clear(); }
        protected override void SetItem(int index, GridViewDataColumn item) { RemoveItem(index); InsertItem(index, item); }
    }

    public class GridViewTemplate
    {
        public GridViewTemplate() : this(null) { }
        internal GridViewTemplate(DataGridView grid) { Columns = new GridViewColumnCollection(grid); }

        public GridViewColumnCollection Columns { get; }
        public virtual object DataSource { get; set; }
        public virtual void BestFitColumns(BestFitColumnMode mode) { }

        public bool AllowAddNewRow { get; set; }
        public bool AllowColumnHeaderContextMenu { get; set; }
        public bool AllowColumnResize { get; set; }
        public bool AllowColumnReorder { get; set; }
        public bool AllowDeleteRow { get; set; }
        public bool AllowDragToGroup { get; set; }
        public bool AllowCellContextMenu { get; set; }
        public bool AllowColumnChooser { get; set; }
        public bool AllowRowReorder { get; set; }
        public bool AllowRowResize { get; set; }
        public bool AllowSearchRow { get; set; }
        public bool AutoExpandGroups { get; set; }
        public bool AllowEditRow { get; set; }
        public bool EnablePaging { get; set; }
        public bool EnableFiltering { get; set; }
        public bool EnableGrouping { get; set; }
        public bool EnableSorting { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowFilteringRow { get; set; }
        public bool ShowRowHeaderColumn { get; set; }
        public bool ShowTotals { get; set; }
    }

    public class MasterGridViewTemplate : GridViewTemplate
    {
        private readonly RadGridView grid;
        internal MasterGridViewTemplate(RadGridView grid) : base(grid) { this.grid = grid; }

        public override object DataSource { get => grid.DataSource; set => grid.DataSource = value; }
        public override void BestFitColumns(BestFitColumnMode mode) => grid.BestFitColumns(mode);
    }

    public class GridViewRelation
    {
        public GridViewRelation(GridViewTemplate parent, GridViewTemplate child) { ParentTemplate = parent; ChildTemplate = child; }
        public GridViewTemplate ParentTemplate { get; set; }
        public GridViewTemplate ChildTemplate { get; set; }
        public List<string> ParentColumnNames { get; } = new List<string>();
        public List<string> ChildColumnNames { get; } = new List<string>();
    }

    public class GridViewCellStyle
    {
        public bool CustomizeFill { get; set; }
    }

    public class GridViewCellInfo
    {
        private readonly DataGridViewCell cell;
        internal GridViewCellInfo(DataGridViewCell cell) { this.cell = cell; }
        public object Value { get => cell.Value; set => cell.Value = value; }
        public GridViewRowInfo RowInfo => new GridViewRowInfo(cell.OwningRow);
        public bool IsSelected { get => cell.Selected; set => cell.Selected = value; }
        public GridViewCellStyle Style { get; } = new GridViewCellStyle();
    }

    public class GridViewRowInfo
    {
        internal readonly DataGridViewRow Row;
        internal GridViewRowInfo(DataGridViewRow row) { Row = row; }
        public IList<GridViewCellInfo> Cells
        {
            get { var cells = new List<GridViewCellInfo>(); foreach (DataGridViewCell c in Row.Cells) cells.Add(new GridViewCellInfo(c)); return cells; }
        }
        public bool IsVisible { get => Row.Visible; set => Row.Visible = value; }
        public int Index => Row.Index;
        /// <summary>The parent row of a child-template row; the DataGridView shows master rows only, so none.</summary>
        public object Parent => null;
        public object Tag { get => Row.Tag; set => Row.Tag = value; }
        public override bool Equals(object obj) => obj is GridViewRowInfo r && r.Row == Row;
        public override int GetHashCode() => Row.GetHashCode();
    }

    public class GridViewRowCollection : IEnumerable<GridViewRowInfo>
    {
        private readonly DataGridView grid;
        internal GridViewRowCollection(DataGridView grid) { this.grid = grid; }
        public int Count => grid.Rows.Count;
        public GridViewRowInfo this[int index] => new GridViewRowInfo(grid.Rows[index]);
        public GridViewRowInfo Add(params object[] values) => this[grid.Rows.Add(values)];
        public void RemoveAt(int index) => grid.Rows.RemoveAt(index);
        public void Clear() { if (grid.DataSource == null) grid.Rows.Clear(); }
        public IEnumerator<GridViewRowInfo> GetEnumerator() { foreach (DataGridViewRow r in grid.Rows) yield return new GridViewRowInfo(r); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Row and header heights of the grid's table.</summary>
    public class GridTableElement
    {
        private readonly DataGridView grid;
        internal GridTableElement(DataGridView grid) { this.grid = grid; }
        public int RowHeight
        {
            get => grid.RowTemplate.Height;
            set { grid.RowTemplate.Height = value; foreach (DataGridViewRow r in grid.Rows) r.Height = value; }
        }
        /// <summary>DataGridView headers are at least 4 pixels high; 0 hides them.</summary>
        public int TableHeaderHeight
        {
            get => grid.ColumnHeadersVisible ? grid.ColumnHeadersHeight : 0;
            set { grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing; if (value <= 0) grid.ColumnHeadersVisible = false; else grid.ColumnHeadersHeight = value; }
        }
        public bool EnableRowHeaderContextMenu { get; set; }
    }

    public class GridCellElement
    {
        private readonly DataGridViewCellStyle style;
        internal GridCellElement(DataGridViewCellStyle style, int row, int column) { this.style = style; RowIndex = row; ColumnIndex = column; }
        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public bool TextWrap { get => style.WrapMode == DataGridViewTriState.True; set => style.WrapMode = value ? DataGridViewTriState.True : DataGridViewTriState.False; }
        public bool DrawBorder { get; set; } = true;
        public Color ForeColor { get => style.ForeColor; set => style.ForeColor = value; }
        public Color BackColor { get => style.BackColor; set => style.BackColor = value; }
    }

    public class CellFormattingEventArgs : EventArgs
    {
        public CellFormattingEventArgs(GridCellElement cellElement) { CellElement = cellElement; }
        public GridCellElement CellElement { get; }
    }

    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class RadGridView : DataGridView
    {
        public RadGridView()
        {
            MasterTemplate = new MasterGridViewTemplate(this);
            TableElement = new GridTableElement(this);
            Rows = new GridViewRowCollection(this);
            AllowUserToAddRows = false;
        }

        public MasterGridViewTemplate MasterTemplate { get; }
        public List<GridViewTemplate> Templates { get; } = new List<GridViewTemplate>();
        public List<GridViewRelation> Relations { get; } = new List<GridViewRelation>();
        public GridTableElement TableElement { get; }
        public new GridViewColumnCollection Columns => MasterTemplate.Columns;
        public new GridViewRowCollection Rows { get; }
        public string ThemeName { get; set; }

        public new List<GridViewRowInfo> SelectedRows
        {
            get { var rows = new List<GridViewRowInfo>(); foreach (DataGridViewRow r in base.SelectedRows) rows.Add(new GridViewRowInfo(r)); return rows; }
        }
        public new List<GridViewCellInfo> SelectedCells
        {
            get { var cells = new List<GridViewCellInfo>(); foreach (DataGridViewCell c in base.SelectedCells) cells.Add(new GridViewCellInfo(c)); return cells; }
        }

        public bool AllowAddNewRow { get => AllowUserToAddRows; set => AllowUserToAddRows = value; }
        public bool AllowDeleteRow { get => AllowUserToDeleteRows; set => AllowUserToDeleteRows = value; }
        public bool AllowColumnResize { get => AllowUserToResizeColumns; set => AllowUserToResizeColumns = value; }
        public bool AllowRowResize { get => AllowUserToResizeRows; set => AllowUserToResizeRows = value; }
        public bool AllowColumnReorder { get => AllowUserToOrderColumns; set => AllowUserToOrderColumns = value; }
        public bool AllowEditRow { get => !ReadOnly; set => ReadOnly = !value; }
        public bool ShowRowHeaderColumn { get => RowHeadersVisible; set => RowHeadersVisible = value; }
        public bool ShowColumnHeaders { get => ColumnHeadersVisible; set => ColumnHeadersVisible = value; }
        public bool EnableSorting
        {
            get => MasterTemplate.EnableSorting;
            set
            {
                MasterTemplate.EnableSorting = value;
                foreach (DataGridViewColumn c in base.Columns) c.SortMode = value ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            }
        }
        public bool EnableAlternatingRowColor
        {
            get => !AlternatingRowsDefaultCellStyle.BackColor.IsEmpty;
            set => AlternatingRowsDefaultCellStyle.BackColor = value ? Color.WhiteSmoke : Color.Empty;
        }
        public new GridViewSelectionMode SelectionMode
        {
            get => base.SelectionMode == DataGridViewSelectionMode.CellSelect ? GridViewSelectionMode.CellSelect : GridViewSelectionMode.FullRowSelect;
            set => base.SelectionMode = value == GridViewSelectionMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
        }
        public new GridViewAutoSizeColumnsMode AutoSizeColumnsMode
        {
            get => base.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill ? GridViewAutoSizeColumnsMode.Fill : GridViewAutoSizeColumnsMode.None;
            set => base.AutoSizeColumnsMode = value == GridViewAutoSizeColumnsMode.Fill ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }
        public RadGridViewBeginEditMode BeginEditMode
        {
            get => EditMode == DataGridViewEditMode.EditProgrammatically ? RadGridViewBeginEditMode.BeginEditProgrammatically : RadGridViewBeginEditMode.BeginEditOnKeystrokeOrF2;
            set => EditMode = value == RadGridViewBeginEditMode.BeginEditProgrammatically ? DataGridViewEditMode.EditProgrammatically : DataGridViewEditMode.EditOnKeystrokeOrF2;
        }
        public ScrollState VerticalScrollState { get => GetScroll(ScrollBars.Vertical); set => SetScroll(ScrollBars.Vertical, value); }
        public ScrollState HorizontalScrollState { get => GetScroll(ScrollBars.Horizontal); set => SetScroll(ScrollBars.Horizontal, value); }
        private ScrollState GetScroll(ScrollBars bar) => (ScrollBars & bar) == 0 ? ScrollState.AlwaysHide : ScrollState.AutoHide;
        private void SetScroll(ScrollBars bar, ScrollState state) => ScrollBars = state == ScrollState.AlwaysHide ? ScrollBars & ~bar : ScrollBars | bar;

        public bool AllowColumnChooser { get; set; }
        public bool AllowColumnHeaderContextMenu { get; set; }
        public bool AllowCellContextMenu { get; set; }
        public bool AllowDragToGroup { get; set; }
        public bool AllowRowReorder { get; set; }
        public bool AllowSearchRow { get; set; }
        public bool AutoExpandGroups { get; set; }
        public bool EnableCustomFiltering { get; set; }
        public bool EnableFiltering { get; set; }
        public bool EnablePaging { get; set; }
        public bool EnableGrouping { get; set; }
        public bool EnableHotTracking { get; set; }
        public bool ShowFilteringRow { get; set; }
        public bool ShowHeaderCellButtons { get; set; }
        public bool ShowGroupPanel { get; set; }

        public void BestFitColumns() => BestFitColumns(BestFitColumnMode.AllCells);
        public void BestFitColumns(BestFitColumnMode mode)
        {
            AutoResizeColumns(mode == BestFitColumnMode.DisplayedCells || mode == BestFitColumnMode.DisplayedDataCells
                ? DataGridViewAutoSizeColumnsMode.DisplayedCells
                : mode == BestFitColumnMode.AllCells ? DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader : DataGridViewAutoSizeColumnsMode.AllCells);
        }

        public new event CellFormattingEventHandler CellFormatting;
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            CellFormatting?.Invoke(this, new CellFormattingEventArgs(new GridCellElement(e.CellStyle, e.RowIndex, e.ColumnIndex)));
        }
    }
}
