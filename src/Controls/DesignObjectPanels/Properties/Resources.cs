using System.Drawing;

namespace EVRALIX.DesignManagement.UIControls.Properties
{
    /// <summary>The tab images of the object panel; the pictures are not in the tree, so each is a blank 16x16 placeholder.</summary>
    internal static class Resources
    {
        internal static Bitmap image_550 { get { return new Bitmap(16, 16); } }
        internal static Bitmap Settings_Attributes { get { return new Bitmap(16, 16); } }
        internal static Bitmap String_Windows_Database_16x16 { get { return new Bitmap(16, 16); } }
    }
}
