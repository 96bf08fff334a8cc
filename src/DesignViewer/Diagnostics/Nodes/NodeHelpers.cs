namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>Box height of one step row in the flow (20, as TestNodePaintSettings' example gives it).</summary>
    internal static class ExecutionStepNode
    {
        public const int tmaxNodeBoxHeight = 20;
    }
}
