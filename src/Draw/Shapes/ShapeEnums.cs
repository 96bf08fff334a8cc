/*
 * Declares fill, hexagon orientation, direction and shape choices as byte enums numbered from 0,
 * and tags each member with a StringValue text from EVRALIX.Enums. In every member but one, that
 * text equals the member name. FillType and ShapeType are public, and the other two stay internal.
 */
using EVRALIX.Enums;

namespace EVRALIX.Draw.Shapes
{
    public enum FillType : byte
    {
        [StringValue("Solid")]
        Solid = 0,
        [StringValue("HorzontalGradient")]
        HorzontalGradient = 1,
        [StringValue("VerticalGradient")]
        VerticalGradient = 2,
        [StringValue("ForwardDiagonalGradient")]
        ForwardDiagonalGradient = 3,
        [StringValue("BackwardDiagonalGradient")]
        BackwardDiagonalGradient = 4,
        [StringValue("PathGradient")]
        PathGradient = 5,
        [StringValue("TextureGradient")]
        TextureGradient = 6,
    }

    internal enum HexOrientation : byte
    {
        /// <summary>
        /// The attribute text here is Flat rather than the member name, so anything that reads this
        /// attribute sees Flat for PointsSideways.
        /// </summary>
        [StringValue("Flat")]
        PointsSideways = 0,
        [StringValue("Pointy")]
        Pointy = 1,
    }

    internal enum ShapeDirection : byte
    {
        [StringValue("Left")]
        Left = 0,
        [StringValue("Right")]
        Right = 1,
        [StringValue("Up")]
        Up = 2,
        [StringValue("Down")]
        Down = 3,
    }

    public enum ShapeType : byte
    {
        [StringValue("LeadersOnly")]
        LeadersOnly = 0,
        [StringValue("Ellipse")]
        Ellipse = 1,
        [StringValue("Triangle")]
        Triangle = 2,
        [StringValue("Rectangle")]
        Rectangle = 3,
        [StringValue("Pentagon")]
        Pentagon = 4,
        [StringValue("Hexagon")]
        Hexagon = 5,
        [StringValue("Octagon")]
        Octagon = 6,
        [StringValue("RoundedRectangle")]
        RoundedRectangle = 7,
        [StringValue("Pointing1")]
        Pointing1 = 8,
        [StringValue("Pointing2")]
        Pointing2 = 9,
        [StringValue("Arrow")]
        Arrow = 10,
        [StringValue("RectangleCallout")]
        RectangleCallout = 11,
        [StringValue("RoundedRectangleCallout")]
        RoundedRectangleCallout = 12,
        [StringValue("OvalCallout")]
        OvalCallout = 13,
        [StringValue("ArrowCallout")]
        ArrowCallout = 14,
        [StringValue("Custom")]
        Custom = 15,
    }
}
