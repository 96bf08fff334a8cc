/*
 * Int enum choosing which outcomes to evaluate. Normal follows as 2 without texts, so the default
 * is EvaluatePassOutcome.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    public enum OutcomeEvaluationType
    {
        [StringValue("EvaluatePassOutcome")]
        [DisplayValue("Evaluate Pass Outcome")]
        EvaluatePassOutcome = 0,

        [StringValue("EvaluateFailOutcomes")]
        [DisplayValue("Evaluate Fail Outcomes")]
        EvaluateFailOutcomes = 1,
        Normal
    }
}
