/*
 * Byte enum of leader line end shapes, each with a StringValue text, plus helpers that convert a
 * member to that text and back.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Overlays
{
    public enum LeaderEndShape : byte
    {
        [StringValue("None")]
        None = 0,

        [StringValue("Arrow")]
        Arrow = 1,

        [StringValue("FilledCircle")]
        FilledCircle = 2,

        [StringValue("OutlineCircle")]
        OutlineCircle = 3,

        [StringValue("FilledSquare")]
        FilledSquare = 4,

        [StringValue("OutlineSquare")]
        OutlineSquare = 5,

        [StringValue("LineArrow")]
        LineArrow = 6
    }
}

namespace EVRALIX.Project.Overlays
{
    internal static class LeaderEndShapeExtensions
    {
        /// <summary>
        /// Every LeaderEndShape member has a StringValue, so each one has a text to read.
        /// </summary>
        public static string GetStringValue(this LeaderEndShape shape) => shape.GetAttributeText<StringValueAttribute>();
    }

    internal static class LeaderEndShapeClass
    {
        /// <summary>
        /// Unknown text gives None.
        /// </summary>
        public static LeaderEndShape FromStringValue(string text)
        {
            // The success flag is dropped, so the result is whatever the out argument holds.
            // Callers therefore cannot tell an unmatched text from one that names the returned
            // member.
            EnumAttributeExtensions.TryParseStringValue(text, out LeaderEndShape shape);
            return shape;
        }
    }
}
