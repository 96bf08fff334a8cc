/*
 * Handler signature for events that carry the selected node in NodeSelectedArgs.
 */
namespace DesignViewer.Diagnostics.Nodes
{
    public delegate void NodeSelectedHandler(object sender, NodeSelectedArgs e);
}
