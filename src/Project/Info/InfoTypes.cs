/*
 * Defines DisplayLocation, the places where info attributes can be shown, and IInfoObject, a
 * read-only view of name, description and attributes. It also defines an internal
 * description-length enum.
 */
using EVRALIX.Enums;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// Top and Title are aliases of Header (0), and NotLabeled of List (1). The other members take
    /// explicit values 2 to 7.
    /// </summary>
    public enum DisplayLocation : byte
    {
        [StringValue("Header")]
        Header = 0,
        [StringValue("List")]
        List = 1,
        [StringValue("Header")] Top = Header,
        [StringValue("Property")] Property = 2,
        [StringValue("Tooltip")] Tooltip = 3,
        [StringValue("Left")] Left = 4,
        [StringValue("Name")] Name = 5,
        [StringValue("None")] None = 6,
        [StringValue("Unknown")] Unknown = 7,
        [StringValue("Header")] Title = Header,
        [StringValue("List")] NotLabeled = List,
    }

    public interface IInfoObject
    {
        string Name { get; }
        string Description { get; }
        AttributeCollection Attributes { get; }
    }

    /// <summary>
    /// DescriptionNone is 0, so an unset value means no description.
    /// </summary>
    internal enum InfoDescriptionType : int
    {
        DescriptionNone = 0,
        DescriptionShort = 1,
        DescriptionLong = 2,
    }
}
