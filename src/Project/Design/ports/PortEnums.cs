/*
 * Defines port shape, port type and side enums. The shape and type members carry StringValue text,
 * while Side uses plain int values 0 to 3.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.ports
{
    public enum PortShape : byte
    {
        [StringValue("circle")]
        Circle = 0,
        [StringValue("square")]
        Square = 1,
        /// <summary>
        /// The StringValue texts of PortShape are lowercase, unlike the member names.
        /// </summary>
        [StringValue("unused_x")]
        Unused_X = 2,
    }

    public enum PortType : byte
    {
        [StringValue("Input")]
        Input = 0,
        [StringValue("Output")]
        Output = 1,
        [StringValue("Bidirectional")]
        Bidirectional = 2,
        [StringValue("Control")]
        Control = 3,
        [StringValue("Unused")]
        Unused = 4,
        [StringValue("Undefined")]
        Undefined = 5,
    }

    /// <summary>
    /// Int-backed with no string attributes. Left is 0, so an unset Side is Left.
    /// </summary>
    public enum Side : int
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3,
    }
}
