/*
 * Byte enum of value sources with StringValue texts; None is 1, so default(SourceType) is
 * Attribute.
 */
using EVRALIX.Enums;
using System;

namespace EVRALIX.Project.Info
{
    public enum SourceType : byte
    {
        [StringValue("Attribute")]
        Attribute = 0,
        [StringValue("None")] None = 1,
        [StringValue("CausedBy")] CausedBy = 2,
        [StringValue("Custom")] Custom = 3,
    }
}
