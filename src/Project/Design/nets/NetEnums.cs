/*
 * Defines net drawing enums for arrow style and direction, junction marks, label placement and net
 * view state. All are byte-backed. Members other than those of NetViewType carry StringValue
 * display text, while NetViewType uses its member names.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.nets
{
    public enum ArrowStyle : byte
    {
        [StringValue("No Arrows")]
        NoArrows = 0,
        [StringValue("Filled Arrows")]
        FilledArrows = 1,
        [StringValue("Hollow Arrows")]
        HollowArrows = 2,
    }

    /// <summary>
    /// None is 0. UpDown (5) and LeftRight (6) are separate values, not unions of the single
    /// directions.
    /// </summary>
    public enum ArrowType : byte
    {
        [StringValue("None")]
        None = 0,
        [StringValue("Left")]
        Left = 1,
        [StringValue("Up")]
        Up = 2,
        [StringValue("Right")]
        Right = 3,
        [StringValue("Down")]
        Down = 4,
        [StringValue("UpDown")]
        UpDown = 5,
        [StringValue("LeftRight")]
        LeftRight = 6,
    }

    public enum JunctionStyle : byte
    {
        [StringValue("No Junctions")]
        NoJunctions = 0,
        [StringValue("Circle Junctions")]
        CircleJunctions = 1,
        [StringValue("Diamond Junctions")]
        DiamondJunctions = 2,
    }

    public enum LabelStyle : byte
    {
        [StringValue("No Labels")]
        NoLabels = 0,
        [StringValue("Auto Labels")]
        AutoLabels = 1,
        [StringValue("Labels Above")]
        LabelsAbove = 2,
        [StringValue("Labels Below")]
        LabelsBelow = 3,
    }

    /// <summary>
    /// Carries no string attributes. Design is 0, so an unset value means the design view state.
    /// </summary>
    public enum NetViewType : byte
    {
        Design = 0,
        SessionGray = 1,
        InCoverage = 2,
        Location = 3,
        Hidden = 4,
    }
}
