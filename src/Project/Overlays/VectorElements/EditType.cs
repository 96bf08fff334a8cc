/*
 * Int enum of handles and drag actions for editing a vector element, values 0 to 14. The names
 * after them alias these values. It is a different type from
 * EVRALIX.Project.Instructions.EditType.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Overlays.VectorElements
{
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
        Iniatial = 13,
        Locked = 14,
        // Names the single files use for the values above.
        None = Unspecified, NONE = Unspecified, INVALID = Unspecified, Outside = Unspecified, Adjustment = Unspecified,
        /// <summary>
        /// Corner names map to 1 through 4. RehookHandle numbering runs TopLeft, TopRight,
        /// BottomRight, BottomLeft, so RehookHandle3 is 4 and RehookHandle4 is 3.
        /// </summary>
        SIZE_LEFT_UP = TopLeft, DragShapeTopLeft = TopLeft, RehookHandle1 = TopLeft,
        SIZE_RIGHT_UP = TopRight, DragShapeTopRight = TopRight, RehookHandle2 = TopRight,
        SIZE_LEFT_DOWN = BottomLeft, DragShapeBottomLeft = BottomLeft, RehookHandle4 = BottomLeft,
        SIZE_RIGHT_DOWN = BottomRight, DragShapeBottomRight = BottomRight, RehookHandle3 = BottomRight,
        /// <summary>
        /// Edge names map to 5 through 8, and Handle1 to Handle4 run Top, Left, Bottom, Right.
        /// </summary>
        SIZE_UP = Top, DragShapeTop = Top, Handle1 = Top,
        SIZE_LEFT = Left, DragShapeLeft = Left, Handle2 = Left,
        SIZE_DOWN = Bottom, DragShapeBottom = Bottom, Handle3 = Bottom,
        SIZE_RIGHT = Right, DragShapeRight = Right, Handle4 = Right,
        Point = PointDrag, POLYGON_POINT = PointDrag, Line_Point = PointDrag,
        /// <summary>
        /// Vertex and Line_XAndY alias ElementDrag (10), not PointDrag (9).
        /// </summary>
        MOVE = ElementDrag, Move = ElementDrag, DragShape = ElementDrag, MoveRectangle = ElementDrag, Object = ElementDrag,
        OVERLAY_OBJECT = ElementDrag, Vertex = ElementDrag, Line_XAndY = ElementDrag,
        POLYGON_ADD_POINT = PointAdd,
        POLYGON_SEGMENT = PointRemove,
    }
}
