using System.Drawing;

namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>Text measurement for the node height settings.</summary>
    internal static class TextPainter
    {
        public static SizeF GetMeasurements(Graphics g, string text, Font font, int width) => g.MeasureString(text, font, width);
    }
}

namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>Box height of one step row in the flow (20, as TestNodePaintSettings' example gives it).</summary>
    internal static class ExecutionStepNode
    {
        public const int tmaxNodeBoxHeight = 20;
    }
}
