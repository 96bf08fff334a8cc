using System;

namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>Carries the node chosen in the diagram; null when the selection is cleared.</summary>
    public class NodeSelectedArgs : EventArgs
    {
        public NodeSelectedArgs(NodeLayout node) { SelectedNode = node; }

        public NodeLayout SelectedNode { get; }
    }
}
