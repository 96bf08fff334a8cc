/*
 * Byte dock positions whose StringValue text equals the member name; Document is the zero default.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    public enum DockLocation : byte
    {
        [StringValue("Document")]
        Document = 0,
        [StringValue("Top")]
        Top = 1,
        [StringValue("Left")]
        Left = 2,
        [StringValue("Bottom")]
        Bottom = 3,
        [StringValue("Right")]
        Right = 4,
        /// <summary>
        /// Values 5 to 10 name positions along the left and right sides, numbered after the plain
        /// edges Top to Right (1 to 4).
        /// </summary>
        [StringValue("TopLeft")]
        TopLeft = 5,
        [StringValue("MiddleLeft")]
        MiddleLeft = 6,
        [StringValue("BottomLeft")]
        BottomLeft = 7,
        [StringValue("TopRight")]
        TopRight = 8,
        [StringValue("MiddleRight")]
        MiddleRight = 9,
        [StringValue("BottomRight")]
        BottomRight = 10,
        [StringValue("Float")]
        Float = 11
    }
}
