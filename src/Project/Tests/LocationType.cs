/*
 * Byte enum of location kinds with StringValues ending in _ID. ItemObject's StringValue is
 * "Object_ID", and Decision and Path (4, 5) have none.
 */
using System.Data.SqlTypes;
using EVRALIX;
using EVRALIX.Project;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    public enum LocationType : byte
    {
        [StringValue("IoObject_ID")]
        IoObject = 0,
        [StringValue("Item_ID")]
        Item = 1,
        [StringValue("Object_ID")]
        ItemObject = 2,
        [StringValue("Net_ID")]
        Net = 3,
        Decision, Path
    }
}
