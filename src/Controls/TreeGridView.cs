using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Controls
{
    /// <summary>
    /// A grid whose rows form a tree: the rows of a node's children are shown under it while it is expanded.
    /// The first TreeGridColumn draws the indent, the expand glyph and the node image.
    /// </summary>
    public class TreeGridView : StyledGrid
    {
        private readonly TreeGridNodeCollection nodes;

        public TreeGridView()
        {
            nodes = new TreeGridNodeCollection(this, null);
            AllowUserToAddRows = false;
        }

        public TreeGridNodeCollection Nodes { get { return nodes; } }

        public ImageList ImageList { get; set; }

        public ImageSize ImageSize { get; set; }

        /// <summary>Tree lines are not drawn; the indent and glyph show the levels.</summary>
        public bool ShowLines { get; set; }

        public virtual float FontSize
        {
            get { return Font.Size; }
            set { Font = new Font(Font.FontFamily, value, Font.Style); }
        }

        internal TreeGridColumn TreeColumn
        {
            get { foreach (DataGridViewColumn c in Columns) { if (c is TreeGridColumn) return (TreeGridColumn)c; } return null; }
        }

        /// <summary>Puts the node's row, and the rows of its expanded descendants, in the grid after the given row index.</summary>
        internal int ShowNode(TreeGridNode node, int index)
        {
            node.EnsureCells(this);
            Rows.Insert(index, node);
            int next = index + 1;
            if (node.IsExpanded)
            {
                foreach (TreeGridNode child in node.Nodes) next = ShowNode(child, next);
            }
            return next;
        }

        internal void HideNode(TreeGridNode node)
        {
            foreach (TreeGridNode child in node.Nodes) HideNode(child);
            if (node.DataGridView == this) Rows.Remove(node);
        }

        /// <summary>The row index that follows the node and its shown descendants.</summary>
        internal int IndexAfter(TreeGridNode node)
        {
            for (int i = node.Nodes.Count - 1; i >= 0; i--)
            {
                if (node.Nodes[i].DataGridView == this) return IndexAfter(node.Nodes[i]);
            }
            return node.Index + 1;
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            TreeGridNode node = e.RowIndex >= 0 ? Rows[e.RowIndex] as TreeGridNode : null;
            if (node != null && e.ColumnIndex >= 0 && Columns[e.ColumnIndex] is TreeGridColumn && node.Nodes.Count > 0
                && e.X < node.GlyphRight)
            {
                if (node.IsExpanded) node.Collapse(); else node.Expand();
                return;
            }
            base.OnCellMouseDown(e);
        }
    }

    public class TreeGridColumn : DataGridViewTextBoxColumn
    {
        public TreeGridColumn() { CellTemplate = new TreeGridCell(); }
    }

    /// <summary>The tree column's cell: text after the indent, the glyph and the image.</summary>
    public class TreeGridCell : DataGridViewTextBoxCell
    {
        internal const int IndentWidth = 16;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            TreeGridNode node = OwningRow as TreeGridNode;
            if (node == null)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            Image image = node.DisplayImage;
            int glyphLeft = node.Level * IndentWidth;
            int textLeft = glyphLeft + IndentWidth + (image != null ? image.Width + 2 : 0);
            Padding padding = cellStyle.Padding;
            cellStyle.Padding = new Padding(padding.Left + textLeft, padding.Top, padding.Right, padding.Bottom);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            cellStyle.Padding = padding;
            node.GlyphRight = glyphLeft + IndentWidth;
            int mid = cellBounds.Top + cellBounds.Height / 2;
            if (node.Nodes.Count > 0)
            {
                Rectangle box = new Rectangle(cellBounds.Left + glyphLeft + 4, mid - 4, 8, 8);
                graphics.DrawRectangle(Pens.Gray, box);
                graphics.DrawLine(Pens.Black, box.Left + 2, mid, box.Right - 2, mid);
                if (!node.IsExpanded) graphics.DrawLine(Pens.Black, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
            }
            if (image != null)
            {
                graphics.DrawImage(image, cellBounds.Left + glyphLeft + IndentWidth, mid - image.Height / 2, image.Width, image.Height);
            }
        }
    }

    public class TreeGridNode : DataGridViewRow
    {
        private object[] values;
        private TreeGridView grid;

        public TreeGridNode()
        {
            Nodes = new TreeGridNodeCollection(null, this);
        }

        internal TreeGridNode(object[] values) : this() { this.values = values; }

        public TreeGridNodeCollection Nodes { get; private set; }

        public TreeGridNode Parent { get; internal set; }

        public int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }

        public bool IsExpanded { get; private set; }

        public Image Image { get; set; }

        public int ImageIndex { get; set; } = -1;

        internal int GlyphRight { get; set; }

        internal TreeGridView Grid
        {
            get { return Parent != null ? Parent.Grid : grid; }
            set { grid = value; }
        }

        internal Image DisplayImage
        {
            get
            {
                ImageList list = Grid != null ? Grid.ImageList : null;
                if (Image == null && list != null && ImageIndex >= 0 && ImageIndex < list.Images.Count) return list.Images[ImageIndex];
                return Image;
            }
        }

        public void SetImage(Image image) { Image = image; }

        /// <summary>Gives the row the grid's cells and the values it was created with.</summary>
        internal void EnsureCells(TreeGridView view)
        {
            if (Cells.Count == 0) CreateCells(view);
            if (values != null)
            {
                for (int i = 0; i < values.Length && i < Cells.Count; i++) Cells[i].Value = values[i];
                values = null;
            }
        }

        /// <summary>True when the node's row is in the grid.</summary>
        internal bool IsShown { get { return Grid != null && DataGridView == Grid; } }

        public void Expand()
        {
            if (IsExpanded) return;
            IsExpanded = true;
            if (IsShown)
            {
                int next = Index + 1;
                foreach (TreeGridNode child in Nodes) next = Grid.ShowNode(child, next);
                Grid.InvalidateRow(Index);
            }
        }

        public void Collapse()
        {
            if (!IsExpanded) return;
            IsExpanded = false;
            if (IsShown)
            {
                foreach (TreeGridNode child in Nodes) Grid.HideNode(child);
                Grid.InvalidateRow(Index);
            }
        }
    }

    public class TreeGridNodeCollection : IEnumerable<TreeGridNode>
    {
        private readonly List<TreeGridNode> list = new List<TreeGridNode>();
        private readonly TreeGridView grid;
        private readonly TreeGridNode owner;

        internal TreeGridNodeCollection(TreeGridView grid, TreeGridNode owner)
        {
            this.grid = grid;
            this.owner = owner;
        }

        public int Count { get { return list.Count; } }

        public TreeGridNode this[int index] { get { return list[index]; } }

        public TreeGridNode Add(params object[] values)
        {
            return Add(new TreeGridNode(values));
        }

        /// <summary>Adds a node at the end; a node already here stays where it is.</summary>
        public TreeGridNode Add(TreeGridNode node)
        {
            if (list.Contains(node)) return node;
            node.Parent = owner;
            node.Grid = grid;
            list.Add(node);
            TreeGridView view = owner != null ? owner.Grid : grid;
            if (view == null) return node;
            if (owner == null) view.ShowNode(node, view.Rows.Count);
            else if (owner.IsShown && owner.IsExpanded) view.ShowNode(node, view.IndexAfter(owner) - (node.DataGridView == view ? 1 : 0));
            return node;
        }

        public void Clear()
        {
            TreeGridView view = owner != null ? owner.Grid : grid;
            if (owner == null && view != null) view.Rows.Clear();
            else if (view != null) foreach (TreeGridNode node in list) view.HideNode(node);
            list.Clear();
        }

        public IEnumerator<TreeGridNode> GetEnumerator() { return list.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}
