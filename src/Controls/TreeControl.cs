using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace EVRALIX.Controls
{
    public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);

    public enum LineBoxVisibility { Nowhere, Everywhere }

    public enum CheckStates { None, TwoStateCheck }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(Node node) { Node = node; }

        public Node Node { get; private set; }
    }

    /// <summary>
    /// A tree view whose nodes are Nodes, with check boxes, check events and the checked nodes.
    /// </summary>
    public class TreeControl : TreeView
    {
        private CheckStates checkStates;

        public new NodeCollection Nodes { get { return new NodeCollection(base.Nodes, this); } }

        public LineBoxVisibility BoxVisibility
        {
            get { return ShowPlusMinus ? LineBoxVisibility.Everywhere : LineBoxVisibility.Nowhere; }
            set { ShowPlusMinus = value == LineBoxVisibility.Everywhere; }
        }

        public LineBoxVisibility LineVisibility
        {
            get { return ShowLines ? LineBoxVisibility.Everywhere : LineBoxVisibility.Nowhere; }
            set { ShowLines = value == LineBoxVisibility.Everywhere; }
        }

        public CheckStates CheckStates
        {
            get { return checkStates; }
            set { checkStates = value; CheckBoxes = value == CheckStates.TwoStateCheck; }
        }

        /// <summary>
        /// Kept for the designer code; the native tree draws its own text.
        /// </summary>
        public TextRenderingHint TextRenderingHint { get; set; }

        /// <summary>
        /// The checked nodes at every depth, parents before their children.
        /// </summary>
        public List<Node> CheckedNodes
        {
            get
            {
                List<Node> result = new List<Node>();
                AddChecked(base.Nodes, result);
                return result;
            }
        }

        private static void AddChecked(TreeNodeCollection nodes, List<Node> result)
        {
            foreach (TreeNode node in nodes)
            {
                Node n = node as Node;
                if (n != null && n.Checked) result.Add(n);
                AddChecked(node.Nodes, result);
            }
        }

        public new event NodeEventHandler AfterCheck;

        public event EventHandler AfterSelectionChanged;

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (AfterCheck != null) AfterCheck(this, new NodeEventArgs(e.Node as Node));
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            Node node = e.Node as Node;
            if (node == null || e.CancelEdit || e.Label == null) return;
            e.CancelEdit = true;
            node.Text = e.Label;
            node.OnTextChanged();
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (AfterSelectionChanged != null) AfterSelectionChanged(this, EventArgs.Empty);
        }

        public static string GetText(Node node) { return node.Text; }

        public static object GetTag(Node node) { return node.Tag; }

        public static bool IsChecked(Node node) { return node.Checked; }
    }

    public class Node : TreeNode
    {
        public Node() { }

        public Node(string text) : base(text) { }

        public new Node Parent { get { return base.Parent as Node; } }

        public new NodeCollection Nodes { get { return new NodeCollection(base.Nodes, TreeView as TreeControl, this); } }

        internal bool SortedChildren { get; set; }

        /// <summary>The native tree keeps its own child count; the node only redraws to show it.</summary>
        public void KeepCount() { if (TreeView != null) TreeView.Invalidate(Bounds); }

        public string Content { get { return Text; } set { Text = value; } }

        public bool IsChecked { get { return Checked; } set { Checked = value; } }

        /// <summary>
        /// Kept for the designer code; nodes are not saved.
        /// </summary>
        public bool AutoSave { get; set; }

        public string ToolTip { get { return ToolTipText; } set { ToolTipText = value; } }

        /// <summary>The image shown while the node is expanded; -1 keeps the normal image.</summary>
        public int ExpandedImageIndex { get; set; } = -1;

        private Image image;

        /// <summary>The node's own picture; it is put in the tree's image list when the node is in a tree.</summary>
        public Image Image
        {
            get { return image; }
            set { image = value; ApplyImage(this); }
        }

        /// <summary>Raised when the user renames the node in the tree.</summary>
        public event EventHandler TextChanged;

        internal void OnTextChanged() { if (TextChanged != null) TextChanged(this, EventArgs.Empty); }

        /// <summary>Gives a node (and its children) the tree image-list entries of their pictures.</summary>
        internal static void ApplyImage(TreeNode node)
        {
            Node n = node as Node;
            TreeView tree = node.TreeView;
            if (n != null && n.image != null && tree != null)
            {
                if (tree.ImageList == null) tree.ImageList = new ImageList();
                tree.ImageList.Images.Add(n.image);
                node.ImageIndex = node.SelectedImageIndex = tree.ImageList.Images.Count - 1;
            }
            foreach (TreeNode child in node.Nodes) ApplyImage(child);
        }

        public void Dispose() { Dispose(true); }

        /// <summary>Takes the node out of its tree; derived nodes let go of what they listen to.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && TreeView != null) Remove();
        }
    }

    /// <summary>
    /// A view of one level of a tree that hands out its nodes as Node.
    /// </summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly TreeNodeCollection nodes;

        private readonly Node owner;

        public NodeCollection(TreeNodeCollection nodes, TreeControl treeControl, Node owner = null)
        {
            this.nodes = nodes;
            TreeControl = treeControl;
            this.owner = owner;
        }

        /// <summary>Whether this level is kept sorted: the owner node's flag, or the tree's own for the top level.</summary>
        public bool Sorted
        {
            get { return owner != null ? owner.SortedChildren : TreeControl != null && TreeControl.Sorted; }
            set { if (owner != null) owner.SortedChildren = value; else if (TreeControl != null) TreeControl.Sorted = value; }
        }

        public TreeControl TreeControl { get; private set; }

        public int Count { get { return nodes.Count; } }

        public Node this[int index] { get { return nodes[index] as Node; } }

        public void Add(Node node) { nodes.Add(node); Node.ApplyImage(node); }

        public void Insert(int index, Node node) { nodes.Insert(index, node); Node.ApplyImage(node); }

        public void Remove(Node node) { nodes.Remove(node); }

        public void Clear() { nodes.Clear(); }

        /// <summary>
        /// Redraws the tree after a batch of changes.
        /// </summary>
        public void Update()
        {
            if (TreeControl != null) TreeControl.Invalidate();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            foreach (TreeNode node in nodes) yield return node as Node;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// A list of selected nodes.
    /// </summary>
    public class SelectedNodeCollection : CollectionBase
    {
        public Node this[int index] { get { return (Node)List[index]; } }
    }
}
