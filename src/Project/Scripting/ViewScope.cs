/*
 * Enum of view scopes, each member tagged with stored text and display text.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    public enum ViewScope
    {
        [StringValue("ThisStepOnly")]
        [DisplayValue("This Step Only")]
        ThisStepOnly = 0,

        [StringValue("AllSucceedingSteps")]
        [DisplayValue("All Succeeding Steps")]
        AllSucceedingSteps = 1,
        /// <summary>
        /// Has no attributes and takes the value 2 from its position.
        /// </summary>
        SingleTagDMSignal
    }
}
