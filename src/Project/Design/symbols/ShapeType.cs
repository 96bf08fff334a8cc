using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
    /// <summary>
    /// Byte values are fixed for storage; display texts such as Rectangle differ from member names
    /// like Rect.
    /// </summary>
    public enum ShapeType : byte
    {
        [StringValue("None")] None = 0,
        [StringValue("Rectangle")] Rect = 1,
        [StringValue("Rounded Rectangle")] RRect = 2,
        [StringValue("Oval")] Oval = 3,
        [StringValue("Circle")] Circle = 4,
        [StringValue("Cross")] Cross = 5,
        [StringValue("Strike")] Strike = 6,
        [StringValue("Polygon")] Polygon = 7,
        [StringValue("Polyline")] Polyline = 8,
        [StringValue("Triangle")] Triangle = 9
    }

    static class ShapeTypeExtensions
    {
        public static string GetStringValue(this ShapeType type)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(ShapeType).GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Text;
            else
                return string.Empty;
        }
    }

    class ShapeTypeClass
    {
        /// <summary>
        /// Matches the display text, not the member name, so Rect parses only from Rectangle. An
        /// unmatched string yields Rect, the same shape DefaultVector uses, not None.
        /// </summary>
        public static ShapeType Parse(string data)
        {
            foreach (ShapeType type in Enum.GetValues(typeof(ShapeType)))
                if (type.GetStringValue() == data) return type;

            return ShapeType.Rect;
        }
    }
}
