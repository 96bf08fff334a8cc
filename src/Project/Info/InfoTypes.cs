using EVRALIX.Enums;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// Stored as a byte; selects whether info is shown in the header or in the list.
    /// </summary>
    public enum DisplayLocation : byte
    {
        [StringValue("Header")]
        Header = 0,
        [StringValue("List")]
        List = 1,
    }

    public interface IInfoObject
    {
        string Name { get; }
        string Description { get; }
        AttributeCollection Attributes { get; }
    }

    internal enum InfoDescriptionType : int
    {
        DescriptionNone = 0,
        DescriptionShort = 1,
        DescriptionLong = 2,
    }
}
