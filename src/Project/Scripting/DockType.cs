/*
 * Internal docking modes. Left (3) and Tabbed (4) lack the StringValue texts that values 0 to 2
 * have.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    internal enum DockType
    {
        [StringValue("Document")]
        Document = 0,
        [StringValue("Panel")]
        Panel = 1,
        [StringValue("Float")]
        Float = 2,
        Left, Tabbed
    }
}
