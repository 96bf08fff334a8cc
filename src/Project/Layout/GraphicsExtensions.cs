using System.Drawing;

namespace EVRALIX.Common
{
    /// <summary>Background colours of a design layout for the white and deep-black visual styles.</summary>
    internal static class GraphicsExtensions
    {
        public static Color LayoutWhiteBackgroundColour(VisualStyle style) => Color.White;

        public static Color LayoutDeepBlackBackgroundColour(VisualStyle style) => Color.Black;
    }
}
