using System.Drawing;

namespace EVRALIX.Workbench.Layout
{
    /// <summary>Pen the layout selector outlines the selected layout with.</summary>
    internal static class SelectionBorder
    {
        public static readonly Pen Default = new Pen(SystemColors.Highlight, 2f);
    }
}
