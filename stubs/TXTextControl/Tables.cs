// Stand-in for TX Text Control (TXTextControl): the document model behind TextControl, as the callers use it:
// paragraphs and tables with per-character formatting, text fields, and TX's character positions (cells and
// fields report 1-based Start; the Selection counts from 0; every paragraph or cell ends with one position).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace TXTextControl
{
    public enum HorizontalAlignment { Left, Right, Center, Justify }
    public enum VerticalAlignment { Top, Center, Bottom }
    public enum FontUnderlineStyle { None, Single }
    public enum TableAddPosition { Before, After }

    internal struct CharFormat
    {
        public bool Bold, Italic, Strikeout, Underline;
        public string Font;
        public int Size; // twips
        public Color Color;
        public static readonly CharFormat Default = new CharFormat { Font = "Arial", Size = 200, Color = Color.Black };
    }

    /// <summary>A paragraph of the document or the content of one table cell.</summary>
    internal sealed class Para
    {
        internal readonly StringBuilder Text = new StringBuilder();
        internal readonly List<CharFormat> Formats = new List<CharFormat>();
        internal CharFormat Input = CharFormat.Default;
        internal HorizontalAlignment Alignment;

        internal void Insert(int at, string s)
        {
            var f = at > 0 ? Formats[at - 1] : Formats.Count > 0 ? Formats[0] : Input;
            Text.Insert(at, s);
            Formats.InsertRange(at, Enumerable.Repeat(f, s.Length));
        }

        internal void Set(string s)
        {
            if (Formats.Count > 0) Input = Formats[0];
            Text.Clear();
            Formats.Clear();
            Insert(0, s ?? "");
        }
    }

    public class Table
    {
        internal readonly TextControl Owner;
        internal readonly List<TableRow> RowList = new List<TableRow>();
        internal readonly List<TableColumn> ColumnList = new List<TableColumn>();

        internal Table(TextControl owner, int rows, int columns, int columnWidth)
        {
            Owner = owner;
            for (int c = 0; c < columns; c++) ColumnList.Add(new TableColumn(this) { Width = columnWidth });
            for (int r = 0; r < rows; r++) RowList.Add(new TableRow(this, columns));
        }

        public TableRowCollection Rows => new TableRowCollection(this);
        public TableColumnCollection Columns => new TableColumnCollection(this);
        public TableCellCollection Cells => new TableCellCollection(this);
        /// <summary>Tables are never nested here, so each table is its own outermost table.</summary>
        public Table OuterMostTable => this;

        /// <summary>Joins the selected cells of each row into one cell spanning their columns.</summary>
        public bool MergeCells()
        {
            int a = Owner.Sel.Start, b = a + Owner.Sel.Length;
            bool merged = false;
            foreach (var row in RowList)
            {
                var hit = row.CellList.Where(c => c.Start - 1 <= b && c.Start - 1 + c.Length >= a).ToList();
                if (hit.Count < 2) continue;
                var first = hit[0];
                first.Text = string.Join(" ", hit.Select(c => c.Text).Where(t => t.Length > 0));
                first.Span = hit.Sum(c => c.Span);
                foreach (var c in hit.Skip(1)) row.CellList.Remove(c);
                merged = true;
            }
            Owner.Changed();
            return merged;
        }

        internal int RowIndexAt(int position) =>
            RowList.FindIndex(r => r.CellList.Any(c => position >= c.Start - 1 && position <= c.Start - 1 + c.Length));
    }

    public class TableRow
    {
        internal readonly Table Table;
        internal readonly List<TableCell> CellList = new List<TableCell>();

        internal TableRow(Table table, int cells)
        {
            Table = table;
            for (int i = 0; i < cells; i++) CellList.Add(new TableCell(this));
        }

        /// <summary>Setting a property here sets it on every cell of the row.</summary>
        public TableCellFormat CellFormat => new TableCellFormat(CellList.Select(c => c.CellFormat).ToList());

        public void Select()
        {
            var first = CellList[0];
            var last = CellList[CellList.Count - 1];
            Table.Owner.Sel.Length = 0;
            Table.Owner.Sel.Start = first.Start - 1;
            Table.Owner.Sel.Length = last.Start - 1 + last.Length - (first.Start - 1);
        }
    }

    public class TableCell
    {
        internal readonly TableRow Row;
        internal readonly Para Content = new Para();
        internal int Span = 1;

        internal TableCell(TableRow row)
        {
            Row = row;
        }

        public TableCellFormat CellFormat { get; internal set; } = new TableCellFormat(null);

        public string Text
        {
            get => Content.Text.ToString();
            set { Content.Set(value); Row.Table.Owner.Changed(); }
        }

        public int Start => Row.Table.Owner.StartOf(Content) + 1;
        public int Length => Content.Text.Length;

        /// <summary>The width in twips: the cell's own width if set, else its columns' widths.</summary>
        internal int EffectiveWidth
        {
            get
            {
                if (CellFormat.Width > 0) return CellFormat.Width;
                int col = Row.CellList.TakeWhile(c => c != this).Sum(c => c.Span);
                return Row.Table.ColumnList.Skip(col).Take(Span).Sum(c => c.Width);
            }
        }
    }

    public class TableCellFormat
    {
        readonly List<TableCellFormat> cells; // set for a row's format, which passes each value on to its cells
        VerticalAlignment vertical = VerticalAlignment.Top;
        int top = 1, bottom = 1, left = 1, right = 1, leftText = 100, topText, rightText = 100, bottomText, width;
        Color back = Color.Empty;

        internal TableCellFormat(List<TableCellFormat> cells)
        {
            this.cells = cells;
        }

        internal TableCellFormat Copy() => (TableCellFormat)MemberwiseClone();

        void Each(Action<TableCellFormat> set)
        {
            if (cells != null) cells.ForEach(set);
        }

        public VerticalAlignment VerticalAlignment { get => vertical; set { vertical = value; Each(c => c.vertical = value); } }
        public int TopBorderWidth { get => top; set { top = value; Each(c => c.top = value); } }
        public int BottomBorderWidth { get => bottom; set { bottom = value; Each(c => c.bottom = value); } }
        public int LeftBorderWidth { get => left; set { left = value; Each(c => c.left = value); } }
        public int RightBorderWidth { get => right; set { right = value; Each(c => c.right = value); } }
        public int LeftTextDistance { get => leftText; set { leftText = value; Each(c => c.leftText = value); } }
        public int TopTextDistance { get => topText; set { topText = value; Each(c => c.topText = value); } }
        public int RightTextDistance { get => rightText; set { rightText = value; Each(c => c.rightText = value); } }
        public int BottomTextDistance { get => bottomText; set { bottomText = value; Each(c => c.bottomText = value); } }
        public int Width { get => width; set { width = value; Each(c => c.width = value); } }
        public Color BackColor { get => back; set { back = value; Each(c => c.back = value); } }
    }

    public class TableColumn
    {
        readonly Table table;

        internal TableColumn(Table table)
        {
            this.table = table;
        }

        /// <summary>Width in twips.</summary>
        public int Width { get; set; }
        /// <summary>Left edge in twips from the table's left edge.</summary>
        public int Position => table.ColumnList.TakeWhile(c => c != this).Sum(c => c.Width);
    }

    public class TableCollection : IEnumerable<Table>
    {
        readonly TextControl owner;

        internal TableCollection(TextControl owner)
        {
            this.owner = owner;
        }

        IEnumerable<Table> All => owner.Blocks.OfType<Table>();

        public bool GridLines { get; set; } = true;
        public int Count => All.Count();

        /// <summary>The table at this 0-based index in document order, or null.</summary>
        public Table GetItem(int index) => All.ElementAtOrDefault(index);

        /// <summary>Inserts a table at the input position and puts the input position in its first cell.</summary>
        public bool Add(int rows, int columns)
        {
            if (rows < 1 || columns < 1) return false;
            int width = (int)((owner.PageSize.Width - owner.PageMargins.Left - owner.PageMargins.Right) * 14.4 / columns);
            var table = new Table(owner, rows, columns, width);
            owner.InsertTable(table);
            owner.Sel.Length = 0;
            owner.Sel.Start = table.RowList[0].CellList[0].Start - 1;
            return true;
        }

        public IEnumerator<Table> GetEnumerator() => All.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TableRowCollection : IEnumerable<TableRow>
    {
        readonly Table table;

        internal TableRowCollection(Table table)
        {
            this.table = table;
        }

        public int Count => table.RowList.Count;

        /// <summary>The row at this 1-based index, or null.</summary>
        public TableRow GetItem(int row) => row >= 1 && row <= Count ? table.RowList[row - 1] : null;

        /// <summary>Removes the row holding the input position.</summary>
        public bool Remove()
        {
            int i = table.RowIndexAt(table.Owner.Sel.Start);
            if (i < 0) return false;
            if (table.RowList.Count == 1) table.Owner.Blocks.Remove(table);
            else table.RowList.RemoveAt(i);
            table.Owner.Changed();
            table.Owner.Sel.Start = table.Owner.Sel.Start;
            return true;
        }

        /// <summary>Adds rows shaped like the row holding the input position, before or after it.</summary>
        public bool Add(TableAddPosition position, int count)
        {
            int i = table.RowIndexAt(table.Owner.Sel.Start);
            if (i < 0) return false;
            var model = table.RowList[i];
            for (int n = 0; n < count; n++)
            {
                var row = new TableRow(table, model.CellList.Count);
                for (int c = 0; c < row.CellList.Count; c++)
                {
                    row.CellList[c].Span = model.CellList[c].Span;
                    row.CellList[c].CellFormat = model.CellList[c].CellFormat.Copy();
                }
                table.RowList.Insert(position == TableAddPosition.After ? i + 1 : i, row);
            }
            table.Owner.Changed();
            return true;
        }

        public IEnumerator<TableRow> GetEnumerator() => table.RowList.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TableColumnCollection
    {
        readonly Table table;

        internal TableColumnCollection(Table table)
        {
            this.table = table;
        }

        public int Count => table.ColumnList.Count;

        /// <summary>The column at this 1-based index, or null.</summary>
        public TableColumn GetItem(int column) => column >= 1 && column <= Count ? table.ColumnList[column - 1] : null;
    }

    public class TableCellCollection
    {
        readonly Table table;

        internal TableCellCollection(Table table)
        {
            this.table = table;
        }

        /// <summary>The cell at this 1-based row and cell index, or null.</summary>
        public TableCell GetItem(int row, int column)
        {
            var r = table.Rows.GetItem(row);
            return r != null && column >= 1 && column <= r.CellList.Count ? r.CellList[column - 1] : null;
        }
    }

    public class TextField
    {
        public TextField(string text)
        {
            Text = text ?? "";
        }

        public string Text { get; }
        /// <summary>1-based position of the field's first character, once added.</summary>
        public int Start { get; internal set; }
        public int Length => Text.Length;
    }

    public class TextFieldCollection
    {
        readonly TextControl owner;

        internal TextFieldCollection(TextControl owner)
        {
            this.owner = owner;
        }

        /// <summary>Inserts the field's text at the input position, which moves behind it.</summary>
        public bool Add(TextField field)
        {
            field.Start = owner.Sel.Start + 1;
            owner.InsertText(field.Text);
            return true;
        }
    }
}
