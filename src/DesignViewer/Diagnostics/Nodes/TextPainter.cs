using System.Drawing;

namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>Text measurement for the node height settings.</summary>
    internal static class TextPainter
    {
        public static SizeF GetMeasurements(Graphics g, string text, Font font, int width) => g.MeasureString(text, font, width);
    }
}
