using System.Drawing;

namespace EVRALIX.Project.Design.Suspects
{
    internal static class FontManager
    {
        public static string GetFamilyName(Font font) => (font ?? SystemFonts.DefaultFont).FontFamily.Name;
    }
}
