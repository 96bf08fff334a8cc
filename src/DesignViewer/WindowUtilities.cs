using System.Windows.Forms;
using EVRALIX.Utility;

namespace DesignViewer
{
    /// <summary>Display measures for laying out a window's contents.</summary>
    internal static class WindowUtilities
    {
        /// <summary>
        /// The display's scale against 96 DPI. A screen has no paper: landscape is 0 and the paper
        /// size is the one asked for.
        /// </summary>
        public static void GetDisplayInfo(Control control, out float scaleX, out float scaleY, int paperKind, out int landscape, out int paperSize)
        {
            DpiHelper.GetScale(out scaleX, out scaleY);
            landscape = 0;
            paperSize = paperKind;
        }
    }
}
