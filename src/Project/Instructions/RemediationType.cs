/*
 * Internal byte enum: Replace 0, Repair 1, Adjust 2, NONE 3. MainType numbers the first three in
 * reverse order.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Instructions
{
    internal enum RemediationType : byte
    {
        [StringValue("Replace")]
        Replace = 0,
        [StringValue("Repair")]
        Repair = 1,
        [StringValue("Adjust")]
        Adjust = 2,
        NONE
    }
}
