using System.Drawing;

namespace EVRALIX.Controls.GridView
{
    /// <summary>Colour of a drop-down entry, named by its value text.</summary>
    internal static class OvalFlowLink
    {
        public static Color FindObjectTextColor(string value) => Color.FromName(value);
    }

    /// <summary>The picture drawn under a drop-down entry's colour swatch.</summary>
    internal static class PropertiesPane
    {
        internal static class HslPicker
        {
            public static readonly Bitmap BmpPnl = new Bitmap(63, 63);
        }
    }
}
