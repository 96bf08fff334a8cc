/*
 * Byte enum of step scopes; its DisplayValues spell out which diagnostic steps each scope covers,
 * from this step only to the failing side.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    public enum ScriptScopeRule : byte
    {
        [StringValue("ThisNodeOnly")]
        [DisplayValue("This step only.")]
        ThisNodeOnly = 0,

        /// <summary>
        /// The StringValue is the shorter "Specified", not the member name SpecifiedSteps.
        /// </summary>
        [StringValue("Specified")]
        [DisplayValue("Specified diagnostic steps.")]
        SpecifiedSteps = 1,

        [StringValue("AllSucceeding")]
        [DisplayValue("This step and succeeding steps.")]
        AllSucceeding = 2,

        [StringValue("OnlySucceeding")]
        [DisplayValue("Not this step but all succeeding steps.")]
        OnlySucceeding = 3,

        [StringValue("PassingSteps")]
        [DisplayValue("This step and succeeding steps on passing side of this step.")]
        PassingSteps = 4,

        [StringValue("FailingSteps")]
        [DisplayValue("This step and succeeding steps on failing side of this step.")]
        FailingSteps = 5,
        /// <summary>
        /// ALL, None and Off continue at 6, 7 and 8, so the default is ThisNodeOnly.
        /// </summary>
        ALL, None, Off
    }
}
