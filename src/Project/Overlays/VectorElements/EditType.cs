using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Overlays.VectorElements
{
    /// <summary>
    /// Which handle or action a vector element edit uses. Values 1–8 are resize handles; 9–12 act
    /// on points or the whole element.
    /// </summary>
    public enum EditType
    {
        Unspecified = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 3,
        BottomRight = 4,
        Top = 5,
        Left = 6,
        Bottom = 7,
        Right = 8,
        PointDrag = 9,
        ElementDrag = 10,
        PointAdd = 11,
        PointRemove = 12,
    }
}
