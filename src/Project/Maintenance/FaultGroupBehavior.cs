/*
 * Lists the behaviours a fault group can take. Only the first six members carry StringValue and
 * DisplayValue attributes. The last eight carry neither.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// How a fault group behaves: retest after repair, which evidence is followed, how it is shown.
    /// </summary>
    public enum FaultGroupBehavior
    {
        [EVRALIX.Enums.StringValue("PromptAndRetest")]
        [EVRALIX.Enums.DisplayValue("Prompt for repair comments and then retest.")]
        PromptAndRetest = 0,

        [EVRALIX.Enums.StringValue("RetestOnly")]
        [EVRALIX.Enums.DisplayValue("Retest without prompting for repair comments.")]
        RetestOnly = 1,

        /// <summary>
        /// These take implicit values that continue from RetestOnly. LogicEquivPriority is 2,
        /// MeasurePriority 3, LogicEquiv 4 and Measurements 5, so reordering or inserting members
        /// shifts them.
        /// </summary>
        [EVRALIX.Enums.StringValue("LogicEquivPriority")]
        [EVRALIX.Enums.DisplayValue("LogicEquivPriority")]
        LogicEquivPriority,

        [EVRALIX.Enums.StringValue("MeasurePriority")]
        [EVRALIX.Enums.DisplayValue("MeasurePriority")]
        MeasurePriority,

        [EVRALIX.Enums.StringValue("LogicEquiv")]
        [EVRALIX.Enums.DisplayValue("LogicEquiv")]
        LogicEquiv,

        [EVRALIX.Enums.StringValue("Measurements")]
        [EVRALIX.Enums.DisplayValue("Measurements")]
        Measurements,
        /// <summary>
        /// These run on from 6 (Abort) to 13 (Rollup) and carry no StringValue or DisplayValue
        /// attribute.
        /// </summary>
        Abort, ApplyRetest, DoNotDisplay, Independent, MultiFailure, RepairFunctions, RepairItems, Rollup
    }
}
