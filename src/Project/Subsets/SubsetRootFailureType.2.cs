using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Subsets
{
    /// <summary>
    /// Whether a subset's root failures are functions or failure modes.
    /// </summary>
    public enum SubsetRootFailureType : byte
    {
        [StringValue("Function")]
        [DisplayValue("Function")]
        Function = 0,

        [StringValue("FailureMode")]
        [DisplayValue("Failure Mode")]
        FailureMode = 1
    }
}
