using System.Drawing;
using System.Text.RegularExpressions;

namespace EVRALIX.Project.Layout
{
    /// <summary>File extensions the image layout reads (without the dot).</summary>
    internal static class EVRALIXExtensions
    {
        public const string BIT = "bit";
    }

    internal static class StringHandler
    {
        public static string StripWhitespace(string text) => Regex.Replace(text, @"\s+", string.Empty);
    }
}

namespace EVRALIX.Common
{
    internal static class RectangleExt
    {
        public static Point GetTopLeftAsPoint(Rectangle rect) => rect.Location;

        public static Size GetSize(Rectangle rect) => rect.Size;
    }
}
