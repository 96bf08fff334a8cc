using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// After a fault group is repaired, sets whether repair comments are asked for before the
    /// retest. The default is to ask.
    /// </summary>
    public enum FaultGroupBehavior
    {
        [EVRALIX.Enums.StringValue("PromptAndRetest")]
        [EVRALIX.Enums.DisplayValue("Prompt for repair comments and then retest.")]
        PromptAndRetest = 0,

        [EVRALIX.Enums.StringValue("RetestOnly")]
        [EVRALIX.Enums.DisplayValue("Retest without prompting for repair comments.")]
        RetestOnly = 1
    }
}
