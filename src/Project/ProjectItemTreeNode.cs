using System;
using System.Drawing;
using EVRALIX.Controls;
using EVRALIX.Draw;

namespace EVRALIX.Project
{
    partial class ProjectItemTreeNode : Node
    {
        /// <summary>The largest picture a project item node shows; larger thumbnails are scaled to it.</summary>
        private static readonly Size thumbSize = new Size(64, 64);

        /// <summary>The tree the node is in, or null.</summary>
        private TreeControl View => TreeView as TreeControl;

        /// <summary>Thumbnails stored in other formats than PNG/JPEG (bitmaps, metafiles), read as bitmaps.</summary>
        private static class Thumbnail
        {
            public static Image Image(string path) => Images.LoadFile(path);
        }

        private static class Views
        {
            /// <summary>Makes the rows of the tree tall enough for the tallest node picture.</summary>
            public static void ResetItemHeights(TreeControl view)
            {
                int height = view.Font.Height + 3;
                foreach (Node node in AllNodes(view.Nodes))
                    if (node.Image != null) height = Math.Max(height, node.Image.Height + 2);
                view.ItemHeight = Math.Min(height, short.MaxValue);
            }

            private static System.Collections.Generic.IEnumerable<Node> AllNodes(NodeCollection nodes)
            {
                foreach (Node node in nodes)
                {
                    if (node == null) continue;
                    yield return node;
                    foreach (Node child in AllNodes(node.Nodes)) yield return child;
                }
            }
        }
    }
}
