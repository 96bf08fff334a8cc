/*
 * Byte enum of requirement kinds, Unspecified (0) through Approval (5). Each StringValue matches
 * its member name exactly, and default(RequirementType) is Unspecified.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Requirements
{
    public enum RequirementType : byte
    {
        [StringValue("Unspecified")]
        Unspecified = 0,
        [StringValue("Equipment")]
        Equipment = 1,
        [StringValue("Personnel")]
        Personnel = 2,
        [StringValue("Training")]
        Training = 3,
        [StringValue("Time")]
        Time = 4,
        [StringValue("Approval")]
        Approval = 5
    }
}
