/*
 * Declares an empty class that has no members and no behavior.
 */
namespace DesignViewer.Diagnostics.Nodes
{
    public class NodeLayoutCollectionOld
    {
    }
}
