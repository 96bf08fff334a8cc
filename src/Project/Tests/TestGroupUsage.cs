/*
 * Byte enum of test group uses. Values 0 to 6 carry only DisplayValues and no StringValue.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    public enum TestGroupUsage : byte
    {
        [DisplayValue("Fault Detection and Isolation")]
        FaultDetectionAndIsolation = 0,

        [DisplayValue("Fault Detection only")]
        FaultDetectionOnly = 1,

        [DisplayValue("Fault Isolation only")]
        FaultIsolationOnly = 2,

        [DisplayValue("Prognostics only")]
        PrognosticsOnly = 3,

        [DisplayValue("Template-based Fault Detection")]
        TemplateBasedFaultDetection = 4,

        [DisplayValue("Explicit Inferences")]
        ExplicitInferences = 5,

        [DisplayValue("Other")]
        Other = 6,
        /// <summary>
        /// These continue at 7 through 13, so None is 7, not 0, Diagnostic is 13, and the default
        /// is FaultDetectionAndIsolation.
        /// </summary>
        None, Input, Output, LocalOutput, Calculated, GlobalOutput, Diagnostic
    }
}
