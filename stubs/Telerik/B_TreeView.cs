// Stand-in for Telerik WinControls' RadTreeView family (RadTreeView, RadTreeNode, RadTreeNodeCollection,
// SelectedTreeNodeCollection, RadTreeViewEventArgs, TreeNodeComparer), handed on to WinForms TreeView / TreeNode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadTreeNode : TreeNode
    {
        public RadTreeNode() { }
        public RadTreeNode(string text) : base(text) { }

        public new RadTreeNodeCollection Nodes => new RadTreeNodeCollection(base.Nodes);
        public new RadTreeNode Parent => base.Parent as RadTreeNode;
        public new RadTreeView TreeView => base.TreeView as RadTreeView;
        public bool Expanded { get => IsExpanded; set { if (value) Expand(); else Collapse(); } }
        public object Value { get; set; }
        /// <summary>Kept only: SVG drawing is not handed on.</summary>
        public Telerik.WinControls.RadSvgImage SvgImage { get; set; }

        private object image;
        /// <summary>A bitmap is shown through the tree's ImageList, which the tree creates when it has none; an SVG image is kept only.</summary>
        public object Image { get => image; set { image = value; ApplyImage(); } }
        internal void ApplyImage()
        {
            var tree = base.TreeView;
            if (!(this.image is Image image) || tree == null) return;
            if (tree.ImageList == null) tree.ImageList = new ImageList();
            string key = "img" + image.GetHashCode();
            if (!tree.ImageList.Images.ContainsKey(key)) tree.ImageList.Images.Add(key, image);
            ImageKey = SelectedImageKey = key;
        }
        internal static void ApplyImages(TreeNode node)
        {
            (node as RadTreeNode)?.ApplyImage();
            foreach (TreeNode child in node.Nodes) ApplyImages(child);
        }
    }

    /// <summary>The nodes of one level, as RadTreeNodes.</summary>
    public class RadTreeNodeCollection : IEnumerable<RadTreeNode>
    {
        private readonly TreeNodeCollection nodes;
        internal RadTreeNodeCollection(TreeNodeCollection nodes) { this.nodes = nodes; }

        public int Count => nodes.Count;
        public RadTreeNode this[int index] => (RadTreeNode)nodes[index];
        public void Add(RadTreeNode node) { nodes.Add(node); RadTreeNode.ApplyImages(node); }
        public RadTreeNode Add(string text) { var node = new RadTreeNode(text); Add(node); return node; }
        public void Insert(int index, RadTreeNode node) { nodes.Insert(index, node); RadTreeNode.ApplyImages(node); }
        public void Remove(RadTreeNode node) => nodes.Remove(node);
        public void RemoveAt(int index) => nodes.RemoveAt(index);
        public bool Contains(RadTreeNode node) => nodes.Contains(node);
        public int IndexOf(RadTreeNode node) => nodes.IndexOf(node);
        public void Clear() => nodes.Clear();
        public IEnumerator<RadTreeNode> GetEnumerator() { foreach (TreeNode n in nodes) yield return (RadTreeNode)n; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The selected nodes: WinForms TreeView selects one node at a time.</summary>
    public class SelectedTreeNodeCollection : List<RadTreeNode>
    {
        internal SelectedTreeNodeCollection(RadTreeNode node) { if (node != null) Add(node); }
    }

    public class RadTreeViewEventArgs : EventArgs
    {
        public RadTreeViewEventArgs(RadTreeNode node) { Node = node; }
        public RadTreeNode Node { get; }
    }

    public class TreeNodeCheckedEventArgs : RadTreeViewEventArgs
    {
        public TreeNodeCheckedEventArgs(RadTreeNode node) : base(node) { }
    }

    public delegate void TreeNodeCheckedEventHandler(object sender, TreeNodeCheckedEventArgs e);

    public enum TreeLineStyle { Solid, Dot, Dash, DashDot, DashDotDot }

    /// <summary>Sorts nodes; set as RadTreeViewElement.Sorter.</summary>
    public class TreeNodeComparer : IComparer<RadTreeNode>, IComparer
    {
        public TreeNodeComparer(RadTreeViewElement treeView) { }
        public virtual int Compare(RadTreeNode x, RadTreeNode y) => string.Compare(x?.Text, y?.Text, StringComparison.CurrentCulture);
        int IComparer.Compare(object x, object y) => Compare(x as RadTreeNode, y as RadTreeNode);
    }

    public class RadTreeViewElement
    {
        private readonly RadTreeView tree;
        internal RadTreeViewElement(RadTreeView tree) { this.tree = tree; }
        public IComparer<RadTreeNode> Sorter
        {
            get => tree.TreeViewNodeSorter as IComparer<RadTreeNode>;
            set { tree.TreeViewNodeSorter = value as IComparer; if (value != null) tree.Sort(); }
        }
    }

    public class RadTreeView : TreeView, ISupportInitialize
    {
        public delegate void RadTreeViewEventHandler(object sender, RadTreeViewEventArgs e);

        private int spacing;
        public RadTreeView() { TreeViewElement = new RadTreeViewElement(this); }

        public new RadTreeNodeCollection Nodes => new RadTreeNodeCollection(base.Nodes);
        public new RadTreeNode SelectedNode { get => base.SelectedNode as RadTreeNode; set => base.SelectedNode = value; }
        public SelectedTreeNodeCollection SelectedNodes => new SelectedTreeNodeCollection(SelectedNode);
        public RadTreeViewElement TreeViewElement { get; }
        public string ThemeName { get; set; }
        public TreeLineStyle LineStyle { get; set; }
        public SortOrder Sorting { get => Sorted ? SortOrder.Ascending : SortOrder.None; set => Sorted = value != SortOrder.None; }
        /// <summary>Extra pixels between rows, added to the item height.</summary>
        public int SpacingBetweenNodes { get => spacing; set { ItemHeight += value - spacing; spacing = value; } }

        /// <summary>The checked nodes at every level, in tree order.</summary>
        public List<RadTreeNode> CheckedNodes { get { var list = new List<RadTreeNode>(); AddChecked(base.Nodes, list); return list; } }
        private static void AddChecked(TreeNodeCollection nodes, List<RadTreeNode> list)
        {
            foreach (TreeNode n in nodes) { if (n.Checked && n is RadTreeNode r) list.Add(r); AddChecked(n.Nodes, list); }
        }

        public void BeginInit() { }
        public void EndInit() { }

        public event RadTreeViewEventHandler SelectedNodeChanged;
        public event RadTreeViewEventHandler NodeExpandedChanged;
        public event TreeNodeCheckedEventHandler NodeCheckedChanged;

        protected override void OnAfterSelect(TreeViewEventArgs e) { base.OnAfterSelect(e); SelectedNodeChanged?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode)); }
        protected override void OnAfterExpand(TreeViewEventArgs e) { base.OnAfterExpand(e); NodeExpandedChanged?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode)); }
        protected override void OnAfterCollapse(TreeViewEventArgs e) { base.OnAfterCollapse(e); NodeExpandedChanged?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode)); }
        protected override void OnAfterCheck(TreeViewEventArgs e) { base.OnAfterCheck(e); NodeCheckedChanged?.Invoke(this, new TreeNodeCheckedEventArgs(e.Node as RadTreeNode)); }
    }
}
